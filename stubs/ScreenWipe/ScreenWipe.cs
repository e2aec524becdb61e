// Stand-in for the Unify-wiki ScreenWipe effect, written from the game's callers: CrossFadePro is a coroutine that
// fades from one camera's picture to the other's over time (nothing is drawn here; fade holds the mix).
using UnityEngine;
using System.Collections;

public class ScreenWipe : MonoBehaviour {
	public static ScreenWipe use;
	internal float fade;

	void Awake() {
		use = this;
	}

	// Both cameras show during the fade; at its end only cam2.
	public IEnumerator CrossFadePro(Camera cam1, Camera cam2, float time) {
		cam2.enabled = true;
		for (float t = 0f; t < time; t += Time.deltaTime) {
			fade = t / time;
			yield return null;
		}
		fade = 1f;
		cam1.enabled = false;
	}
}
