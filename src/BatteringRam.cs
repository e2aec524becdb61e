/*
 * Plays the ram's audio once each time it leaves its rest position. It re-arms when the ram
 * returns there. On pool spawn it rewinds and pauses any attached iTween.
 */
using UnityEngine;

public class BatteringRam : MonoBehaviour
{
	internal bool SoundPlaying;
	
	internal Vector3 StartPosition;
	
	private void Awake()
	{
		StartPosition = transform.localPosition;
	}
	
	private void FixedUpdate()
	{
		// Unity's Vector3 equality is approximate, so tiny drift does not count as leaving, and a
		// near return re-arms.
		if (!SoundPlaying && transform.localPosition != StartPosition)
		{
			SoundPlaying = true;
			if (GetComponent<AudioSource>())
			{
				audio.Play();
			}
		}
		else if (SoundPlaying && transform.localPosition == StartPosition)
		{
			SoundPlaying = false;
		}
	}
	
	private void OnSpawned()
	{
		SoundPlaying = false;
		
		iTween itween = GetComponent<iTween>();
		if (itween)
		{
			itween.ResetMe();
			itween.PauseMe();
			itween.ResetDelay();
		}
	}
}
