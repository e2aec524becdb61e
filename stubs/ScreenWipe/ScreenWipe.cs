// Stand-in for the Unify-wiki ScreenWipe effect, written from the game's callers: CrossFadePro is a coroutine that
// fades from one camera's picture to the other's over time (nothing is drawn here).
using UnityEngine;
using System.Collections;

public class ScreenWipe : MonoBehaviour {
	public static ScreenWipe use;

	void Awake() {
		use = this;
	}

	// Both cameras show during the fade; at its end only cam2.
	public IEnumerator CrossFadePro(Camera cam1, Camera cam2, float time) {
		cam2.enabled = true;
		for (float t = 0f; t < time; t += Time.deltaTime) yield return null;
		cam1.enabled = false;
	}
}
