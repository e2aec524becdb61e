/*
 * Plays the character's fall shout when a collider carrying CharTrigger enters.
 */
using UnityEngine;

public class FallTrigger : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<CharTrigger>() != null)
                Character.SharedInstance.FallShout();
	}
}
