/*
 * On pool spawn, resets, pauses and clears the delay of any attached iTween, so the press waits
 * for ResumeMe.
 */
using UnityEngine;

public class WallPressAutoPlay : MonoBehaviour 
{	
	// Use this for initialization
	private void Awake()
	{
	}
	
	private void OnSpawned()
	{
		iTween itween = GetComponent<iTween>();
		if (itween)
		{
			itween.ResetMe();
			itween.PauseMe();
			itween.ResetDelay();
		}
	}
}
