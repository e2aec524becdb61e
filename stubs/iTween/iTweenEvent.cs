// Stand-in for the iTween Visual Editor's iTweenEvent, written from the game's callers: a tween set up in the
// inspector (the fields below, which a host fills) that Play/PlayImmediate start on this object.
using UnityEngine;
using System.Collections.Generic;

public class iTweenEvent : MonoBehaviour {
	internal enum TweenType { MoveTo, MoveFrom, MoveBy, ScaleTo, ScaleFrom, ScaleBy, RotateTo, RotateFrom, RotateBy, ShakePosition }

	internal TweenType type = TweenType.MoveTo;
	// iTween's arguments by name: "position"/"scale"/"rotation" (Vector3 or Transform), "amount", "x", "y", "z",
	// "time", "delay", "easetype", "looptype" ("none", "loop", "pingPong"), "islocal", "ignoretimescale",
	// "oncomplete", "oncompletetarget" (GameObject, default this object), "oncompleteparams".
	internal Dictionary<string, object> values = new Dictionary<string, object>();

	// The tween's own "delay" value is waited out by the tween, so both start it at once.
	public void Play() {
		PlayImmediate();
	}

	// Starts the tween at once, so the caller finds its iTween on this object straight after.
	public void PlayImmediate() {
		iTween.Launch(gameObject, type, values);
	}
}
