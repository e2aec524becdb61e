// Stand-in for Adam Mechtley's Biped ragdoll rig component, written from the game's callers: the rig's named body
// parts, and CreateRagdoll/RemoveRagdoll switching every part's rigidbody (kinematic or not) and collider.
using UnityEngine;
using System.Collections.Generic;

public class Biped : MonoBehaviour {
	public BodyPart head;
	public BodyPart pelvis;
	public BodyPart leftCollar;
	public BodyPart rightCollar;
	public BodyPart leftHand;
	public BodyPart rightHand;
	public BodyPart[] spine;

	// There is no physics solver here, so the joints' resistance and force limit have nothing to act on.
	public void CreateRagdoll(float resistence, float maxForce) {
		SetRagdoll(true);
	}

	public void RemoveRagdoll() {
		SetRagdoll(false);
	}

	// The named parts and any other BodyPart under the rig.
	void SetRagdoll(bool on) {
		List<BodyPart> parts = new List<BodyPart>(GetComponentsInChildren<BodyPart>());
		List<BodyPart> named = new List<BodyPart> { head, pelvis, leftCollar, rightCollar, leftHand, rightHand };
		if (spine != null) named.AddRange(spine);
		foreach (BodyPart p in named)
			if (p != null && !parts.Contains(p)) parts.Add(p);
		foreach (BodyPart p in parts) p.SetPhysics(on);
	}
}
