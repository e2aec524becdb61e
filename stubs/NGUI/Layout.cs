// Stand-in for NGUI's layout pieces (Tasharen's UI library): NGUIMath (widget bounds), UIRoot, UIPanel, UITable, UIDraggablePanel,
// UIDragPanelContents and UIAnchor.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUIMath {
	// Bounds of the active, enabled widgets under trans (itself included), in trans's local space; empty bounds if none.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) {
		Vector3 min, max;
		if (!WidgetBounds(trans, trans, out min, out max)) return new Bounds(Vector3.zero, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// Corners of every widget under content, taken into relativeTo's space; false when there is no widget.
	internal static bool WidgetBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max) {
		min = max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>()) {
			if (!w.enabled) continue;
			Vector2 size = w.relativeSize, off = w.pivotOffset;
			float x0 = -off.x * size.x, y0 = -off.y * size.y;
			for (int i = 0; i < 4; i++) {
				Vector3 p = ToSpace(w.cachedTransform, relativeTo, new Vector3(i % 2 == 0 ? x0 : x0 + size.x, i < 2 ? y0 : y0 + size.y, 0f));
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		return any;
	}

	// Walks the point up the parents' scale, rotation and position until root's space.
	static Vector3 ToSpace(Transform t, Transform root, Vector3 p) {
		for (; t != null && t != root; t = t.parent) {
			Vector3 s = t.localScale;
			p = t.localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
		}
		return t == null ? root.InverseTransformPoint(p) : p;
	}
}

// The top of a hierarchy of widgets; what lies outside one is a 3D object of the scene (see UICamera.Touchable).
public class UIRoot : MonoBehaviour { }

public class UIPanel : MonoBehaviour {
	Vector4 mClipRange;
	// Clip window in the panel's local space: centre x, centre y, width, height (zero size = no clipping).
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

// Lays out its active children top to bottom in name order, each as tall as its widgets.
public class UITable : MonoBehaviour {
	public bool repositionNow;

	void Start() { Reposition(); }

	void LateUpdate() {
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition() {
		List<Transform> rows = new List<Transform>();
		foreach (Transform child in transform) if (child.gameObject.active) rows.Add(child);
		rows.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		float y = 0f;
		foreach (Transform row in rows) {
			Vector3 min, max, s = row.localScale;
			float top = 0f, height = 0f;
			if (NGUIMath.WidgetBounds(row, row, out min, out max)) { top = max.y * s.y; height = (max.y - min.y) * Math.Abs(s.y); }
			Vector3 p = row.localPosition;
			row.localPosition = new Vector3(p.x, y - top, p.z);
			y -= height;
		}
	}
}

// A clipped panel whose content scrolls vertically.
public class UIDraggablePanel : MonoBehaviour {
	// Scrolls back so the content's top edge meets the clip window's.
	public void ResetPosition() { Constrain(true); }

	// Scrolls the least needed for the content to fill the window; content smaller than the window goes to its top.
	// There is no spring here, so the move is always instant.
	public void RestrictWithinBounds(bool instant) { Constrain(false); }

	// A drag on the contents ended: the content springs back inside.
	internal void Press(bool pressed) { if (!pressed) RestrictWithinBounds(false); }

	void Constrain(bool reset) {
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 min, max;
		if (panel == null || !NGUIMath.WidgetBounds(transform, transform, out min, out max)) return;
		Vector4 c = panel.clipRange;
		if (c.z <= 0f || c.w <= 0f) return;
		float bottom = c.y - c.w * 0.5f, top = c.y + c.w * 0.5f;
		float dy = reset ? top - max.y : Fit(min.y, max.y, bottom, top);
		if (dy == 0f) return;
		// Moving the panel and its clip window oppositely keeps the window still on screen and slides the content.
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, p.y + dy * transform.localScale.y, p.z);
		panel.clipRange = new Vector4(c.x, c.y - dy, c.z, c.w);
	}

	// Shift that brings [min, max] inside [lo, hi]; a span shorter than the window goes to its top.
	static float Fit(float min, float max, float lo, float hi) {
		if (max - min <= hi - lo || max < hi) return hi - max;
		if (min > lo) return lo - min;
		return 0f;
	}
}

// Passes presses on its object to the panel it scrolls.
public class UIDragPanelContents : MonoBehaviour {
	public UIDraggablePanel draggablePanel;

	void OnPress(bool pressed) {
		if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
	}
}

// Screen-edge anchor: the screens are parented under it; there is no screen camera here, so it holds its place.
public class UIAnchor : MonoBehaviour {
}
