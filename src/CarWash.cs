using UnityEngine;

public class CarWash : AbstractTrap
{
	public float AngularVelocity = 10.0f;
	
	// Use this for initialization
	private void Start ()
	{
		
	}
	
	// Update is called once per frame
	private void Update ()
	{
		transform.RotateAround(Vector3.up, AngularVelocity * Time.deltaTime);
		
		// Pauses the loop when the game is paused and restarts it when time runs again.
		if(Time.timeScale == 0)
			audio.Pause();
		else if (!audio.isPlaying)
			audio.Play();
	}
}
