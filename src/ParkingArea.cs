using UnityEngine;
using UnityEngine.UI;

public class ParkingArea : MonoBehaviour {
	public GameObject LevelComplete,Parkingtime,ParkingAlram;
	public Slider Parkingsld;
	private float speed = 20f;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// While the parking timer shows, the slider counts down 20 a second: from 100 the win
		// comes after about 5 s inside.
		if (Parkingtime.activeSelf) {
			Parkingsld.value -= speed * Time.deltaTime;
		}
	}

	/// <summary>
	/// Only the front tyre counts; entering shows the parking timer and alarm.
	/// </summary>
	public void OnTriggerEnter(Collider other){
		if(other.CompareTag("FrontTyre")){
			
			Parkingtime.SetActive (true);
			ParkingAlram.SetActive (true);
			print ("Car detect");

		}
	}
	public void OnTriggerExit(Collider other){
		if(other.CompareTag("FrontTyre")){

			Parkingtime.SetActive (false);
			ParkingAlram.SetActive (false);
			// Leaving resets the slider to 100, which discards progress toward the completion
			// threshold of 1.
			Parkingsld.value = 100;
		}
	}
}
