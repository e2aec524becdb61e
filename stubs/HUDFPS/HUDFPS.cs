// Stand-in for the Unify-wiki HUDFPS frame counter (the game's copy adds SharedInstance and Shown), written from the
// game's callers: measures frames per second over half-second intervals; text is what it shows while Shown.
using UnityEngine;

public class HUDFPS : MonoBehaviour {
	public static HUDFPS SharedInstance;
	public bool Shown;
	const float UpdateInterval = 0.5f;
	internal string text = "";
	float fps;
	float since;
	int frames;

	void Awake() {
		SharedInstance = this;
		since = Time.realtimeSinceStartup;
	}

	void Update() {
		frames++;
		float now = Time.realtimeSinceStartup;
		if (now - since >= UpdateInterval) {
			fps = frames / (now - since);
			frames = 0;
			since = now;
		}
		text = Shown ? fps.ToString("F2") + " FPS" : "";
	}
}
