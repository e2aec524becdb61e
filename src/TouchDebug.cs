/*
 * Draws the input system's swipe start and end points on a UI panel for debugging. Nothing is
 * drawn unless DebugMode is on. Both sprites start hidden and are first enabled during a swipe.
 */
using UnityEngine;

public class TouchDebug : MonoBehaviour 
{
	public UIPanel Panel;
	public UITexture StartSprite;
	public UITexture EndSprite;
	public Transform StartTransform;
	public Transform EndTransform;
	public InputManager InputSystem;
	
	// Use this for initialization
	void Start () 
	{
		StartSprite.enabled = false;
		EndSprite.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Outside debug mode the markers keep their last color and position.
		if (!InputSystem.DebugMode) return;
		
		if (InputSystem.IsSwiping)
		{
			StartSprite.enabled = true;
			EndSprite.enabled = true;
			StartSprite.color = new Color(1.0f,0,0,0.25f);
			EndSprite.color = new Color(0,0,1.0f,0.25f);
		}
		else
		{
			StartSprite.color = new Color(1.0f,0,0,0.25f);
			// After a swipe, the end marker turns half-opaque white if the swipe was too short and
			// translucent green otherwise. While swiping it is blue.
			if (InputSystem.TooShort)
			{
				EndSprite.color = new Color(1.0f,1.0f,1.0f,0.5f);
			}
			else
			{
				EndSprite.color = new Color(0,1.0f,0,0.25f);
			}
		}

		Vector2 startClickPoint = InputSystem.StartTouchPoint;
		Vector2 lastClickPoint = InputSystem.LastTouchPoint;

		// Pixel positions are normalized to 0..1 by screen size and then scaled to a 640×960
		// panel. For example, a touch at (160,240) on a 320×480 screen maps to (320,480).
		Vector2 startClickPointN = new Vector2(startClickPoint.x/Screen.width, startClickPoint.y/Screen.height);
		Vector2 lastClickPointN = new Vector2(lastClickPoint.x/Screen.width, lastClickPoint.y/Screen.height);
		
		StartTransform.localPosition = new Vector3(startClickPointN.x * 640.0f, startClickPointN.y*960.0f, 0);
		EndTransform.localPosition = new Vector3(lastClickPointN.x * 640.0f, lastClickPointN.y*960.0f, 0);
	}
}
