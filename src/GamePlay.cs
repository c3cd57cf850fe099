/*
 * Runs one driving session. Awake shows the car chosen in the saved "Car" value and handles ads.
 * Start activates the level stored in "Levelnumber", moves the Player-tagged object onto that
 * level's spawn point and sets a 350-second countdown. Update counts down on the UI text, then
 * freezes time and silences audio when it reaches zero. The public methods are UI button handlers
 * for pausing, resuming, restarting, retrying, moving on, going home, sound, steering mode and
 * cameras. They share Time.timeScale, AudioListener.volume and the static Main.soundctrl flag,
 * where true means muted in this code.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePlay : MonoBehaviour {

    /// <summary>
    /// Holds the RCC_CameraOrbit component that OnCameraChange switches; changecameraview tracks
    /// whether it is on and starts false.
    /// </summary>
    public GameObject OrbitCamera;
    bool changecameraview;
    public GameObject Pausepanel;
    public GameObject LevelFailed;

    public GameObject CameraLeft;
    public GameObject CameraRight;
    public GameObject CameraFront;
    public GameObject CameraUp;
    public GameObject CameraMain;
    /// <summary>
    /// Indexed by the saved "Car" value. Awake activates the one entry for a value from 0 to 4, and
    /// none for any other value.
    /// </summary>
    public GameObject[] Cars;
    /// <summary>
    /// levels and positions are parallel arrays: entry n of each belongs to saved level n. Each
    /// array needs an entry for every level number used, 20 entries for levels 0 to 19.
    /// </summary>
    public GameObject[] levels;
    public Transform[] positions;
    public Text timerBar;
    /// <summary>
    /// Seconds left in the level, counted in scaled game time.
    /// </summary>
    private float timeleft;
    public static bool muted;

    Transform Player;
    bool Ads;

    public Button changebt;
    public Sprite Streeing;
    public Sprite tilt;
    /// <summary>
    /// True while accelerometer steering is on. The button shows the sprite for the mode that the
    /// next press would switch to.
    /// </summary>
    bool tiltmode;

    public Button Musicbt;
    public Sprite musicon;
    public Sprite musicoff;

    void Awake()
    {  
        // A missing key reads as 0, so a first run shows car 0.
        if (PlayerPrefs.GetInt("Car")==0)
        {
            Cars[0].SetActive(true);
        }
        else if(PlayerPrefs.GetInt("Car") == 1)
        {
            Cars[1].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Car") == 2)
        {
            Cars[2].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Car") == 3)
        {
            Cars[3].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Car") == 4)
        {
            Cars[4].SetActive(true);
        }

        // Removes the centre banner that the Loading scene shows before the gameplay ad appears.
        AdsScript.RemoveCenterBanner();
        AdsScript.ShowAdmob();
    }

    // Use this for initialization
    void Start () {
        CameraMain.SetActive(true);
        // Awake has already activated the chosen car, and FindGameObjectWithTag finds only active
        // objects. The transform found here is the one moved onto the level's spawn point below.
        Player = GameObject.FindGameObjectWithTag("Player").transform;
        // The session always starts in steering-wheel mode with tilt off and tiltmode false, so the
        // button toggle starts in step with the setting.
        RCC_Settings.instance.useSteeringWheelForSteering = true;
        RCC_Settings.instance.useAccelerometerForSteering = false;
        changebt.image.sprite = tilt;
        tiltmode = false;
        print("Select Car Number" + PlayerPrefs.GetInt("Car"));

        // Sound is off when this flag is true, because Music sets volume 0 when it sets the flag.
        // Only in that case does the button switch to the musicon sprite; otherwise it keeps its
        // scene sprite.
        if (Main.soundctrl)
        {
            Musicbt.image.sprite = musicon;
        }
        // Each level number from 0 to 19 activates the level with the same index and places the
        // player on the matching spawn point. For example, 7 uses levels[7] and positions[7]. Any
        // other value matches no branch, so timeleft stays at its default 0 and the first Update
        // shows the failure panel.
        if (PlayerPrefs.GetInt("Levelnumber") == 0)
        {
            levels[0].SetActive(true);
            Player.transform.position = positions[0].transform.position;
            Player.transform.rotation = positions[0].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 1)
        {
            levels[1].SetActive(true);
            Player.transform.position = positions[1].transform.position;
            Player.transform.rotation = positions[1].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 2)
        {
            levels[2].SetActive(true);
            Player.transform.position = positions[2].transform.position;
            Player.transform.rotation = positions[2].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 3)
        {
            levels[3].SetActive(true);
            Player.transform.position = positions[3].transform.position;
            Player.transform.rotation = positions[3].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 4)
        {
            levels[4].SetActive(true);
            Player.transform.position = positions[4].transform.position;
            Player.transform.rotation = positions[4].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 5)
        {
            levels[5].SetActive(true);
            Player.transform.position = positions[5].transform.position;
            Player.transform.rotation = positions[5].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 6)
        {
            levels[6].SetActive(true);
            Player.transform.position = positions[6].transform.position;
            Player.transform.rotation = positions[6].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 7)
        {
            levels[7].SetActive(true);
            Player.transform.position = positions[7].transform.position;
            Player.transform.rotation = positions[7].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 8)
        {
            levels[8].SetActive(true);
            Player.transform.position = positions[8].transform.position;
            Player.transform.rotation = positions[8].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 9)
        {
            levels[9].SetActive(true);
            Player.transform.position = positions[9].transform.position;
            Player.transform.rotation = positions[9].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 10)
        {
            levels[10].SetActive(true);
            Player.transform.position = positions[10].transform.position;
            Player.transform.rotation = positions[10].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 11)
        {
            levels[11].SetActive(true);
            Player.transform.position = positions[11].transform.position;
            Player.transform.rotation = positions[11].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 12)
        {
            levels[12].SetActive(true);
            Player.transform.position = positions[12].transform.position;
            Player.transform.rotation = positions[12].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 13)
        {
            levels[13].SetActive(true);
            Player.transform.position = positions[13].transform.position;
            Player.transform.rotation = positions[13].transform.rotation;
            timeleft = 350;
        }
        if (PlayerPrefs.GetInt("Levelnumber") == 14)
        {
            levels[14].SetActive(true);
            Player.transform.position = positions[14].transform.position;
            Player.transform.rotation = positions[14].transform.rotation;
            timeleft = 350;
        } if (PlayerPrefs.GetInt("Levelnumber") == 15)
        {
            levels[15].SetActive(true);
            Player.transform.position = positions[15].transform.position;
            Player.transform.rotation = positions[15].transform.rotation;
            timeleft = 350;
        } if (PlayerPrefs.GetInt("Levelnumber") == 16)
        {
            levels[16].SetActive(true);
            Player.transform.position = positions[16].transform.position;
            Player.transform.rotation = positions[16].transform.rotation;
            timeleft = 350;
        } if (PlayerPrefs.GetInt("Levelnumber") == 17)
        {
            levels[17].SetActive(true);
            Player.transform.position = positions[17].transform.position;
            Player.transform.rotation = positions[17].transform.rotation;
            timeleft = 350;
        } if (PlayerPrefs.GetInt("Levelnumber") == 18)
        {
            levels[18].SetActive(true);
            Player.transform.position = positions[18].transform.position;
            Player.transform.rotation = positions[18].transform.rotation;
            timeleft = 350;
        } if (PlayerPrefs.GetInt("Levelnumber") == 19)
        {
            levels[19].SetActive(true);
            Player.transform.position = positions[19].transform.position;
            Player.transform.rotation = positions[19].transform.rotation;
            timeleft = 350;
        }
    }

    // Update is called once per frame
    void Update () {
        // Time.deltaTime is scaled. The countdown stops once failure sets timeScale to 0, and it
        // runs at a hundredth of real speed while paused at 0.01.
        timeleft -= Time.deltaTime;
        // The "0" format rounds to a whole number, so 349.6 shows as 350.
        timerBar.text = timeleft.ToString("0");

        // After expiry this branch runs every frame, but with time frozen it only reapplies the
        // same state.
        if (timeleft <= 0)
        {
            LevelFailed.SetActive(true);
            // Time.timeScale persists across scene loads, so every exit path below resets it;
            // Retry and Home also restore the volume muted here.
            Time.timeScale = 0f;
            AudioListener.volume = 0;
        }
    }

    public void Home()
    {
        Time.timeScale = 1;
        // A failure mutes the listener; this restores the volume that the sound setting asks for.
        AudioListener.volume = Main.soundctrl ? 0 : 1;
        // Clearing the flag makes the Loading scene take its path to MainMenu rather than into
        // GameScene.
        Loading.levestrt = false;
        SceneManager.LoadScene("Loading");

    }
    
    /// <summary>
    /// Switches between wheel steering and accelerometer steering. Both branches set the two RCC
    /// settings opposite to each other and update the sprite and tiltmode along with them.
    /// </summary>
    public void ChnageController()
    {
        if (!tiltmode)
        {
            RCC_Settings.instance.useSteeringWheelForSteering = false;
            RCC_Settings.instance.useAccelerometerForSteering = true;
            changebt.image.sprite = Streeing;
            tiltmode = true;
        }
        else
        {
            RCC_Settings.instance.useSteeringWheelForSteering = true;
            RCC_Settings.instance.useAccelerometerForSteering = false;
            changebt.image.sprite = tilt;
            tiltmode = false;
        }
    }
    public void OnCameraChange()
    {
        // Each call flips the flag and enables the orbit component to match. Odd-numbered presses
        // turn orbit control on and even-numbered presses turn it off.
        changecameraview = !changecameraview;
        if (changecameraview)
        {
            OrbitCamera.GetComponent<RCC_CameraOrbit>().enabled = true;
        }
        else if (changecameraview==false)
        {
            OrbitCamera.GetComponent<RCC_CameraOrbit>().enabled = false;
        }
    }
    public void Pause()
    {
        // The value 0.01 lets scaled time creep forward: the countdown loses about one second for
        // every 100 real seconds spent paused.
        Time.timeScale = 0.01f;
        Pausepanel.SetActive(true);
        AdsScript.ShowAdOnLevelCompleteOrPause();
    }
    public void Resume()
    {
        // Restores only time and hides the panel; audio is left as it was.
        Time.timeScale = 1;
        Pausepanel.SetActive(false);
    }
    public void Restart()
    {
        // Reloading the scene runs Awake and Start again, so the saved car and level are read
        // afresh. Unlike Retry, this leaves AudioListener.volume unchanged.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void Music()
    {
        // From false, the flag becomes true: volume goes to 0 and the button shows musicon. From
        // true, volume returns to 1 and the button shows musicoff. The flag is static, so it
        // carries across scene loads.
        if (!Main.soundctrl)
        {
            AudioListener.volume = 0;
            Musicbt.image.sprite = musicon;
            Main.soundctrl = true;

        }
        else
        {
            AudioListener.volume = 1;
            Musicbt.image.sprite = musicoff;
            Main.soundctrl = false;

        }
    }
    public void Retry()
    {
        // Restores time and sets full volume whatever Main.soundctrl says, then reloads the
        // current scene from the failure state.
        Time.timeScale = 1;
        AudioListener.volume = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void Next()
    {
        // Sets the static Main.LevNext flag, which survives the scene load, then restores time and
        // opens MainMenu.
        Main.LevNext = true;
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }
    public void CameraView(int i)
    {
        // Activates exactly one of the five camera objects: 0 is left, 1 right, 2 up, 3 front and
        // 4 main. Any other index changes nothing and leaves the current camera active.
        if (i == 0)
        {
            CameraMain.SetActive(false);
            CameraLeft.SetActive(true);
            CameraRight.SetActive(false);
            CameraUp.SetActive(false);
            CameraFront.SetActive(false);
        }
        if (i == 1)
        {
            CameraMain.SetActive(false);
            CameraLeft.SetActive(false);
            CameraRight.SetActive(true);
            CameraUp.SetActive(false);
            CameraFront.SetActive(false);
        }
        if (i == 2)
        {
            CameraUp.SetActive(true);
            CameraMain.SetActive(false);
            CameraLeft.SetActive(false);
            CameraRight.SetActive(false);
            CameraFront.SetActive(false);
        }
        if (i == 3)
        {
            CameraMain.SetActive(false);
            CameraLeft.SetActive(false);
            CameraRight.SetActive(false);
            CameraUp.SetActive(false);
            CameraFront.SetActive(true);
        }
        if (i == 4)
        {
            CameraMain.SetActive(true);
            CameraLeft.SetActive(false);
            CameraRight.SetActive(false);
            CameraUp.SetActive(false);
            CameraFront.SetActive(false);
        }
    }

    public void CustomAds(string str)
    {
        // Passes the button's string argument straight to Application.OpenURL.
        Application.OpenURL(str);
    }
}
