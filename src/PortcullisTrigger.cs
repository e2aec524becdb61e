/*
 * On the first trigger entry, measures how far ahead the gate is along the entering object's
 * forward. It sets the gate's fall speed from that distance and starts its fall and sound. It
 * stays disabled until the next pool spawn.
 */
using UnityEngine;

public class PortcullisTrigger : MonoBehaviour 
{
	private GameObject PortcullisGate;
	
	public float MoveDistance = 1.5f;
	
	private bool disabled;
	
	private void Awake()
	{
		// The gate is the first sibling whose name starts with this prefix. If none matches, entry
		// will dereference null.
		foreach(Transform t in transform.parent.transform)
		{
			if(t.gameObject.name.StartsWith("trap_portcullis"))
			{
				PortcullisGate = t.gameObject;
				break;
			}
		}
	}
	
	private void Update () 
	{
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (!disabled)
		{
			//1. find the length from the gate to the trigger
			//2. calculate and speed it needs to have
			Transform trigger = other.gameObject.transform;
			Transform gate = PortcullisGate.transform;
			
			Vector3 hypotenuse = gate.position - trigger.position;
			// Keeps only the distance ahead along the entering object's forward.
			hypotenuse = Vector3.Project(hypotenuse, trigger.forward);
			float len = hypotenuse.magnitude;
			// A nearer gate falls faster. MoveDistance 1.5 and a distance of 10 give 20 × 1.5 / 10
			// = 3 units per second.
			float newSpeed = (20f * MoveDistance)/len;
			
			PortcullisGate.GetComponent<PortcullisMove>().StartFall(newSpeed);
			PortcullisGate.GetComponent<PlayTriggerSound>().Play();
			
			disabled = true;
		}
	}
	
	private void OnSpawned()
	{
		disabled = false;
	}
}
