/*
 * Runs the game's top-level flow around one character. A mode value (Staging, Menu, Running,
 * GameOver) is read by Update every frame to drive input, panels and restarts. A run ends through
 * EndGame, which arms a countdown; while the character stays dead, Update spends it. ResetGame
 * then switches to Menu, and ResetSequence zooms the menu camera and picks the post-run panel.
 * Pause and OnApplicationPause stop time and audio and save a long run, and OnApplicationQuit
 * saves or clears it. Everyplay recording is paused, resumed and stopped alongside these states,
 * and the static SharedInstance and SetGameGUI let other code reach the instance and toggle
 * panels.
 */
using UnityEngine;
using System.Collections;

public class GameMaster : MonoBehaviour {
	
	
	/// <summary>
	/// Set at the top of Start, before any panel is toggled, because the static SetGameGUI reads it
	/// whenever it enables a panel.
	/// </summary>
	public static GameMaster SharedInstance;
	
	/// <summary>
	/// EndGame copies this into RestartAllowedCountDown, while TimeBeforeAutoRestart is the extra
	/// delay ResetAfterWait waits before calling ResetGame.
	/// </summary>
	public float TimeBeforeRestartAllowed = 2.0f;
	public float TimeBeforeAutoRestart = 3.0f;
	
	public PathMaster PathMaster;
	public GameCamera MainCamera;
	
	public Character TheCharacter;
	
	/// <summary>
	/// Set true by Pause and cleared by ResetGame and EndTutorialImmediately; OnApplicationPause
	/// combines it with the system pause flag to choose one of four branches.
	/// </summary>
	public bool Paused = false;
	
	// menus
	public UIPanel MainMenuGUI;
	public UIPanel StoreGUI;
	public GetLootGUI GetLootGUI;
	public UIPanel GameOverGUI;
	public UIPanel PostRunFeatsGUI;
	public UIPanel GameGUI;
	public UIPanel EquipGUI;
	public UIPanel PauseGUI;
	public PauseButton PauseButton;
	public UIPanel TitleGUI;
	public ObjectivePanel GoalsPanel;
	public UIPanel MidRunAchievementPanel;
	public UIPanel TutorialPanel;
	public EveryplayPanel everyplayPanel;
	public FreeLootOfferPanel freeLootOfferPanel;
	
	// resume
	public ResumePlate CountPlate;
	
	public string VersionText = "CHANGE ME IN SCENE ON GAMEMASTER";
	
	public MenuGUICamera MainMenuCamera;
	
	/// <summary>
	/// Seconds left before a non-immediate ResetGame is honoured; EndGame sets it and Update counts
	/// it down by Time.deltaTime only while the character is dead.
	/// </summary>
	float RestartAllowedCountDown;
	
	public UILabel VersionLabel;
	
	public bool DebugKeys = false;
	
	public bool EveryplaySupported = false;
	public bool EveryplayEnabled;
	/// <summary>
	/// RecordingStopping keeps Update from starting a second StopEveryplayRecording coroutine, and
	/// RecordingStopped, set by the stop callback, is what lets Update show everyplayPanel.
	/// </summary>
	private bool RecordingStopping = false;
	private bool RecordingStopped = false;
	
	public enum GameMode {
		None,
		Staging,
		Menu,
		Running,
		GameOver,
		/// <summary>
		/// Follows the five real modes, so its value is 5.
		/// </summary>
		GameModeCount
	}
	/// <summary>
	/// Update compares LastGameMode with this to act once per change; both start at Staging, so no
	/// change is seen on the first frame.
	/// </summary>
	public GameMode CurrentGameMode = GameMode.Staging;
	public GameMode LastGameMode = GameMode.Staging;
	
	// Use this for initialization
	void Start () {
		SharedInstance = this;
		
		VersionLabel.text = "v" + VersionText;
		
		Debug.Log(string.Format("STARTUP\n{0}\n{1}\n{2}\n{3}\n", SystemInfo.deviceType, SystemInfo.deviceName, SystemInfo.deviceModel, SystemInfo.deviceUniqueIdentifier));
		
		Application.targetFrameRate = 60;
		
		// Caps one frame's delta at about 1/15 s, so a long hitch advances gameplay by at most
		// that much.
		Time.maximumDeltaTime = 0.066666666f;
		
		CurrentGameMode = GameMode.Staging;
		Debug.Log("Setting Timescale1");
		// Pause sets the time scale to zero, so it is forced back to normal at startup.
		Time.timeScale = 1.0f;
		
		EveryplaySupported = Everyplay.SharedInstance.IsSupported();
		// Recording callbacks are hooked only where Everyplay reports support; the flags they set
		// are read by Update.
		if( EveryplaySupported ) {
			Everyplay.SharedInstance.RecordingStarted += new Everyplay.RecordingStartedDelegate(EveryplayRecordingStartedDelegate);
			Everyplay.SharedInstance.RecordingStopped += new Everyplay.RecordingStoppedDelegate(EveryplayRecordingStoppedDelegate);
		}
		
		// EquipGUI is first forced off and re-enabled only once the tutorial is complete, so a
		// first-time player starts without it.
		SetGameGUI(EquipGUI, false);
		if( ProgressManager.SharedInstance.TutorialComplete() ) {
			SetGameGUI(EquipGUI, true);
		}
		
		PromotionManager.Instance.Initialize();
	}
	
	/// <summary>
	/// Both callbacks clear RecordingStopping; only the stop callback sets RecordingStopped, which
	/// Update waits for before showing everyplayPanel.
	/// </summary>
	public void EveryplayRecordingStartedDelegate() {
		Debug.Log("Recording started!");
		RecordingStopped = false;
		RecordingStopping = false;
	}
	
	public void EveryplayRecordingStoppedDelegate() {
		Debug.Log("Recording stopped!");
		RecordingStopped = true;
		RecordingStopping = false;
	}
	
	public void OnApplicationPause(bool pause) {
		// Outside a run, a system pause only pauses or resumes the recording and returns; the
		// game's own pause handling applies only in Running.
		if( CurrentGameMode != GameMode.Running ) {
			if( EveryplayEnabled ) {
				if( pause && Everyplay.SharedInstance.IsRecording() ) {
					Everyplay.SharedInstance.PauseRecording();
				}else if( !pause && Everyplay.SharedInstance.IsPaused() ) {
					Everyplay.SharedInstance.ResumeRecording();
				}
			}
			
			return;
		}
		
		Debug.Log("OnApplicationPause: " + pause);
		
		// Not paused and suspending pauses and saves; paused and resuming only logs, leaving the
		// pause screen up; paused and suspending again redraws the pause screen; anything else
		// logs.
		if( Paused == false && pause == true ) {
			Debug.Log("Application Paused.");
			Pause();
			
			// try to save
			SaveCurrentGameState();
		}else if( Paused == true && pause == false ) {
			Debug.Log("Application Resumed.");
		}else if( Paused == true && pause == true ) {
			Debug.Log("Tried to pause already paused game.");
			CountPlate.Reset();
			PauseGUI.gameObject.SetActiveRecursively(true);
			GoalsPanel.gameObject.SetActiveRecursively(false);
			MidRunAchievementPanel.gameObject.SetActiveRecursively(false);
		}else {
			Debug.Log("Tried to unpause an unpaused game.");
		}
	}
	
	/// <summary>
	/// Works as a toggle: the first call stops time and music and shows PauseGUI, and a call while
	/// Paused restarts music, runs CountPlate.Resume and re-shows the goal panels without touching
	/// Paused or Time.timeScale.
	/// </summary>
	public void Pause () {
		if( !Paused ) {
			Debug.Log("PAUSING!");
			
			AudioManager.Play("pause");
			
			// A scale of zero freezes scaled-time movement and WaitForSeconds coroutines until it
			// is restored.
			Time.timeScale = 0f;
			AudioManager.Instance.PauseMusic();
			Paused = true;
			CountPlate.Reset();
			PauseGUI.gameObject.SetActiveRecursively(true);
			Character.SharedInstance.RunSoundStop();
			if( EveryplayEnabled ) {
				Everyplay.SharedInstance.PauseRecording();
			}
			GoalsPanel.gameObject.SetActiveRecursively(false);
			MidRunAchievementPanel.gameObject.SetActiveRecursively(false);
		}else {
			Debug.Log("UNPAUSING!");
			AudioManager.Instance.PlayMusic();
			CountPlate.Resume();
			
			GoalsPanel.gameObject.SetActiveRecursively(true);
			MidRunAchievementPanel.gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Resumes the recording that Pause paused; Pause's second branch does not resume it.
	/// </summary>
	public void OnUnpause() {
		if( EveryplayEnabled ) {
			Everyplay.SharedInstance.ResumeRecording();
		}
	}

	/// <summary>
	/// Marks the stop as in progress first, so Update, which keeps checking each frame, does not
	/// start another; the half-second wait comes before StopRecording.
	/// </summary>
	System.Collections.IEnumerator StopEveryplayRecording() {
		RecordingStopping = true;
		
		yield return new WaitForSeconds(0.5f);
		
		Everyplay.SharedInstance.StopRecording();
	}
	
	/// <summary>
	/// Acts only when PromotionManager reports W3IEnable; otherwise the panel is left as it is.
	/// </summary>
	public void SetFreeLootPanelShown(bool show) {
		if( PromotionManager.Instance.W3IEnable ) {
			freeLootOfferPanel.SetShown(show);
		}
	}
	
	// Update is called once per frame
	public void Update () {
		// Runs once per mode change: the free loot panel is shown on entering Staging and hidden
		// on entering any other mode.
		if( LastGameMode != CurrentGameMode ) {
			LastGameMode = CurrentGameMode;
			
			if( CurrentGameMode == GameMode.Staging ) {
				SetFreeLootPanelShown(true);
			}else {
				SetFreeLootPanelShown(false);
			}
		}
		
		if( CurrentGameMode == GameMode.Staging ) {
			// In Staging, Escape opens a confirmation dialog whose Yes quits the application and
			// whose No only dismisses it.
			if( Input.GetKeyDown(KeyCode.Escape) ) {
				DialogBox quitDB = DialogManager.SharedInstance.AddDialogBox("Exiting", "Are you sure you want to exit One Epic Knight?", false);
				quitDB.AddDismissButton("No");
				quitDB.AddButton("Yes", delegate() {
					Application.Quit();
				});
			}
			
			// One popup per Staging frame: the free potion on the day's first run, else the W3I
			// interstitial after a finished run; either one suppresses the store nag below.
			bool showingFirstRunFree = false;
			if( Character.SharedInstance.FirstRunOfDay ) {
				// Give the player a free healing potion as s/he returns for the day.
				PotionManager.SharedInstance.FirstRunFreePotionPopup();
				Character.SharedInstance.FirstRunOfDay = false;
				showingFirstRunFree = true;
			}else if( Character.SharedInstance.JustFinishedARun ) {
				PromotionManager.Instance.W3IShowInterstitial();
				showingFirstRunFree = true;
			}
			
			// Cleared on every Staging frame, so the interstitial is shown once per finished run.
			Character.SharedInstance.JustFinishedARun = false;
			
			//adding a global store nag popup - will default trigger when you have loot and no other dialogs open
			//you shouldn't be able to trigger it when you've opened the store - use this to fix that
			if(!showingFirstRunFree && !ProgressManager.SharedInstance.GetProgressStore().StoreVisited)
			{
				// The nag fires only while the store has never been visited and loot is above 1500
				// (1500 itself does not trigger it); opening StoreGUI through SetGameGUI sets
				// StoreVisited and ends it.
				if(ProgressManager.SharedInstance.GetCurrentLoot() > 1500)
				{
					StoreManager.SharedInstance.StoreNag();
				}
			}
		}
		
		// everyplayPanel appears only in Menu, with the menu camera zoomed in and GameOverGUI
		// active; the recording is stopped first, and the panel waits for the stop callback.
		if( EveryplayEnabled && CurrentGameMode == GameMode.Menu && MainMenuCamera.IsZoomedIn && GameOverGUI.gameObject.active ) {
			if( !RecordingStopping && Everyplay.SharedInstance.IsRecording() ) {
				StartCoroutine(StopEveryplayRecording());
			}
			
			if( RecordingStopped ) {
				everyplayPanel.SetShown(true);
			}
		}else {
			// Every other state hides the panel, each frame.
			everyplayPanel.SetShown(false);
		}
		
		
		// Debug keys grant potions (F, G, H, J, K and L, where L also equips NotDying) and free
		// upgrades (1 to 5); Space, Return and P work only in Running or GameOver.
		if( DebugKeys ) {
			if( Input.GetKeyDown(KeyCode.F) ) {
				PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.Fireball, 1);
			}
			
			if( Input.GetKeyDown(KeyCode.G) ) {
				PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.Extortion, 1);
			}
			
			if( Input.GetKeyDown(KeyCode.H) ) {
				PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.Power, 1);
			}
			
			if( Input.GetKeyDown(KeyCode.J) ) {
				PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.InsaneSpeed, 1);
			}
			
			if( Input.GetKeyDown(KeyCode.K) ) {
				PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.Valor, 1);
			}
			
			if( Input.GetKeyDown(KeyCode.L) ) {
				PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.NotDying, 1);
				PotionManager.SharedInstance.EquipPotion(PotionManager.PotionTypes.NotDying);
			}
			
			if( Input.GetKeyDown(KeyCode.Alpha1) ) {
				StoreManager.SharedInstance.UpgradeForFree(UpgradeChain.UpgradeType.Weapon);
			}
			
			if( Input.GetKeyDown(KeyCode.Alpha2) ) {
				StoreManager.SharedInstance.UpgradeForFree(UpgradeChain.UpgradeType.Shield);
			}
			
			if( Input.GetKeyDown(KeyCode.Alpha3) ) {
				StoreManager.SharedInstance.UpgradeForFree(UpgradeChain.UpgradeType.Rampage);
			}
			
			if( Input.GetKeyDown(KeyCode.Alpha4) ) {
				StoreManager.SharedInstance.UpgradeForFree(UpgradeChain.UpgradeType.Loot);
			}
			
			if( Input.GetKeyDown(KeyCode.Alpha5) ) {
				StoreManager.SharedInstance.UpgradeForFree(UpgradeChain.UpgradeType.Mana);
			}
			
			if( CurrentGameMode == GameMode.Running || CurrentGameMode == GameMode.GameOver ) {
				if( Input.GetKeyDown(KeyCode.Space) ) {
					Debug.Break();
				}
				
				if( Input.GetKeyUp(KeyCode.Return) ) {
					ResetGame();
				}
				
				if( Input.GetKeyDown(KeyCode.P) ) {
					Pause();
				}
			}
		}else {
			// Without DebugKeys, Return restarts only from GameOver.
			if( CurrentGameMode == GameMode.GameOver ) {
				if( Input.GetKeyUp(KeyCode.Return) ) {
					ResetGame();
				}
			}
		}
		
		// In any character mode other than Hold, the HUD is shown and the equip and title panels
		// hidden; in Hold only the HUD is hidden, and the others are left as they are.
		if( TheCharacter.Mode != Character.CharacterMode.Hold ) {
			SetGameGUI (GameGUI, true);
			SetGameGUI (EquipGUI, false);
			SetGameGUI (TitleGUI, false);
		}else {
			SetGameGUI (GameGUI, false);
		}
		
		// Automatic restart applies only to a death nothing will undo: no NotDying potion
		// equipped, not a death during mana, and no monkey paw revive.
		if( TheCharacter.IsDead() && 
			!PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.NotDying) &&
			!TheCharacter.DiedDuringMana &&
			!TrinketManager.SharedInstance.CheckMonkeyPawRez() ) {
			// Counts down from the value EndGame set; at zero, ResetAfterWait waits
			// TimeBeforeAutoRestart more, so with the defaults the reset comes about 2 s plus 3 s
			// after death.
			if( RestartAllowedCountDown > 0f ) {
				RestartAllowedCountDown -= Time.deltaTime;
			}else {
				StartCoroutine(ResetAfterWait());
			}
		}
		
		// Every 180th frame, about every 3 s at the 60 fps target, a garbage collection is forced
		// while the character is in Hold.
		if( Time.frameCount % 180 == 0 && Character.SharedInstance.Mode == Character.CharacterMode.Hold ) {
			System.GC.Collect();
		}
	}
	
	/// <summary>
	/// Only moves to GameOver and arms the restart countdown; the reset itself happens later
	/// through ResetGame.
	/// </summary>
	public void EndGame() {
		AnalyticsManager.logEvent("Run Finished", false);
		
		CurrentGameMode = GameMode.GameOver;	
		
		RestartAllowedCountDown = TimeBeforeRestartAllowed;
	}
	
	/// <summary>
	/// True for five seconds after a non-immediate reset starts, and ResetGame returns at once
	/// while it is set.
	/// </summary>
	bool ResetStarted = false;
	
	public void ResetGame(bool immediate = false) {
		if( ResetStarted ) {
			return;
		}
		
		AudioManager.Instance.StopVoice();
		
		// Time and pause are restored before the countdown check, so they apply even when that
		// check refuses the reset.
		Time.timeScale = 1f;
		Paused = false;
		
		if( immediate == false && RestartAllowedCountDown > 0f ) {
			return;
		}
		// Immediate calls ignore the countdown and do not arm the five-second guard.
		if( immediate == false ) {
			StartCoroutine(AllowResetAfterWait());
		}

		// ProcessEndGame runs before the switch to Menu, and ResetSequence then does the visual
		// reset over several frames.
		TheCharacter.ProcessEndGame();
		
		CurrentGameMode = GameMode.Menu;
		StartCoroutine(ResetSequence());
	}
	
	/// <summary>
	/// EndGame arms the countdown and ResetGame(true) bypasses it, so the reset starts in the same
	/// call.
	/// </summary>
	public void EndGameImmediately () {
		TheCharacter.StopEffects();
		TheCharacter.ClearAllPotions();
		EndGame();
		ResetGame(true);
	}
	
	/// <summary>
	/// Returns straight to Staging without the menu sequence, resetting the tutorial fully and the
	/// world, character and camera in place.
	/// </summary>
	public void EndTutorialImmediately () {
		TheCharacter.StopEffects();
		TheCharacter.ClearAllPotions();
		AudioManager.Instance.StopVoice();
		Time.timeScale = 1f;
		Paused = false;
		CurrentGameMode = GameMode.Staging;
		TutorialManager.SharedInstance.FullReset();
		
		PathMaster.ShowStartingArea();
		PathMaster.Reset();
		TheCharacter.Reset();
		MainCamera.Reset();
	}
	
	System.Collections.IEnumerator AllowResetAfterWait() {
		ResetStarted = true;

		// ResetGame has already set timeScale to 1 before starting this, so the wait runs in
		// ordinary seconds.
		yield return new WaitForSeconds(5f);

		ResetStarted = false;
	}
	
	/// <summary>
	/// The call is non-immediate, so both the ResetStarted guard and the countdown still apply to
	/// it.
	/// </summary>
	System.Collections.IEnumerator ResetAfterWait() {
		yield return new WaitForSeconds(TimeBeforeAutoRestart);
		
		ResetGame();
	}
	
	/// <summary>
	/// Outside the tutorial, this records the last run, shows the start area and cross-fades the
	/// menu camera over one second, and only then resets the path, swaps panels and resets
	/// character and camera.
	/// </summary>
	System.Collections.IEnumerator ResetSequence() {
		if( !TutorialManager.SharedInstance.TutorialMode ) {
			TheCharacter.PopulateLastRun();
			
			PathMaster.ShowStartingArea();
			
			float time = 1f;
			yield return StartCoroutine( MainMenuCamera.ZoomInCrossFade(time) );
			
			PathMaster.Reset();
			
			SetGameGUI(MainMenuGUI, false);
			// The feats panel takes priority when the run earned any achievement or collectable;
			// otherwise the plain game over panel is shown.
			if( Character.SharedInstance.AchievementsThisRun.Count > 0 ||
				Character.SharedInstance.CollectablesThisRun.Count > 0 ) {
				SetGameGUI(PostRunFeatsGUI, true);
			}else {
				SetGameGUI(GameOverGUI, true);
			}
			
			TheCharacter.Reset();
			MainCamera.Reset();
			
			HideBuyLabels();
			
			// A review is asked for only when no promo is shown, so at most one of the two
			// appears.
			if( !PromotionManager.Instance.ShowPromo() ) {
				ReviewBegManager.SharedInstance.AskForReview();
			}
		}else {
			TheCharacter.Reset();
			MainCamera.Reset();
			
			PathMaster.Reset();
			
			// In the tutorial, the reset has no zoom, and TutorialJumpAhead starts the next run
			// straight away.
			if( TutorialManager.SharedInstance.TutorialJumpAhead ) {
				TheCharacter.StartClicked();
				PauseButton.UpdateVisibility();
			}
		}
	}
	
	/// <summary>
	/// Changes a panel's whole hierarchy only when its active state differs, and on enabling
	/// broadcasts Initialize to children that define it (VaultIcon and VaultInfoText do). Opening
	/// StoreGUI the first time marks the store visited and saves progress.
	/// </summary>
	public static void SetGameGUI(UIPanel panel, bool e) {
		if( panel.gameObject.active != e ) {
			panel.gameObject.SetActiveRecursively(e);
			if( e == true ) {
				panel.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
				
				if(panel == SharedInstance.StoreGUI && !ProgressManager.SharedInstance.GetProgressStore().StoreVisited)
				{
					ProgressManager.SharedInstance.GetProgressStore().StoreVisited = true;
					ProgressManager.SharedInstance.Save();
				}
				
			}
		}
		
		if( e == true && panel.gameObject.active == true ) {
			panel.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// These three send a message by name to the children of MainMenuGUI and GameOverGUI; children
	/// without the method are skipped because of DontRequireReceiver.
	/// </summary>
	public void BounceBuyLabels() {
		MainMenuGUI.BroadcastMessage("BounceLabel", SendMessageOptions.DontRequireReceiver);
		GameOverGUI.BroadcastMessage("BounceLabel", SendMessageOptions.DontRequireReceiver);
	}
	
	public void HideBuyLabels() {
		MainMenuGUI.BroadcastMessage("HideLabel", SendMessageOptions.DontRequireReceiver);
		GameOverGUI.BroadcastMessage("HideLabel", SendMessageOptions.DontRequireReceiver);
	}
	
	public void ShowBuyLabels() {
		MainMenuGUI.BroadcastMessage("ShowLabel", SendMessageOptions.DontRequireReceiver);
		GameOverGUI.BroadcastMessage("ShowLabel", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Both menu panels are hidden before StoreGUI is shown, which sets the first-visit flag in
	/// SetGameGUI, and then the menu camera zooms in.
	/// </summary>
	public void ZoomToStore() {
		SetGameGUI(GameOverGUI, false);
		SetGameGUI(MainMenuGUI, false);
		SetGameGUI(StoreGUI, true);
		
		MainMenuCamera.ZoomIn();
	}
	
	/// <summary>
	/// Saves only during a run outside the tutorial once distanceTraveled is over 50, and returns
	/// whether it saved so OnApplicationQuit can act on the result.
	/// </summary>
	bool SaveCurrentGameState() {
		if( CurrentGameMode == GameMode.Running && !TutorialManager.SharedInstance.TutorialMode ) {
			Debug.Log("We are running!");
			
			if( TheCharacter.distanceTraveled > 50f ) {
				Debug.Log("We went 50 meters...save, save!");
				SaveGameState.SaveGame();
				return true;
			}
		}
		
		return false;
	}
	
	public void OnApplicationQuit() {
		Debug.Log("Application Quit!");
		bool saved = SaveCurrentGameState();
		
		// When no save was made on quit, the saved game is cleared, so one exists after quitting
		// only for a run past 50.
		if( !saved ) {
			SaveGameState.ClearSaveGame();
		}
	}
	
}
