/*
 * On pool spawn, rewinds an attached iTween, pauses it and resets its delay, so it waits to be
 * resumed.
 */
using UnityEngine;

public class CwodAutoPlay : MonoBehaviour
{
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
