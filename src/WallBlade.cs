using UnityEngine;

public class WallBlade : MonoBehaviour
{
	public float AngularVelocity = 10.0f;
	
	// Use this for initialization
	private void Start ()
	{
		
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Spins steadily about world up, scaled by frame time so speed does not depend on frame
		// rate.
		transform.RotateAround(Vector3.up, AngularVelocity * Time.deltaTime);
	}
}
