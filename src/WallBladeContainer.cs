/*
 * Starts the sparks, and any audio, when the container's local x rises above -3.5. It stops the
 * sparks when x drops back below -3.5, and at exactly -3.5 neither happens. Audio is never stopped
 * here. OnSpawned clears the flag and stops the sparks, so a respawned container starts quiet.
 */
using UnityEngine;

public class WallBladeContainer : MonoBehaviour
{
	private bool SparksPlaying;
	public ParticleSystem Sparks;
	
	private void FixedUpdate()
	{
		if (!SparksPlaying)
		{
			if (transform.localPosition.x > -3.5f)
			{
				SparksPlaying = true;
				Sparks.Play();
				if (GetComponent<AudioSource>())
				{
					audio.Play();
				}
			}
		}
			
		if (SparksPlaying)
		{
			if (transform.localPosition.x < -3.5f)
			{
				SparksPlaying = false;
				Sparks.Stop();
			}
		}
	}
	
	private void OnSpawned()
	{
		SparksPlaying = false;
		Sparks.Stop();
	}
}
