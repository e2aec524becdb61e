/*
 * When an object with a CharTrigger in its hierarchy enters this trigger, tells TutorialManager to
 * stop the 3D swipe arrows and remove the arrow despawner.
 */
using UnityEngine;

public class SwipeArrowDespawner : MonoBehaviour
{
	void OnTriggerEnter( Collider other )
	{
		if (other.gameObject.GetComponentInChildren<CharTrigger>() != null )
		{
			TutorialManager.SharedInstance.Stop3DSwipes();
			TutorialManager.SharedInstance.RemoveArrowDespawner();
		}
	}
}
