// Stand-in for the Biped rig's BodyPart component (one bone of the rig), written from the game's callers.
using UnityEngine;

public class BodyPart : MonoBehaviour {
	// In a ragdoll the bone's rigidbody is simulated and its collider on; animated, kinematic with the collider off.
	internal void SetPhysics(bool ragdoll) {
		Rigidbody body = GetComponent<Rigidbody>();
		if (body) body.isKinematic = !ragdoll;
		Collider c = GetComponent<Collider>();
		if (c) c.enabled = ragdoll;
	}
}
