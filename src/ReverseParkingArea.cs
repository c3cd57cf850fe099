using UnityEngine;
using UnityEngine.UI;

public class ReverseParkingArea : MonoBehaviour {
	public GameObject LevelComplete,Parkingtime,ParkingAlram;
	public Slider Parkingsld;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnTriggerEnter(Collider other){
		// Same as ParkingArea, but only the back tyre counts.
		if(other.CompareTag("BackTyre")){
			
			Parkingtime.SetActive (true);
			ParkingAlram.SetActive (true);
			print ("Car detect");

		}
	}
	public void OnTriggerExit(Collider other){
		if(other.CompareTag("BackTyre")){

			Parkingtime.SetActive (false);
			ParkingAlram.SetActive (false);
			// Leaving resets the slider to 100, so the car must stay inside for the whole
			// countdown.
			Parkingsld.value = 100;
		}
	}
}
