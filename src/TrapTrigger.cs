/*
 * On the first collider entering its trigger, broadcasts Play to the parent and all its
 * descendants, ignoring those without a Play method. Later entries are ignored until OnSpawned
 * re-arms it.
 */
using UnityEngine;

public class TrapTrigger : MonoBehaviour 
{
	private bool disabled;
	
	private void OnTriggerEnter(Collider other)
	{
		if (!disabled)
		{
			transform.parent.gameObject.BroadcastMessage("Play", SendMessageOptions.DontRequireReceiver);
			//Called ONCE
			disabled = true;
		}
	}
	
	protected virtual void OnSpawned()
	{
		disabled = false;
	}
}
