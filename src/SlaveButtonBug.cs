/*
 * Uses the same idle logic as ButtonBug, but the bug may walk only while it has walked fewer times
 * than MasterBug. This way its walk count follows the master's.
 */
using UnityEngine;

public class SlaveButtonBug : ButtonBug
{	
	public ButtonBug MasterBug;

	protected override void HandleIdle()
	{
		// has played some idle animation
        if (!BugVis.animation.IsPlaying("idle") &&
            !BugVis.animation.IsPlaying("idle wing flap") &&
            !BugVis.animation.IsPlaying("landing"))
		{

			// check for walking before idle
			if (Random.Range(0.0f, 1.0f) <= WalkChance && walkCount < TimesToWalk && walkCount < MasterBug.walkCount)
			{
				state = BugState.Walk;
				walking = false;
				WalkSound.Play();
			}
			else
			{
				BugVis.animation.Play(Idles[Random.Range(0, Idles.Count)]);
			}
		}
	}
}
