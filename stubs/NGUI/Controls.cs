// Stand-in for NGUI's input pieces (Tasharen's UI library): UICamera, UIButtonMessage, UISlider, and the game's
// UIPreMultAlphaCheckbox (a checkbox for pre-multiplied-alpha atlases).
using UnityEngine;

// The host says which object was touched (there is no raycast here); the touch reaches it as NGUI's events when a UI
// camera could hit it (see Touchable).
public class UICamera : MonoBehaviour {
	// A full tap: OnPress(true), OnPress(false), then OnClick.
	internal static void Click(GameObject target) {
		if (!Touchable(target)) return;
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	// The release goes to the object pressed, as NGUI sends it, while that object is active.
	internal static void Press(GameObject target, bool pressed) {
		if (pressed ? !Touchable(target) : target == null || !target.active) return;
		target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	// A touch reaches an active object with an enabled collider on a layer that an enabled UI camera's camera shows,
	// unless a collider under the same UI root lies wholly nearer the camera (NGUI's cameras look along +z) over it, as
	// the click shield behind a dialog does. A 3D object of the scene (outside any UIRoot) is reached only where such a
	// camera sees it: in front of it, within its field of view.
	internal static bool Touchable(GameObject target) {
		if (target == null || !target.active) return false;
		Collider own = target.GetComponent<Collider>();
		if (own == null || !own.enabled) return false;
		int seen = 0;
		bool inScene = target.transform.root.GetComponent<UIRoot>() == null, inView = false;
		foreach (UICamera cam in Object.FindObjectsOfType(typeof(UICamera))) {
			Camera c = cam.GetComponent<Camera>();
			if (!cam.enabled || c == null || !c.enabled) continue;
			seen |= c.cullingMask;
			if (inScene && (c.cullingMask & 1 << target.layer) != 0 && InView(c, target.transform.position)) inView = true;
		}
		if ((seen & 1 << target.layer) == 0 || inScene && !inView) return false;
		Vector3 at = target.transform.position, lo, hi;
		foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
			if (c == own || !c.enabled || c.isTrigger || c.transform.root != target.transform.root || (seen & 1 << c.gameObject.layer) == 0) continue;
			c.GetWorldBox(out lo, out hi);
			if (hi.z < at.z && lo.x <= at.x && at.x <= hi.x && lo.y <= at.y && at.y <= hi.y) return false;
		}
		return true;
	}

	static bool InView(Camera c, Vector3 at) {
		Vector3 v = c.transform.InverseTransformPoint(at);
		float h = v.z * (float)System.Math.Tan(c.fov * System.Math.PI / 360.0);
		return v.z > 0f && System.Math.Abs(v.y) <= h && System.Math.Abs(v.x) <= h * Screen.width / Screen.height;
	}
}

// On click sends functionName (with the button's object) to target, or to its own object when none is set.
public class UIButtonMessage : MonoBehaviour {
	internal GameObject target;
	internal string functionName;

	void OnClick() {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// A value from 0 to 1; each change is sent as functionName(float value) to eventReceiver.
public class UISlider : MonoBehaviour {
	internal GameObject eventReceiver;
	internal string functionName = "OnSliderChange";
	float mValue = 1f;

	public float sliderValue {
		get { return mValue; }
		set {
			float v = System.Math.Clamp(value, 0f, 1f);
			if (v == mValue) return;
			mValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// A checkbox: a click toggles it and sends functionName(bool checked) to eventReceiver (its own object when none).
public class UIPreMultAlphaCheckbox : MonoBehaviour {
	internal UIWidget checkSprite;
	internal GameObject eventReceiver;
	internal string functionName = "OnActivate";
	bool mChecked = true;

	// Sets the shown state without telling the receiver (it is the state the receiver already has).
	public void SetStartState(bool state) {
		mChecked = state;
		UpdateSprite();
	}

	internal bool isChecked {
		get { return mChecked; }
		set {
			if (mChecked == value) return;
			mChecked = value;
			UpdateSprite();
			if (!string.IsNullOrEmpty(functionName))
				(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void UpdateSprite() { if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f; }
}
