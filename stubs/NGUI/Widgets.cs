// Stand-in for NGUI's widgets (Tasharen's UI library): UIWidget, UISprite, UISlicedSprite, UIFilledSprite, UILabel, UITexture and UIAtlas.
// No drawing here: widgets keep the state the scripts set and read back, and measure themselves for layout.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour {
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Transform cachedTransform { get { return transform; } }

	// Size in local units before the transform's scale (a sprite is a unit square stretched by its scale).
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

	public virtual void MakePixelPerfect() { RoundTransform(); }

	internal void RoundTransform() {
		Transform t = cachedTransform;
		Vector3 p = t.localPosition, s = t.localScale;
		t.localPosition = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), p.z);
		t.localScale = new Vector3((float)Math.Round(s.x), (float)Math.Round(s.y), s.z);
	}

	// Where the pivot sits in the widget's rectangle: 0 = left/bottom edge, 0.5 = middle, 1 = right/top edge.
	internal Vector2 pivotOffset {
		get {
			int i = (int)mPivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}
}

public class UISprite : UIWidget {
	internal UIAtlas atlas;
	string mSpriteName = "";

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	// The atlas entry of the current sprite name, null when the atlas has none.
	public UIAtlas.Sprite sprite { get { return atlas != null ? atlas.GetSprite(mSpriteName) : null; } }

	// Scales the widget to its sprite's pixel size.
	public override void MakePixelPerfect() {
		RoundTransform();
		UIAtlas.Sprite s = sprite;
		if (s == null) return;
		Vector3 sc = cachedTransform.localScale;
		cachedTransform.localScale = new Vector3((float)Math.Round(Math.Abs(s.outer.width)), (float)Math.Round(Math.Abs(s.outer.height)), sc.z);
	}
}

// A sliced sprite is stretched to any size, so pixel-perfect only rounds it.
public class UISlicedSprite : UISprite {
	public override void MakePixelPerfect() { RoundTransform(); }
}

public class UIFilledSprite : UISprite {
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Math.Clamp(value, 0f, 1f); } }
}

public class UITexture : UIWidget {
}

public class UILabel : UIWidget {
	// Average glyph advance as a fraction of the font size (the label's scale is its font size).
	internal const float CharWidth = 0.5f;

	string mText = "";
	int mLineWidth;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	// Maximum line width in pixels (0 = no wrapping).
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }

	// Width in font sizes of the longest printed line by the number of lines (at least 1 by 1).
	public override Vector2 relativeSize {
		get {
			List<string> lines = printedLines;
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(Math.Max(longest * CharWidth, 1f), Math.Max(lines.Count, 1));
		}
	}

	// The text broken at newlines and, with a line width, wrapped at word boundaries.
	internal List<string> printedLines {
		get {
			float scale = Math.Abs(cachedTransform.localScale.x);
			int maxChars = (mLineWidth > 0 && scale > 0f) ? Math.Max(1, (int)(mLineWidth / (scale * CharWidth))) : int.MaxValue;
			List<string> lines = new List<string>();
			foreach (string para in mText.Split('\n')) {
				string line = "";
				foreach (string word in para.Split(' ')) {
					if (line.Length > 0 && line.Length + 1 + word.Length > maxChars) { lines.Add(line); line = word; }
					else line = line.Length > 0 ? line + " " + word : word;
				}
				lines.Add(line);
			}
			return lines;
		}
	}
}

public class UIAtlas : MonoBehaviour {
	[Serializable]
	public class Sprite {
		internal string name;
		public Rect outer;
	}

	internal List<Sprite> spriteList = new List<Sprite>();

	internal Sprite GetSprite(string name) {
		foreach (Sprite s in spriteList) if (s.name == name) return s;
		return null;
	}
}
