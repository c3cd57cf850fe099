using UnityEngine;
using UnityEngine.UI;

public class ReverseParkingArea : MonoBehaviour {
	public GameObject LevelComplete,Parkingtime,ParkingAlram;
	public Slider Parkingsld;
	private float speed = 20f;

	// Use this for initialization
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
