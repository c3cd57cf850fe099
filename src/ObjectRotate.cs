using UnityEngine;

public class ObjectRotate : MonoBehaviour {
	private float speed = 20f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Spins 20 degrees per second about the down axis, whatever the frame rate.
		transform.Rotate (Vector3.down, speed*Time.deltaTime);		
	}
}
