/*
 * On pool spawn, rewinds and pauses an attached iTween and resets its delay. The tween stays idle
 * until a ResumeMe message arrives.
 */
using UnityEngine;

public class WallBladesAutoPlay : MonoBehaviour 
{	
	// Use this for initialization
	private void Awake()
	{
	}
	
	protected void OnSpawned()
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
