/*
 * Ends a level either way: once the parking slider drops to 1 or less, it shows LevelComplete,
 * adds one to Levelnumber once below 19, and freezes time. Each FinishLevel collision takes one
 * life; below 1, the game freezes, mutes and shows LevelFailed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class PlayerController : MonoBehaviour {
	public GameObject LevelComplete,LevelFailed,Broken;
	public Slider life,Parkingsld;

	private bool levelwin,Ads;
	private bool levwin;
	private float speed = 50f;

	void Start () {

		
	}
	void Update () {

		if (Parkingsld.value <= 1) {
			LevelComplete.SetActive (true);

			if (PlayerPrefs.GetInt ("Levelnumber") < 19) {
				// levelwin keeps the frames that follow from adding to Levelnumber again.
				if(levelwin==false){
					PlayerPrefs.SetInt ("Levelnumber", PlayerPrefs.GetInt ("Levelnumber") + 1);
				}
				levelwin = true;
				print("Value increase");
			}
			levwin = true;
			Time.timeScale = 0f;
			if(levwin==true){
				levwin =false;
			}
		}


	
	}

	public void OnCollisionEnter(Collision other){
		if (other.collider.CompareTag ("FinishLevel")) {
			Handheld.Vibrate ();
			life.value = life.value - 1;
			if (life.value < 1f) {
				Time.timeScale = 0f;
				AudioListener.volume = 0f;
				LevelFailed.SetActive (true);
			}
		}
	}
}
