/*
 * Fades a splat's visual to transparent over FadeTime seconds once StartFade is called, then
 * restores its colour and destroys the object. clip trims the visual when the splat sits beyond
 * MinX or MaxX.
 */
using UnityEngine;

public class SplatFade : MonoBehaviour {
	
	public float FadeTime = 3.0f;
	public float MinX = -0.45f;
	public float MaxX = 0.45f;
	
	private float fadeTimer = 0.0f;
	public GameObject Vis;
	
	private Color fadedColor;
	private Color solidColor;
	
	private bool fading;
	private bool faded;
	
	// Use this for initialization
	void Start () {
		// Both colours start from the material's colour, and only the faded copy gets alpha 0.
		solidColor = fadedColor = Vis.renderer.material.color;
		fadedColor.a = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(!fading) {
			return;
		}
		
		if(!faded) {
			FadeOut();
		} else {
			// The solid colour goes back on the material before the object is destroyed.
			gameObject.active = false;
			Vis.renderer.material.color = solidColor;
			GameObject.DestroyObject(gameObject);
		}
	}
	
	void FadeOut() {
		// Color.Lerp goes from solid at t=0 to clear at t=1. Faded is set on the first frame after
		// the timer reaches FadeTime, so destruction happens one frame later.
		if(fadeTimer < FadeTime) {
			fadeTimer += Time.deltaTime;
			Vis.renderer.material.color = Color.Lerp(solidColor, fadedColor, fadeTimer/FadeTime);
		} else {
			faded = true;
		}
	}
	
	public void StartFade() {
		fading = true;
	}
	
	/// <summary>
	/// clip cuts the visual by the distance past the limit divided by 0.34. For example, at x =
	/// 0.62 with MaxX 0.45, clipped is 0.5. The visual then moves down 0.5, its z scale drops to
	/// 0.5 and its texture y scale to 0.5.
	/// </summary>
	public void clip() {
		float clipped;
		
		float size = .34f;
		
		if (transform.localPosition.x > MaxX ) {
			clipped = (transform.localPosition.x-MaxX)/size;
			Vis.transform.localPosition = new Vector3(0, -1.0f*clipped, 0);
			Vis.transform.localScale = new Vector3(1, 1, (1-clipped));
			Vis.renderer.material.mainTextureScale = new Vector2(1, 1-clipped);
		}
		
		// Clipping on the left side also offsets the texture by the clipped amount, so the far end
		// of the texture stays in view.
		if (transform.localPosition.x < MinX) {
			clipped = (MinX-transform.localPosition.x)/size;
			Vis.transform.localPosition = new Vector3(0, clipped, 0);
			Vis.transform.localScale = new Vector3(1, 1, (1-clipped));
			Vis.renderer.material.mainTextureScale = new Vector2(1, 1-clipped);
			Vis.renderer.material.mainTextureOffset = new Vector2(0, clipped);			
		}
	}
}
