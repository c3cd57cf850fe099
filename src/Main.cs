/*
 * Runs the main menu: each frame this object eases toward the Transform held in Cam, so every
 * button handler switches screens by reassigning Cam. The car carousel is tracked by cno (0 to 4)
 * and the level pages by levno (0 to 2). The chosen car goes to PlayerPrefs "Car" and the level to
 * "Levelnumber", and "LockNumber" decides which level buttons and car select buttons are unlocked.
 * SelectLevel then shows the loading panel and loads GameScene five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main : MonoBehaviour {
	/// <summary>
	/// Cam is the current target anchor; Update moves and turns this object toward it.
	/// </summary>
	public Transform Cam,Mainpanel,CarSelection,LevelSelection,QuitPanel;
	public GameObject MainP,CarS,Quitp,removeAdsBtn,unlockAllLevelBtn,LoadingPenal;
	public GameObject[] Cars,CarLock,Cartxt,CarSltbt,LevelPanels;
	public Button[] LevelButton;
	public GameObject[] Buttonlock;
	public GameObject CarSelectbt,cartext,carlockicon;
	/// <summary>
	/// Index into Cars of the car on show, kept between 0 and 4 by next and prev.
	/// </summary>
	private int cno;
	public GameObject nextbt, prevbt,levnextbtn,levprevbtn;
	public static bool LevNext= false;
	public static bool soundctrl;
	public Button Soundbtn;
	public Sprite soundon, soundoff;
	/// <summary>
	/// Index into LevelPanels of the visible level page, kept between 0 and 2.
	/// </summary>
	private int levno;
	/// <summary>
	/// Interpolation fraction per frame: 1 snaps straight to Cam, while 0.1 closes a tenth of the
	/// remaining gap each frame, so the motion then depends on frame rate.
	/// </summary>
	public float speedfactor = 1f;



	// Use this for initialization
	void Start () {
		

		// GetInt returns 0 for a missing key, so these buttons stay active until the flag has been
		// stored as 1.
		if(PlayerPrefs.GetInt("UNLOCKLEVELS")==1){
			unlockAllLevelBtn.GetComponent<Button>().interactable=false;
			unlockAllLevelBtn.GetComponent<Animator>().enabled=false;
		}
		if(PlayerPrefs.GetInt("RemoveAds")==1){
			removeAdsBtn.GetComponent<Button>().interactable=false;
			removeAdsBtn.GetComponent<Animator>().enabled=false;
		}
		// Every menu load starts on the first car and the first level page.
		cno= 0;levno =0;
		Cam = Mainpanel;
		MainP.SetActive(true);
		Cars [cno].SetActive (true);

		LevelPanels[levno].SetActive(true);

		// LevNext is static, so it keeps its value across scene loads. When set, the menu opens on
		// level selection at the page holding Levelnumber: below 7 is page 0, 7 to 15 is page 1,
		// above 15 is page 2. For example, Levelnumber 9 shows page 1. It is cleared here, so only
		// the menu opened by Next starts there.
		if(LevNext==true){
			Cam =LevelSelection;
			LevNext = false;
			if(PlayerPrefs.GetInt("Levelnumber")<7){
				LevelPanels[0].SetActive(true);
				}if(PlayerPrefs.GetInt("Levelnumber")>=7 && PlayerPrefs.GetInt("Levelnumber")<=15){
					LevelPanels[1].SetActive(true);
					LevelPanels[0].SetActive(false);
					levno = 1;
				}if(PlayerPrefs.GetInt("Levelnumber")>15){
					LevelPanels[2].SetActive(true);
					LevelPanels[0].SetActive(false);
					levno = 2;
				}
			}
			// LockNumber only grows; for example, LockNumber 3 and Levelnumber 5 give LockNumber
			// 5.
			if(PlayerPrefs.GetInt("LockNumber")< PlayerPrefs.GetInt("Levelnumber")){
				PlayerPrefs.SetInt("LockNumber",PlayerPrefs.GetInt("Levelnumber"));
			}
			// Unlocks the first LockNumber level buttons, so LevelButton and Buttonlock need at
			// least that many entries.
			for(int a=0;a<PlayerPrefs.GetInt("LockNumber");a++){
				LevelButton [a].interactable = true;
				Buttonlock[a].SetActive(false);
			print("UnlockIcon");
			}
			print("Levelnumber" + PlayerPrefs.GetInt("Levelnumber"));
			print("Locknumber" + PlayerPrefs.GetInt("LockNumber"));
			AdsScript.RemoveCenterBanner();
			AdsScript.ShowAdmob();
			AdsScript.ShowBottomRightBanner();
		}


	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp (transform.position, Cam.position, speedfactor);
		transform.rotation = Quaternion.Slerp (transform.rotation, Cam.rotation, speedfactor);

		// Hides each arrow at its end of the car and level ranges.
		if (cno == 4)
			nextbt.SetActive (false);
		else
			nextbt.SetActive (true);

		if (cno == 0)
			prevbt.SetActive (false);
		else
			prevbt.SetActive (true);


			if (levno == 2)
			levnextbtn.SetActive (false);
		else
			levnextbtn.SetActive (true);

		if (levno == 0)
			levprevbtn.SetActive (false);
		else
			levprevbtn.SetActive (true);

		

		// Car unlock thresholds: LockNumber above 3, 7, 11 and 15 unlock car slots 0 to 3. For
		// example, LockNumber 9 unlocks slots 0 and 1. Nothing here locks a slot again.
		if(PlayerPrefs.GetInt("LockNumber")>3){
			CarSltbt[0].SetActive(true);
			Cartxt [0].SetActive (false);
			CarLock [0].SetActive (false);
		}
		if(PlayerPrefs.GetInt("LockNumber")>7){
			CarSltbt[1].SetActive(true);
			Cartxt [1].SetActive (false);
			CarLock [1].SetActive (false);
		}
		if(PlayerPrefs.GetInt("LockNumber")>11){
			CarSltbt[2].SetActive(true);
			Cartxt [2].SetActive (false);
			CarLock [2].SetActive (false);
		}
		if(PlayerPrefs.GetInt("LockNumber")>15){
			CarSltbt[3].SetActive(true);
			Cartxt [3].SetActive (false);
			CarLock [3].SetActive (false);
		}
	
	}

	public void Play(){
		Cam = CarSelection;
		AdsScript.RemoveBottomRightBanner ();
	}
	public void CarSelect(){
		

		// Stores cno as "Car"; any cno from 0 to 4 is written as the same number.
		if (cno == 0) {
			PlayerPrefs.SetInt ("Car", 0);
		}
		if(cno == 1){
			PlayerPrefs.SetInt ("Car", 1);
		}
		if(cno == 2){
			PlayerPrefs.SetInt ("Car", 2);
		}
		if(cno == 3){
			PlayerPrefs.SetInt ("Car", 3);
		}
		if(cno == 4){
			PlayerPrefs.SetInt ("Car", 4);
		}


			Cam = LevelSelection;
		print ("Car number" + PlayerPrefs.GetInt ("Car"));
		AdsScript.ShowBottomRightBanner ();

	}
	public void Back(){
		Cam = Mainpanel;

	}
	public void removeAds(){
		AdsScript.ShowBottomRightBanner ();

	}
	public void Quit(){

		Cam = QuitPanel;
	}
	public void Yes(){
		Application.Quit ();
	}
	public void No(){
		Cam = Mainpanel;
	}
	public void Rateus(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.game");
	}
	public void PrivacyPolicy(){
		Application.OpenURL ("https://studio.example/privacy/");
	}
	public void CustomAds(string str){
		Application.OpenURL (str);
	}
	public void SoundBt(){
		// soundctrl is static, so the mute state lasts across scene loads; true means muted.
		if (soundctrl==false) {
			AudioListener.volume = 0f;
			Soundbtn.image.sprite = soundon;
			soundctrl = true;

		} else {
			AudioListener.volume = 1f;
			Soundbtn.image.sprite = soundoff;
			soundctrl = false;
		}
	}


	/// <summary>
	/// At the last page levno stays 2 and the same page is shown again.
	/// </summary>
	public void nextlevl(){
		LevelPanels [levno].SetActive (false);
		if (levno == 2) {
			levnextbtn.SetActive (false);
		} else {
			levnextbtn.SetActive (true);
			levno += 1;
		}
		LevelPanels [levno].SetActive (true);
	}
	public void prevlev(){
		LevelPanels [levno].SetActive (false);
		if(levno==0){
			levprevbtn.SetActive (false);
		}else{
			levprevbtn.SetActive (true);
			levno-=1;
		}
		LevelPanels [levno].SetActive (true);
	}
	/// <summary>
	/// At cno 4 the same car is hidden and then shown again.
	/// </summary>
	public void next(){
		Cars [cno].SetActive (false);

		if (cno == 4) {
				nextbt.SetActive (false);
		} else {
			nextbt.SetActive(true);
			cno += 1;
		}
		Cars [cno].SetActive (true);

	}

	public void prev(){
		Cars [cno].SetActive (false);

		if (cno == 0) {
			prevbt.SetActive (false);	
		} else {
			prevbt.SetActive(true);
			cno-=1;
		}
		Cars [cno].SetActive (true);
	
	}



	/// <summary>
	/// Only i from 0 to 19 is stored; any other value leaves the previous Levelnumber in place.
	/// </summary>
	public void SelectLevel(int i){
		

		if (i==0)
			PlayerPrefs.SetInt ("Levelnumber",0);
		if (i==1)
			PlayerPrefs.SetInt ("Levelnumber",1);
		if (i==2)
			PlayerPrefs.SetInt ("Levelnumber",2);
		if (i==3)
			PlayerPrefs.SetInt ("Levelnumber",3);
		if (i==4)
			PlayerPrefs.SetInt ("Levelnumber",4);
		if (i==5)
			PlayerPrefs.SetInt ("Levelnumber",5);
		if (i==6)
			PlayerPrefs.SetInt ("Levelnumber",6);
		if (i==7)
			PlayerPrefs.SetInt ("Levelnumber",7);
		if (i==8)
			PlayerPrefs.SetInt ("Levelnumber",8);
		if (i==9)
			PlayerPrefs.SetInt ("Levelnumber",9);
		if (i==10)
			PlayerPrefs.SetInt ("Levelnumber",10);
		if (i==11)
			PlayerPrefs.SetInt ("Levelnumber",11);
		if (i==12)
			PlayerPrefs.SetInt ("Levelnumber",12);
		if (i==13)
			PlayerPrefs.SetInt ("Levelnumber",13);
		if (i==14)
			PlayerPrefs.SetInt ("Levelnumber",14);
		if (i==15)
			PlayerPrefs.SetInt ("Levelnumber",15);
		if (i==16)
			PlayerPrefs.SetInt ("Levelnumber",16);
		if (i==17)
			PlayerPrefs.SetInt ("Levelnumber",17);
		if (i==18)
			PlayerPrefs.SetInt ("Levelnumber",18);
		if (i==19)
			PlayerPrefs.SetInt ("Levelnumber",19);
		
		AdsScript.RemoveBottomRightBanner ();
		LoadingPenal.SetActive (true);
		Loading.levestrt = true;
		// WaitForSeconds uses scaled time, so without this a timeScale of 0 left over from
		// gameplay would stop GamePlay from ever finishing.
		Time.timeScale = 1f;
		StartCoroutine (GamePlay ());
	}
	/// <summary>
	/// Waits 5 scaled seconds while the loading panel shows, then loads GameScene.
	/// </summary>
	IEnumerator GamePlay(){
		yield return new WaitForSeconds (5);
		SceneManager.LoadScene ("GameScene");
	
	}
}
