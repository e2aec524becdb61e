// Stand-in for NGUI's tweens (Tasharen's UI library): UITweener, the base that plays a factor from 0 to 1 over its
// duration (src/TweenVolume.cs derives from it), and TweenScale.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	internal enum Style { Once, Loop, PingPong }

	internal Style style = Style.Once;
	internal float duration = 1f;
	// Real (unscaled) time by default, so tweens also run while the game is paused.
	internal bool ignoreTimeScale = true;

	float mFactor;
	int mDir = 1;
	float mLastReal;

	// Applies the tween at factor (0 = start, 1 = end).
	protected abstract void OnUpdate(float factor);

	void OnEnable() { mLastReal = Time.realtimeSinceStartup; }

	void Update() {
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - mLastReal : Time.deltaTime;
		mLastReal = now;
		mFactor += (duration > 0f ? delta / duration : 1f) * mDir;
		bool finished = false;
		if (style == Style.Loop) mFactor -= (float)System.Math.Floor(mFactor);
		else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDir = -1; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDir = 1; }
		} else if (mDir > 0 ? mFactor >= 1f : mFactor <= 0f) {
			mFactor = System.Math.Clamp(mFactor, 0f, 1f);
			finished = true;
		}
		OnUpdate(mFactor);
		if (finished) enabled = false;
	}

	// Plays on from the current point, forward towards 1 or back towards 0.
	internal void Play(bool forward) {
		mDir = forward ? 1 : -1;
		enabled = true;
	}

	// Back to the start of the current direction.
	internal void Reset() {
		mFactor = mDir < 0 ? 1f : 0f;
		OnUpdate(mFactor);
	}

	// Adds (or reuses) a T on go and plays it once forward from the start over duration seconds.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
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
