/*
 * When it receives Play, broadcasts ResumeMe to itself and its children, resuming paused iTweens
 * such as those the AutoPlay components pause on spawn.
 */
using UnityEngine;

public class TweenResumer : MonoBehaviour
{
	public void Play()
	{
		BroadcastMessage("ResumeMe", SendMessageOptions.DontRequireReceiver);
	}
}
