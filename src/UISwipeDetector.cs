/*
 * Feeds swipe input to InputManager each frame: the first touch's phase is passed on as
 * TouchBegan, TouchMoved or TouchEnded, and the left mouse button drives the same three calls.
 */
using UnityEngine;

public class UISwipeDetector : MonoBehaviour {
	
	public UICamera TouchDetector;
	public InputManager IManager;
	
	private bool isPressed;
	
	void Awake() {
		GetComponentInChildren<UISprite>().enabled = false;
		// Update reads only touch 0, and this keeps a second finger from being reported.
		Input.multiTouchEnabled = false;
		// Touches are read below; mouse events made from them would report each swipe twice.
		Input.simulateMouseWithTouches = false;
	}
	
	void Update () {
		// MOBILE INPUT
		if( Input.touchCount > 0 ) {
			Touch touch = Input.GetTouch(0);
			switch (touch.phase) {
			case TouchPhase.Began:
				IManager.TouchBegan(touch.position);
				break;
			case TouchPhase.Moved:
				IManager.TouchMoved(touch.position);
				break;
			case TouchPhase.Ended:
				IManager.TouchEnded(touch.position);
				break;
			// Canceled is sent as TouchEnded so every gesture closes; Stationary frames send
			// nothing.
			case TouchPhase.Canceled:
				IManager.TouchEnded(touch.position);
				break;
			}
		}
		
		// WINDOWS TESTING
		if( Input.GetMouseButtonDown(0) ) {
			IManager.TouchBegan( Input.mousePosition );
			isPressed = true;
		} else if( Input.GetMouseButtonUp(0) ) {
			IManager.TouchEnded( Input.mousePosition );
			isPressed = false;
		} else if( isPressed ) {
			IManager.TouchMoved( Input.mousePosition );
		}
	}
	
	void OnPress(bool isPressed) {}
	void OnDrag(Vector2 drag) {}
	
}
