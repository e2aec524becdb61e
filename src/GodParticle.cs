/*
 * Turns to face the camera about the vertical axis each frame, then tilts -90 degrees.
 */
using UnityEngine;

public class GodParticle : MonoBehaviour {

	void Update () {
		transform.LookAt(new Vector3(Character.SharedInstance.GameCamera.transform.position.x,transform.position.y,Character.SharedInstance.GameCamera.transform.position.z));
		transform.localEulerAngles+=new Vector3(-90,0,0);
	}
}
