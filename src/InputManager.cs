using UnityEngine;

/// <summary>
/// Turns key presses and touch swipes into one pending InputIntention that the character reads from
/// Intent; a new gesture overwrites the previous one.
/// </summary>
public class InputManager : MonoBehaviour
{
	public enum InputGesture {
		None,
		SwipeLeft,
		SwipeRight,
		SwipeUp,
		SwipeDown,
	}
	
	public enum InputIntention {
		None,
		Slide,
		Jump,
		TurnLeft,
		TurnRight,
		TurnRandom,
		ShiftLeft,
		ShiftRight
	}
	
	public Character EpicKnight;
	public GameMaster GameMaster;
	public InputManager.InputIntention Intent;
	public float IntentTimerMax = 1.0f;
	/// <summary>
	/// Counts down from IntentTimerMax, but only while IsSwiping is true, so an intent set by a
	/// finished swipe or a key press is not timed out here.
	/// </summary>
	internal float intentTimer = 0;
	public float InitialInputTimer;
	/// <summary>
	/// Seconds copied into InitialInputTimer by StartInitialInputLockdown; gestures are ignored
	/// until that timer runs out.
	/// </summary>
	private float InitialInputLockdown = 2f;
	
	public bool DebugMode;
	
	// for touch
	public Vector2 StartTouchPoint =  Vector2.zero;
	public Vector2 UpdatedTouchPoint =  Vector2.zero;
	public Vector2 LastTouchPoint =  Vector2.zero;
	
	// used to identify whether uses wants glitter or not
	public bool GlitterEnabled;
	
	public static InputManager SharedInstance;
	
	// Use this for initialization
	void Start () {
		SharedInstance = this;
		Intent = InputIntention.None;
		
		// this stops the character from auto-turning when the game first starts
		IsSwiping = false;
	}
	
	/// <summary>
	/// Bounds in touch units for the swipe distance threshold computed in TouchMoved.
	/// </summary>
	private float MinSensitivity = 20;
	private float MaxSensitivity = 200;
	
	public bool IsSwiping;
	public bool IsTouching;
	public bool TooShort;
	
	public float LastSwipeTime = 0f;
	
	// Update is called once per frame
	void Update () {
		// While paused, neither timer advances and keys are ignored.
		if (GameMaster.Paused)
		{
			return;
		}
		// The timer can end a little below zero; UpdateIntent only blocks while it is above zero.
		if (InitialInputTimer >= 0)
		{
			InitialInputTimer -= Time.deltaTime;
		}
		// Keys go through UpdateIntent exactly like swipes, so the menu, start and lockdown rules
		// apply to them too.
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
		{
			UpdateIntent(InputGesture.SwipeLeft);
		}
		if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
		{
			UpdateIntent(InputGesture.SwipeRight);
		}
		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
		{
			UpdateIntent(InputGesture.SwipeUp);
		}
		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
		{
			UpdateIntent(InputGesture.SwipeDown);
		}
		// An intent that times out goes back to None, so a stale gesture is not acted on later.
		if (intentTimer > 0 && IsSwiping)
		{
			intentTimer -= Time.deltaTime;
			if (intentTimer <= 0)
			{
				iDebug("TIMEOUT");
				ResetIntent();
			}
		}
	}
    public void StartInitialInputLockdown()
    {
        InitialInputTimer = InitialInputLockdown;
    }
	public void iDebug(string s)
	{
		if (DebugMode)
			Debug.Log(s);
	}
	
	/// <summary>
	/// Order matters: in the menu nothing happens, an inactive character is started and the gesture
	/// is used up, and during lockdown gestures are dropped.
	/// </summary>
	void UpdateIntent(InputGesture gesture)
	{
		if (GameMaster.CurrentGameMode == GameMaster.GameMode.Menu)
			return;
		
		if (EpicKnight.Mode == Character.CharacterMode.Hold)
		{
			EpicKnight.StartClicked();
			return;
		}

		if (InitialInputTimer > 0)
		{
			return;
		}
		
		switch(gesture)
		{
		// Left and right become turns when the character allows a turn that way, otherwise lane
		// shifts.
		case InputGesture.SwipeLeft:
			if (EpicKnight.allowLTurn)
				Intent = InputIntention.TurnLeft;
			else
				Intent = InputIntention.ShiftLeft;
			this.intentTimer = IntentTimerMax;
			break;
		case InputGesture.SwipeRight:
			if (EpicKnight.allowRTurn)
				Intent = InputIntention.TurnRight;
			else
				Intent = InputIntention.ShiftRight;
			this.intentTimer = IntentTimerMax;
			break;
		case InputGesture.SwipeUp:
			// Jump is refused while already jumping unless AgileMode is on; a refused jump leaves
			// the previous intent and timer as they were.
			if (!EpicKnight.IsJumping() || Character.SharedInstance.AgileMode)  // trying to fix double jump bug
			{
				Intent = InputIntention.Jump;
				this.intentTimer = IntentTimerMax;
			}
			break;
		case InputGesture.SwipeDown:
			// Slide is refused while already sliding.
			if (!EpicKnight.isSliding())
			{
				Intent = InputIntention.Slide;
				this.intentTimer = IntentTimerMax;
			}
			break;
		}
		// Ends the current swipe so further movement of the same touch cannot fire a second
		// gesture.
		IsSwiping = false;
		
		LastSwipeTime = Time.timeSinceLevelLoad;
	}

	public void TouchBegan(Vector2 point)
	{
		iDebug("TouchBegan: " + point);

		// Touching a dead character resets the game, unless the NotDying potion or a monkey-paw
		// revive is available.
		if (EpicKnight.IsDead() && !PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.NotDying) && !TrinketManager.SharedInstance.CheckMonkeyPawRez())
		{
			GameMaster.ResetGame(false);
			return;
		}
		TooShort = false;
		IsSwiping = true;
		LastSwipeTime = Time.timeSinceLevelLoad;
		
		// track the beginning of the touch
		StartTouchPoint = point;
		LastTouchPoint = point;
		UpdatedTouchPoint = point;
		IsTouching = true;
	}

	public void TouchEnded(Vector2 point)
	{
		UpdatedTouchPoint = point;
		
		IsTouching = false;
		IsSwiping = false;
	}
	
	public void TouchMoved(Vector2 point)
	{
		iDebug("TouchMoved: " + point);

		// The point is recorded even after the swipe has fired, but distance is measured only
		// while IsSwiping is true.
		UpdatedTouchPoint = point;
		
		if (!IsSwiping)
			return;

		// track the last touch
		LastTouchPoint = point;
		
		// calculate how far the finger has moved from the starting point
		float distanceFromStart = Vector2.Distance(point, StartTouchPoint);
		
		iDebug("setting: " + ProgressManager.SharedInstance.GetSensitivity());
		
		iDebug("distance: " + distanceFromStart);
		
		// here's where we determine if it's a valid swipe
		//////////////////////////////////////////////////

		// we need to calculate a sensitivity level based on the preference, currently ranges from 20 to 200, the higher you make it the less sensitive it gets
		float s = Mathf.Max(MinSensitivity, MaxSensitivity*(1-ProgressManager.SharedInstance.GetSensitivity()));
		
		iDebug("s: " + s);
		
		if (distanceFromStart < s)
		{
			// we don't have a valid swipe yet
			return;
		}

		// ok, looks like we have a valid swipe, let's move on...
		ProcessSwipe(point);
	}
	
	void ProcessSwipe(Vector2 finalSwipePoint)
	{
		if (GameMaster.Paused)
			return;

		iDebug("SWIPE");
		bool gestureDetected = false;
 
		// Only the direction from start to finish counts, not the path between.
		Vector2 nVector = finalSwipePoint - StartTouchPoint;
		nVector.Normalize();
		// angle of direction
		float angle = (Mathf.Atan2(1, 0) - Mathf.Atan2(nVector.y, nVector.x)) * Mathf.Rad2Deg;
		if (angle < 0)
		{
			angle += 360;
		}
		
		float threshold = 0;
		
		// did we find swipe up?
		if( angle > 315 + threshold || angle <= 45 + threshold )
		{
			if (EpicKnight.allowTurns)
			{
				if (angle > 315 + threshold)
				{
				UpdateIntent(InputGesture.SwipeLeft);
				}
				if (angle <= 45 + threshold)
				{
				UpdateIntent(InputGesture.SwipeRight);
				}
			}
			else
			{
				UpdateIntent(InputGesture.SwipeUp);
			}
			
			gestureDetected = true;
		}
		else if( angle > 135 + threshold && angle <= 225 + threshold) // did we find swipe down?
		{
			UpdateIntent(InputGesture.SwipeDown);
			gestureDetected = true;
		}

		else if( angle > 45 + threshold && angle <= 135 + threshold) // did we find swipe right?
		{
			UpdateIntent(InputGesture.SwipeRight);
			gestureDetected = true;
		}
		else if( angle > 225 + threshold && angle <= 315 + threshold) // swipe left!
		{
			UpdateIntent(InputGesture.SwipeLeft);
			gestureDetected = true;
		}
		
		// ok, now we've detected the swipe, so we need to set IsSwiping to false
		IsSwiping = false;
		// Every angle from 0 to 360 falls in one sector, so this branch only logs.
		if (!gestureDetected)
		{
			iDebug("XXX");
		}	
	}
		
	public void ResetIntent()
	{
		Intent = InputIntention.None;
		iDebug("RESET");
	}
	
	void OnEvent(string name, string eventName, object[] parameters)
	{
		if (eventName.Equals("UI.CONTROLLERS.GESTURES.SWIPE.Detected"))
		{
			Debug.Log("swipe! " + parameters[3].ToString());
        }
	}
}
