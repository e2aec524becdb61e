// Stand-in for NGUI's tweens (Tasharen's UI library): UITweener, the base that plays a factor between 0 and 1 once over
// its duration in real time, so also while the game is paused (src/TweenVolume.cs derives from it), and TweenScale.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	internal float duration = 1f;

	float mFactor;
	int mDir = 1;
	float mLastReal;

	// Applies the tween at factor (0 = start, 1 = end).
	protected abstract void OnUpdate(float factor);

	void OnEnable() { mLastReal = Time.realtimeSinceStartup; }

	void Update() {
		float now = Time.realtimeSinceStartup;
		mFactor = System.Math.Clamp(mFactor + (duration > 0f ? (now - mLastReal) / duration : 1f) * mDir, 0f, 1f);
		mLastReal = now;
		OnUpdate(mFactor);
		if (mFactor == (mDir > 0 ? 1f : 0f)) enabled = false;
	}

	// Plays on from the current point, forward towards 1 or back towards 0 (TutorialManager sends "Play", true).
	internal void Play(bool forward) {
		mDir = forward ? 1 : -1;
		enabled = true;
	}

	// Back to the start of the current direction (TutorialManager sends "Reset").
	internal void Reset() {
		mFactor = mDir < 0 ? 1f : 0f;
		OnUpdate(mFactor);
	}

	// Adds (or reuses) a T on go and plays it once forward from the start over duration seconds.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDir = 1;
		comp.mLastReal = Time.realtimeSinceStartup;
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener {
	internal Vector3 from = Vector3.one;
	internal Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = from * (1f - factor) + to * factor; }
}
