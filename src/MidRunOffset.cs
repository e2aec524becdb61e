/*
 * Holds the completion callbacks for the mid-run achievement panel's slide. Extending sets a flag
 * and plays sounds, and retracting sets a flag, hides the panel and lets it shut down when its
 * queue is empty.
 */
using UnityEngine;
using System.Collections;

public class MidRunOffset : MonoBehaviour {
	
	public MidRunAchievement midrunpanel;
	
	IEnumerator PlayPhrase ()
	{
		// The integer Range excludes its upper bound, so the phrase is one of Achievement1 to
		// Achievement6, or DepthRecord1 to DepthRecord4 for a distance record.
		yield return new WaitForSeconds(1f);
		if(gameObject.GetComponentInChildren<AchievementPanel>().achievementID != "DISTANCE")
		{
			AudioManager.Play ("Achievement"+Random.Range(1, 7).ToString());
		}
		else
		{
			AudioManager.Play("DepthRecord"+Random.Range(1,5).ToString());
		}
	}
	public void FinishExtend()
	{
		midrunpanel.extended = true;
        
		AudioManager.Play ("Achievement");
		StartCoroutine(PlayPhrase());
	}
	public void FinishRetract()
	{
		midrunpanel.retracted = true;
        
		if(GameMaster.SharedInstance.CurrentGameMode == GameMaster.GameMode.Staging)
		{
			midrunpanel.gameObject.SetActiveRecursively(false);
		}
		midrunpanel.mypanel.gameObject.SetActiveRecursively(false);
		midrunpanel.DeactivateIfQueueEmpty();
	}
}
