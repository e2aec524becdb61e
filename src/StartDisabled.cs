/*
 * Deactivates its object and children when it wakes, and again when Unity's Reset message runs in
 * the editor.
 */
using UnityEngine;

public class StartDisabled : MonoBehaviour {
	
	void Reset() {
		gameObject.SetActiveRecursively(false);
	}
	
	void Awake() {
		Reset();
	}
}
