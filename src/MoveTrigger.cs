/*
 * Sends its input intent once to whatever enters, until OnSpawn or OnEnable re-arms it; a Jump
 * intent during ManaMad also sends JumpSpeed.
 */
using UnityEngine;

public class MoveTrigger : MonoBehaviour {

	public InputManager.InputIntention intent;
	public float JumpSpeed = -17f;
	private bool isActive = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnSpawn()
	{
		isActive = true;
	}

	void OnEnable()
	{
		isActive = true;
	}
	
	void OnTriggerEnter(Collider other)
    {
		// Only the first collider to enter after arming receives the intent.
		if(isActive)
		{
			isActive = false;
			other.gameObject.SendMessageUpwards("SetTriggerIntent", intent, SendMessageOptions.DontRequireReceiver);
			if(intent == InputManager.InputIntention.Jump && Character.SharedInstance.ManaMad)
			{
				other.gameObject.SendMessageUpwards("SetTempJumpSpeed", JumpSpeed, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
