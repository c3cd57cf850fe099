/*
 * Shows a timed loading screen with a centre banner, then loads MainMenu after 6 seconds. When the
 * static levestrt flag is set, it instead deactivates the sound object and loads GameScene after 3
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {

    public GameObject sound;
    public static bool levestrt=false;
	// Use this for initialization
	void Start () {
        // WaitForSeconds uses scaled time, so a timeScale left at 0 would stall both coroutines.
        Time.timeScale = 1;

        if (!levestrt)
        {
            // The coroutines are started by name, so these strings must match the method names.
            StartCoroutine("Loadingpanel");
        }
        else
        {
            sound.SetActive(false);
            StartCoroutine("GamePlay");
        }
        AdsScript.RemoveTopRightBanner();
    }

    IEnumerator Loadingpanel()
    {
        AdsScript.ShowCenterBanner();
        yield return new WaitForSeconds(6);
        SceneManager.LoadScene("MainMenu");
    }
    IEnumerator GamePlay()
    {
        AdsScript.ShowCenterBanner();
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("GameScene");
    }
}
