/*
 * Kills the still-living character when its trigger or ragdoll, found on the entering object or
 * its children, enters this volume.
 */
using UnityEngine;

public class FloorDeath : MonoBehaviour {
    void OnTriggerEnter(Collider other)
    {
		if(!Character.SharedInstance.IsDead())
		{
	         if ( other.gameObject.GetComponentInChildren<CharTrigger>() != null ||
	            other.gameObject.GetComponentInChildren<RagdollAfterEffects>() != null)
	        {
	            Character.SharedInstance.Die(null);
	        }
		}
    }
}
