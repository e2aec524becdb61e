/*
 * Runs the scripted tutorial. GetNextTutorialClass advances the sequence number and tile position
 * through TutorialSequences. GetNextTutorialViz and UpdateVisualizationTutorialID read those same
 * two counters, so GetNextTutorialClass must be called first for each tile.
 * UpdateVisualizationTutorialID stamps each tile with a TutorialID. UpdateForTutorialID, given a
 * tile or an ID, turns that ID into GUI panels, lane highlights, saved progress or the end of the
 * tutorial. Update keeps the lane highlight ahead of the character and shows a swipe hint while it
 * is out of the intended lane.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script manages the in-game tutorial.  It watches what the character has done 
/// and moves the tutorial panel along as the character progresses.
/// </summary>
public class TutorialManager : MonoBehaviour 
{
	public enum TutorialState
	{
		Started,
		ChangedLane1,
		ChangedLane2,
		ChangedLane3,
		Turn1,
		Turn2,
		Turn3,
		Jumped,
		Slid,
		GotShield,
		BustedCWOD,
		GotSword,
		KilledGork,
		GotLoot,
		Done,
	};
	
	/// <summary>
	/// HighlightLane sets this and StopLaneHighlight clears it. While it is true, Update compares
	/// the character's lane with CurrentIntendedLane.
	/// </summary>
	public bool StayInLane;
	
	public bool DisallowLaneChange;
	
	public Character.Lane CurrentIntendedLane;
	
	public TutorialState CurrentState;
	
	/// <summary>
	/// Starts at -1 so the first increment in GetNextTutorialClass lands on tile 0.
	/// </summary>
	public int currentSequencePosition = -1;
	/// <summary>
	/// Holds the last ID acted on by UpdateForTutorialID. An ID equal to it is ignored.
	/// </summary>
	public int CurrentTutorialID = -1;
	
	public bool TutorialMode = true; // default to true, ProgressManager should always have it right
	
	public TutorialPanel TutorialPanel;
	
	/// <summary>
	/// Start and FullReset assign this. Update reads TutorialMode through it.
	/// </summary>
	public static TutorialManager SharedInstance;
	
	// The order in which these sequences are added in the editor must be
	// the desired order to play through each sequence.
	public List<PathSequence> TutorialSequences;
	private PathSequence CurrentTutorialSequence;
	
	public GameObject TutorialLaneHighLight;
	public GameObject CurrentSwipePanel;

	/// <summary>
	/// StopLaneHighlight restores this local position.
	/// </summary>
	private Vector3 TutorialLaneHighlightDefaultPos = new Vector3(0.0f, 0.0f, 50.0f);
	
	// current progress in the tutorial -1 = not started.  Should be initialized to whatever
	// the player should be at if they've never played before.
	public int TutorialProgress = -1;
	/// <summary>
	/// Index into TutorialSequences. Reset sets it to TutorialProgress + 1, and it may run past the
	/// last index once all sequences are used.
	/// </summary>
	public int currentTutorialSequenceNum = 0;
	/// <summary>
	/// SetTutorialProgress sets this to true. Start and FullReset clear it.
	/// </summary>
	public bool TutorialJumpAhead = false;
	
	public GameObject Swipe3DHint;
	/// <summary>
	/// Filled by Show3DSwipe. Stop3DSwipes destroys the entries but does not remove them, so the
	/// null check skips ones already destroyed.
	/// </summary>
	private List<GameObject> SwipeArrows = new List<GameObject>();
	
	public GameObject TutorialPhrasePrefab;
	public GameObject ArrowDespawnerPrefab;
	
	private List<GameObject> PhraseTriggers = new List<GameObject>();
	
	/// <summary>
	/// Runs the same steps as FullReset.
	/// </summary>
	void Start()
	{
		TutorialProgress = -1;
		TutorialJumpAhead = false;
		SharedInstance = this;
		
		StopLaneHighlight();
		HideSwipeHint();
		
		Reset ();
	}
	
	/// <summary>
	/// Progress -1 makes Reset begin again at sequence 0.
	/// </summary>
	public void FullReset()
	{
		TutorialProgress = -1;
		TutorialJumpAhead = false;
		SharedInstance = this;
		
		StopLaneHighlight();
		HideSwipeHint();
		
		Reset ();
	}
	
	/// <summary>
	/// Resumes after the saved progress. For example, TutorialProgress 2 restarts at sequence 3.
	/// TutorialSequences must hold at least TutorialProgress + 2 entries, or the list indexer
	/// throws.
	/// </summary>
	public void Reset()
	{
		currentSequencePosition = -1;
		CurrentTutorialID = 0;
		StopLaneHighlight();
		HideSwipeHint();
		Stop3DSwipes();
		currentTutorialSequenceNum = TutorialProgress + 1;
		CurrentTutorialSequence = TutorialSequences[currentTutorialSequenceNum];
		
		SetTutorialMode();
	}
	
	public void SetTutorialMode()
	{
		// Requires ProgressManager.SharedInstance to exist. When the tutorial is complete, the
		// panel is left as it was rather than deactivated.
		TutorialMode = !ProgressManager.SharedInstance.TutorialComplete();
	
		if (TutorialMode)
		{
			TutorialPanel.Activate();
		}
	}
	
	void Update()
	{
		if ( Character.SharedInstance == null )
			return;
		
		if (!SharedInstance.TutorialMode)
		{
			return;
		}
		
		// A death clears the arrows, despawner and phrase triggers, but the rest of the frame
		// still runs.
		if (Character.SharedInstance.IsDead())
		{
			Stop3DSwipes();
			RemoveArrowDespawner();
			RemoveTutorialPhraseTriggers();
		}
		
		// The highlight sits on the ground plane (y=0) under the character, shifted by LaneOffset
		// and 30 units forward, and turned to match the character.
		TutorialLaneHighLight.transform.position = new Vector3(Character.SharedInstance.transform.position.x, 0, Character.SharedInstance.transform.position.z) + LaneOffset + Character.SharedInstance.transform.forward * 30;
		TutorialLaneHighLight.transform.localEulerAngles = Character.SharedInstance.transform.localEulerAngles;
		
		
		if (StayInLane)
		{
			if (Character.SharedInstance.CurrentLane != CurrentIntendedLane)
			{
				// Lanes are compared by enum value. A value above the intended lane gets a
				// left-swipe hint, a lower one a right-swipe hint.
				if (Character.SharedInstance.CurrentLane > CurrentIntendedLane)
				{
					ShowSwipeHint(SwipeHintType.SwipeLeft);
				}
				else
				{
					ShowSwipeHint(SwipeHintType.SwipeRight);
				}
			}
			else
			{
				HideSwipeHint();
			}
		}
	}

	public int GetTutorialProgress()
	{
		return TutorialProgress;
	}
	
	/// <summary>
	/// Stores the index of the last completed sequence, which Reset uses on its next call.
	/// </summary>
	public void SetTutorialProgress(int prog)
	{
		TutorialProgress = prog;
		TutorialJumpAhead = true;
	}
	
	/// <summary>
	/// Clears phrase triggers and 3D arrows, resets the character, hands the end to
	/// ProgressManager, then hides the whole panel.
	/// </summary>
	public void EndTutorialMode()
	{
		Debug.Log ("Tutorial complete!");
		RemoveTutorialPhraseTriggers();
		Character.SharedInstance.ResetForTutorialEnd();
		ProgressManager.SharedInstance.EndTutorialMode();
		Stop3DSwipes();
		TutorialPanel.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Each call moves one tile forward and returns its classification. Example: in a 3-tile
	/// sequence the calls hit positions 0, 1 and 2, and the fourth moves to the next sequence at
	/// position 0. Past the final sequence, every call returns Straight. A null current sequence
	/// restarts at sequence 0 in state Started.
	/// </summary>
	public PathTile.TileClassification GetNextTutorialClass()
	{
		if ( currentTutorialSequenceNum > TutorialSequences.Count - 1 )
		{
			return PathTile.TileClassification.Straight;
		}
		
		if ( CurrentTutorialSequence == null )
		{
			currentTutorialSequenceNum = 0;
			CurrentTutorialSequence = TutorialSequences[currentTutorialSequenceNum];
			CurrentState = TutorialState.Started;
		}
		
		currentSequencePosition++;
		
		if ( currentSequencePosition > (CurrentTutorialSequence.TileSequence.Count - 1) )
		{
			currentTutorialSequenceNum++;
			currentSequencePosition = 0;
			
			if ( currentTutorialSequenceNum > TutorialSequences.Count - 1 )
			{
				return PathTile.TileClassification.Straight;
			}
			
			CurrentTutorialSequence = TutorialSequences[currentTutorialSequenceNum];
		}
		
		return CurrentTutorialSequence.TileSequence[currentSequencePosition].VizClass;
	}
	
	/// <summary>
	/// Does not advance. It returns the tile that the last GetNextTutorialClass call selected.
	/// </summary>
	public TileVisualization GetNextTutorialViz()
	{
		return CurrentTutorialSequence.TileSequence[currentSequencePosition];
	}
	
	/// <summary>
	/// Maps the current sequence and position to a TutorialID. Pairs not listed get 0, and sequence
	/// 0 has no listed positions. The last tile of any sequence is then overwritten with an end
	/// marker.
	/// </summary>
	public void UpdateVisualizationTutorialID(GameObject tvgo)
	{
		TileVisualization currentViz = tvgo.GetComponent<TileVisualization>();
		currentViz.TutorialID = 0;
		switch (currentTutorialSequenceNum)
		{
		case 1:
			switch (currentSequencePosition)
			{
			case 0:
				currentViz.TutorialID = 1;
				break;
			/* move to right */
			case 3:
				currentViz.TutorialID = 2;
				break;
			}
			break;
		case 2:
			switch (currentSequencePosition)
			{
			case 0:
				currentViz.TutorialID = 3;
				break;
			/* move to left */
			case 2:
				currentViz.TutorialID = 4;
				break;
			}
			break;
		case 3:
			switch (currentSequencePosition)
			{
				case 0:
					currentViz.TutorialID = 5;
					break;
				case 2:
					currentViz.TutorialID = 30;
					break;
				case 3:
					currentViz.TutorialID = 6;
					break;
			}
			break;
		case 4:
			switch (currentSequencePosition)
			{
				case 0:
					currentViz.TutorialID = 7;
					break;
				/*set up for gork and jump*/
				case 1:
					currentViz.TutorialID = 8;
					break;
				/* jump over gofr */
				case 4:
					currentViz.TutorialID = 9;
					break;
				/* set up for left loot */
				case 9:
					currentViz.TutorialID = 10;
					break;
				/* get left loot */
				case 14:
					currentViz.TutorialID = 11;
					break;
			}
			break;
		case 5:
			switch (currentSequencePosition)
			{
				case 0:
					currentViz.TutorialID = 12;
					break;
				/* jump over gork */
				case 3:
					currentViz.TutorialID = 13;
					break;
			}
			break;
		case 6:
			switch (currentSequencePosition)
			{
				/* slide under gofe */
				case 1:
					currentViz.TutorialID = 14;
					break;
				/* jump back into lane */
				case 4:
					currentViz.TutorialID = 15;
					break;
			}
			break;
		case 7:
			switch (currentSequencePosition)
			{
				case 0:
					currentViz.TutorialID = 16;
					break;
				case 1:
					currentViz.TutorialID = 17;
					break;
				/* slide under cwods */
				case 4:
					currentViz.TutorialID = 18;
					break;
				/* get sword */
				case 5:
					currentViz.TutorialID = 19;
					// The arrows are cleared when this tile is stamped, not when it is reached.
					Stop3DSwipes();
					break;
			}
			break;
		case 8:
			switch (currentSequencePosition)
			{
				case 0:
					currentViz.TutorialID = 20;
					break;
				/* kill goff */
				case 1:
					currentViz.TutorialID = 21;
					break;
				/* get shield */
				case 4:
					currentViz.TutorialID = 22;
					break;
				/* break cwod */
				case 5:
					currentViz.TutorialID = 23;
					break;
			}
			break;
		case 9:
			switch (currentSequencePosition)
			{
				case 0:
					currentViz.TutorialID = 24;
					break;
				/* set up for wood */
				case 2:
					currentViz.TutorialID = 25;
					break;
				/* go for left loot */
				case 3:
					currentViz.TutorialID = 26;
					break;
				/* grab right loot */
				case 5:
					currentViz.TutorialID = 27;
					break;
				case 6:
					currentViz.TutorialID = 28;
					break;
			}
			break;
			
		}
		
		if ( currentSequencePosition == (TutorialSequences[currentTutorialSequenceNum].TileSequence.Count - 1) )
		{
			// The final sequence's last tile gets 999, which UpdateForTutorialID treats as the end
			// of the tutorial.
			if (currentTutorialSequenceNum == (TutorialSequences.Count - 1) ) // we need the id to be 999 for the end!
			{
				currentViz.TutorialID = 999;
				PathMaster.SharedInstance.ResetForTutorial = true;
			}
			else
			{
				// For example, the last tile of sequence 2 gets 3000. UpdateForTutorialID decodes
				// that as progress 2, so Reset resumes at sequence 3.
				currentViz.TutorialID = (currentTutorialSequenceNum+1)*1000; // start at 1000, then move to 2000 on next seq start, etc...
			}
		}
	}
	
	// update the gui and character capabilities based on the tutorial id of the tile.
	public void UpdateForTutorialID(int ttID)
	{
		// An ID of 0 means the tile has no action. Repeating the current ID does nothing, so each
		// change of ID acts once.
		if (ttID == 0 || ttID == CurrentTutorialID) return;
	    
		CurrentTutorialID = ttID;
		switch (ttID)
		{
		case 1:
			ShowGui(TutorialPanel.ChangeLanes);
			break;
		/* move to right */
		case 2:
			HighlightLane(Character.Lane.Right);
			break;
		/* clear right side tile */
		case 3:
			HideSwipeHint();
			StopLaneHighlight();
			break;
		/* move to left */
		case 4:
			HighlightLane(Character.Lane.Left);
			break;
		/* clear left side tile */
		case 5:
			HideSwipeHint();
			StopLaneHighlight();
			break;
		case 30:
			ShowGui(TutorialPanel.AvoidTraps);
			break;
		/* move to middle */
		case 6:
			HighlightLane(Character.Lane.Middle);
			break;
		/* clear center tile */
		case 7:
			HideSwipeHint();
			StopLaneHighlight();
			break;
		/* turn left */
		case 8:
			ShowGui(TutorialPanel.Turn);
			break;
		// IDs with empty cases only update CurrentTutorialID. Unlisted IDs below 999, such as 18
		// or 22, fall to default and do the same.
		case 9:
			break;
		case 10:
			break;
		case 11:
			break;
		case 12:
			ShowGui(TutorialPanel.Jump);
			break;
		case 13:
			break;
		case 14:
			ShowGui(TutorialPanel.Slide);
			break;
		case 15:
			break;
		case 16:
			HideSwipeHint();
			ShowGui(TutorialPanel.Shield);
			break;
		case 17:
			break;
		case 19:
			break;
		case 20:
			ShowGui(TutorialPanel.Sword);
			break;
		case 21:
			break;
		case 23:
			break;
		case 24:
			ShowGui(TutorialPanel.Loot);
			break;
		case 27:
			break;
		case 28:
			ShowGui(TutorialPanel.Luck);
			break;
		case 999:
			EndTutorialMode();
			break;
		default:
			if (ttID > 999)
			{
				// Integer division: 3000/1000 − 1 = 2.
				SetTutorialProgress((ttID/1000)-1);
			}
			break;
		}
	}
	
	public void UpdateForTutorialID(PathTile tile)
	{
		UpdateForTutorialID(tile.Visualization.TutorialID);
	}
	
	/// <summary>
	/// Only a panel that was inactive is turned on and sent Reset then Play(true). A panel already
	/// showing is left untouched.
	/// </summary>
	private void ShowGui(GameObject gui)
	{
		bool justOpened = false;
		if (!gui.active)
		{
			gui.SetActiveRecursively(true);
			justOpened = true;
		}
		
		if (justOpened)
		{
			gui.BroadcastMessage("Reset");
			gui.BroadcastMessage("Play", true);
		}
	}
	
	/// <summary>
	/// 3D Versions of the above for use in game world.
	/// </summary>
	public enum SwipeHintType { SwipeLeft, SwipeRight, SwipeUp, SwipeDown };
	
	/// <summary>
	/// Replaces any existing arrow under the tile, places a new one 3 units above it, and rotates
	/// it by direction. Down and up hints are also shifted along the hint's up axis, read before
	/// the new rotation is applied.
	/// </summary>
	public void Show3DSwipe(GameObject tile, SwipeHintType direction)
	{
		if (tile.GetComponentInChildren<SwipeArrow>() != null)
		{
			Destroy (tile.GetComponentInChildren<SwipeArrow>().gameObject);
		}
		
		GameObject newHint = (GameObject)Instantiate(Swipe3DHint);
		newHint.transform.parent = tile.transform;
		newHint.transform.localPosition = Vector3.up * 3.0f;
		
		Vector3 tempRot = Vector3.zero;
		switch (direction)
		{
		case SwipeHintType.SwipeDown:
			// 3 straight
			Debug.Log ("Swipe down!");
			tempRot = new Vector3(0.0f, -90.0f, -270.0f);
			newHint.transform.localPosition += -13.0f * newHint.transform.up + 2.5f * Vector3.up;
			break;
		case SwipeHintType.SwipeLeft:
			// 8 turn
			tempRot = new Vector3(-90.0f, -180.0f, -180.0f);
			break;
		case SwipeHintType.SwipeUp:
			// 2 b jump over gork
			tempRot = new Vector3(0.0f, -270.0f, -90.0f);
			newHint.transform.localPosition += -7.0f * newHint.transform.up - Vector3.up;
			break;
		case SwipeHintType.SwipeRight:
			// 14 slide under trap
			tempRot = new Vector3(90.0f, 0.0f, -180.0f);
			break;
		}
		newHint.transform.localEulerAngles = tempRot;
		SwipeArrows.Add(newHint);
	}
	
	public void Stop3DSwipes()
	{
		foreach (GameObject arrow in SwipeArrows)
		{
			if (arrow != null)
			{
				Destroy(arrow.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Keeps one despawner reference. Any despawner already on the tile is destroyed, and the new
	/// one sits 1 unit up and 40 back in tile space.
	/// </summary>
	public void CreateArrowDespawner(GameObject tile)
	{
		
		if (tile.GetComponentInChildren<SwipeArrowDespawner>() != null)
		{
			Destroy (tile.GetComponentInChildren<SwipeArrowDespawner>().gameObject);
		}
		
		mydespawner = (GameObject)Instantiate(ArrowDespawnerPrefab);
		mydespawner.transform.parent = tile.transform;
		mydespawner.transform.localEulerAngles = Vector3.zero;
		mydespawner.transform.localPosition = Vector3.up + new Vector3(0.0f, 0.0f, -40.0f);
	}
	
	public void RemoveArrowDespawner()
	{
		if (mydespawner != null)
		{
			Destroy(mydespawner);
			mydespawner = null;
		}
	}
	
	private GameObject mydespawner;
	
	/// <summary>
	/// Replaces any phrase trigger already on the tile. The new trigger plays one of the phrases,
	/// gated by the sword and shield flags.
	/// </summary>
	public void SpawnTutorialPhraseTrigger(
		GameObject tile, List<string> phrases, 
		bool sword_required, bool shield_required, 
		Vector3 localposition, Vector3 scale)
	{
		if (tile.GetComponentInChildren<TutorialPhraseTrigger>() != null)
		{
			Destroy (tile.GetComponentInChildren<TutorialPhraseTrigger>().gameObject);
		}
		
		GameObject newTrigger = (GameObject)Instantiate(TutorialPhrasePrefab);
		newTrigger.transform.parent = tile.transform;
		newTrigger.transform.localPosition = localposition;
		newTrigger.transform.localScale = scale;
			
		TutorialPhraseTrigger trigger = newTrigger.GetComponent<TutorialPhraseTrigger>();
		trigger.KnightPhrases = phrases;
		trigger.SwordRequired = sword_required;
		trigger.ShieldRequired = shield_required;
		
		PhraseTriggers.Add(newTrigger);
	}
	
	/// <summary>
	/// Like SwipeArrows, the list keeps its entries after they are destroyed.
	/// </summary>
	public void RemoveTutorialPhraseTriggers()
	{
		foreach (GameObject obj in PhraseTriggers)
		{
			if (obj != null)
			{
				Destroy(obj);
			}
		}
	}
	
	/// <summary>
	/// HighlightLane sets this, and Update adds it to the highlight position every frame.
	/// </summary>
	private Vector3 LaneOffset;
	
	private void HighlightLane(Character.Lane lane)
	{
		StayInLane = true;
		CurrentIntendedLane = lane;
		TutorialLaneHighLight.SetActiveRecursively(true);
		TutorialLaneHighLight.BroadcastMessage("Play");
		switch (lane)
		{
		case Character.Lane.Left:
			// Lanes are ±3.33333 units along the character's right axis.
			LaneOffset = Character.SharedInstance.CharacterVisualization.transform.right * -3.33333f;
			break;
		case Character.Lane.Middle:
			LaneOffset = Vector3.zero;
			break;
		case Character.Lane.Right:
			LaneOffset = Character.SharedInstance.CharacterVisualization.transform.right * 3.33333f;
			// In tutorial mode, Update overwrites the highlight's position each frame, so this
			// local position lasts only until the next Update.
			TutorialLaneHighLight.transform.localPosition = new Vector3(3.33333f, 0.0f, 50.0f);
			break;
		}
	}
	
	public void StopLaneHighlight()
	{
		StayInLane = false;
		
		TutorialLaneHighLight.transform.localPosition = TutorialLaneHighlightDefaultPos;
		TutorialLaneHighLight.SetActiveRecursively(false);
	}
	
	private void ShowSwipeHint(SwipeHintType type)
	{
		// Only one swipe panel shows at a time. A new request, even for another direction, is
		// ignored until HideSwipeHint clears CurrentSwipePanel.
		if (CurrentSwipePanel != null)
		{
			return;
		}
		
		switch (type)
		{
		case SwipeHintType.SwipeLeft:
			CurrentSwipePanel = TutorialPanel.SwipeLeft;
			break;
		case SwipeHintType.SwipeRight:
			CurrentSwipePanel = TutorialPanel.SwipeRight;
			break;
		case SwipeHintType.SwipeUp:
			CurrentSwipePanel = TutorialPanel.SwipeUp;
			break;
		case SwipeHintType.SwipeDown:
			CurrentSwipePanel = TutorialPanel.SwipeDown;
			break;
		}
		
		CurrentSwipePanel.SetActiveRecursively(true);
		CurrentSwipePanel.BroadcastMessage("Reset");
	}
	
	public void HideSwipeHint()
	{
		// Unity's bool conversion is false both for null and for a destroyed object.
		if (CurrentSwipePanel)
		{
			CurrentSwipePanel.gameObject.SetActiveRecursively(false);
		}
		
		CurrentSwipePanel = null;
	}
}
