// Stand-in for the iTween Visual Editor's iTweenEvent, written from the game's callers: a tween set up in the
// inspector (the public fields below, which a host fills the same way) that Play/PlayImmediate start on this object.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class iTweenEvent : MonoBehaviour {
	public enum TweenType { MoveTo, MoveFrom, MoveBy, ScaleTo, ScaleFrom, ScaleBy, RotateTo, RotateFrom, RotateBy, ShakePosition }

	public string tweenName = "";
	public TweenType type = TweenType.MoveTo;
	public bool playAutomatically;
	// Seconds Play waits before starting the tween (the tween's own "delay" value is waited out by the tween).
	public float delay;
	// iTween's arguments by name: "position"/"scale"/"rotation" (Vector3 or Transform), "amount", "x", "y", "z",
	// "time", "delay", "easetype", "looptype" ("none", "loop", "pingPong"), "islocal", "ignoretimescale",
	// "oncomplete", "oncompletetarget" (GameObject, default this object), "oncompleteparams".
	public Dictionary<string, object> values = new Dictionary<string, object>();

	void Start() {
		if (playAutomatically) Play();
	}

	public void Play() {
		if (delay > 0f) StartCoroutine(PlayAfterDelay());
		else PlayImmediate();
	}

	// Starts the tween at once, so the caller finds its iTween on this object straight after.
	public void PlayImmediate() {
		iTween.Launch(gameObject, type, values);
	}

	IEnumerator PlayAfterDelay() {
		yield return new WaitForSeconds(delay);
		PlayImmediate();
	}
}
