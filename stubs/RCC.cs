// Stand-ins for the two parts of the vehicle-controller package that the game touches: its
// steering settings and its orbit camera. No vehicle physics, no camera movement.
using UnityEngine;

public class RCC_Settings {
	public static RCC_Settings instance = new RCC_Settings();
	public bool useSteeringWheelForSteering, useAccelerometerForSteering;
}

public class RCC_CameraOrbit : MonoBehaviour { }
