/*
 * Drives the runner's player character in Unity: FixedUpdate runs a three-state machine (Hold,
 * Run, Dead) and, while running, calls the movement, lane, turn, gravity, slide, rampage and
 * mana-madness steps in a fixed order each physics tick. Forward motion follows path tiles from
 * PathMaster, with the root transform advancing along the path and CharacterStage carrying the
 * sideways lane offset. Score, multiplier and per-run counters build up during the run and are
 * handed to ProgressManager in ProcessEndGame. Die switches to Dead, and Resurrect moves the
 * character to a safe tile when an extra-life source exists. SaveCharacterData and
 * LoadSavedCharacter copy the fields to and from a CharacterStorage, and ApplySaveData rebuilds
 * tiles and visuals from the fields that LoadSavedCharacter restored, so it depends on that call
 * coming first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Start stores the instance in the static SharedInstance, which other methods here (Alive,
/// Resurrect, ThrowTurkey, HitLightning) read back instead of using this.
/// </summary>
public class Character : MonoBehaviour
{
	public enum CharacterMode
	{
		Hold,
		Run,
		Dead
	}
	/// <summary>
	/// The integer values 0, 1 and 2 are used in arithmetic: MoveLeft and MoveRight step by one,
	/// and NewLanePosition maps (int)lane - 1 to an offset of -1, 0 or +1 lane widths.
	/// </summary>
	public enum Lane
	{
		Left,
		Middle,
		Right
	}
	public enum TurnType
	{
		LeftTurn,
		RightTurn
	}
	public enum DeathType
	{
		None,
		Default,
		Wall,
		Mimic,
		JellyCube
	}
	
	public CharacterMode Mode;
	internal DeathType deathType;
	/// <summary>
	/// Its local position holds the lane offset from NewLanePosition, while this object's own
	/// transform advances along and turns with the path.
	/// </summary>
	public GameObject CharacterStage;	// root object that we actually move
	public GameObject CharacterVisualization;
	public GameObject CameraFocus;
	public GameObject CameraFollow;
	public GameObject GameCamera;
	public GameObject GUICamera;
	public RampageVis RampageTestPrefab;
	public ManaVis ManaMadTestPrefab;
	public List<GameObject> SwordPrefabs;
	public List<GameObject> ShieldPrefabs;
	internal Transform SwordBone;
	internal Transform ShieldBone;
	internal Transform Spine1Transform;
	internal Transform RClavicleTransform;
	internal Transform LClavicleTransform;
	internal Transform HeadTransform;
	internal Transform Spine0Transform;
	public GameObject SwordCoinBurst;
	/// <summary>
	/// Local offsets under SwordBone and ShieldBone, applied by ShowSword, ShowTurkey and
	/// ShowShield.
	/// </summary>
	public Vector3 SwordPositionOffset = Vector3.zero;
	public Vector3 SwordRotationOffset = Vector3.zero;
	public Vector3 ShieldPostionOffset = Vector3.zero;
	public Vector3 ShieldRotationOffset = Vector3.zero;
	internal Transform CenterPoint;
	public GameObject TurkeyLegPrefab;
	public GameObject TurkeyDebris;
	private GameObject turkey;
	/// <summary>
	/// A value of 0 means no chomp is in progress. FixedUpdate starts it at .01, counts it up by
	/// deltaTime, and sets it back to 0 once it reaches chompgap.
	/// </summary>
	internal float chompcool;
	internal List<string> Chompsounds = new List<string>();
	private GameObject MySword;
	private GameObject MyShield;
	public GameObject SwordSwingEffect;
	
	internal GameObject MySwing;
	public float SwordSwingEffectTimer = .5f;
	
	/// <summary>
	/// A value of 0 means idle. The Hit methods start it at .01, and FixedUpdate keeps MySwing
	/// visible until it reaches SwordSwingEffectTimer.
	/// </summary>
	internal float SwordSwinging;
	private RampageVis RampageViz;
	private ManaVis ManaViz;
	
	public CharacterCollision CharacterCollision;
	
	public static Character SharedInstance;
	
	// Controls
	public float RunSpeed = 20;
	public float Acceleration = 1;
	public float CurrentRunSpeed;
	public float ShiftSpeedFactor = 1.5f;
	/// <summary>
	/// With 10/3 (about 3.333), the lanes sit at local x = -3.333, 0 and +3.333.
	/// </summary>
	public float LaneWidth = 10.0f / 3.0f;
	public float SlideTime = 1;
	/// <summary>
	/// Counts down from SlideTime in CheckSlideTimer, and the slide ends when it reaches 0.
	/// </summary>
	private float slideTimer = 0;
	private bool Sliding;
	public PathTile nextTile;
	public PathTile currentTile;
	internal Lane CurrentLane, NewLane;
	internal bool isChangingLanes;
	internal bool allowTurns;
	internal bool allowLTurn;
	internal bool allowRTurn;
	
	// Falling and jumping
	internal bool Falling;
	public float FallThresh = .25f;
	/// <summary>
	/// Positive values move the character down, because Fall translates by -VerticalSpeed * dt. A
	/// JumpSpeed of -17 is therefore an upward launch that gravity turns around.
	/// </summary>
	public float VerticalSpeed;
	public float MaxFallSpeed = 120;
	public float GravityAccel = 36;
	public float JumpSpeed = -17;
	public float JumpForwardSpeed = 20;
	/// <summary>
	/// A one-shot override for the next jump. GetJumpSpeed returns it once and then puts JumpSpeed
	/// back.
	/// </summary>
	private float tempJumpSp = -17;
	internal bool Jumping;
	public LayerMask FloorCollideLayers;
	public float HeightAboveGround;
	private float TimeSinceLeavingGround;
	
	// Agile Mode
	public bool AgileMode = true;
	public float AgileLaneShiftFactor = 1.5f;
	public float AgileDropQuickGravityFactor = 3;
	public float AgileExtendJumpGravityFactor = 0.75f;

	// Sparks
	public ParticleSystem Sparks;
	public ParticleSystem Feathers;
	/// <summary>
	/// Scales gravity in Fall. DoubleJump lowers it, DownQuick raises it, and EndFall puts it back
	/// to 1 on landing.
	/// </summary>
	private float GravityFactor = 1;
	
	// Camera
	public Vector3 CameraFocusOffset;
	public Vector3 CameraFollowOffset;
	public Vector3 SlideCameraOffset;
	
	// statistics
	internal Vector3 PrevPosition;
	internal Vector3 PrevStagePosition;
	internal Vector3 StartPosition;
	public int LastRunScore;
	public int LastRunLoot;
	public int LastRunDistance;
	public int LastRunBoost;
	internal int lootCollected;
	internal float distanceTraveled;
	
	// Score and Multiplier
	internal int Score;
	/// <summary>
	/// Holds the fractional score. Score is its truncated copy, so small distance steps still add
	/// up over time.
	/// </summary>
	internal float ScoreFloat = 0;
	internal int ScoreMultiplier;
	/// <summary>
	/// The base interval for multiplier decay. ScaledMultiplierDecayTime shortens it as the
	/// multiplier grows.
	/// </summary>
	public float MultiplierDecayTime = 20;
	public float RampageWarningTime = 2;
	private int PrevLoot;
	private int PrevScore;
	private float PrevDistance;
	private int PrevCritters;
	private int PrevObstacles;
	internal int MaximumScoreMultiplier;
	internal float MultiplierDecay;
	internal int CrittersKilled;
	internal int ObstaclesSmashed;
	public MultiplierVisibility UIMult;
	
	// Rampage
	public bool Rampaging = false;
	public float RampageSpeedFactor = 1;
	public float RampageTimer;
	/// <summary>
	/// Remembered from StartRampage so that StopRampage divides the score multiplier by the same
	/// factor.
	/// </summary>
	private int RampageMultiplier = 1;
	public int ShieldBlocks;
	public int SwordBlocks;
	/// <summary>
	/// Set to one fifth of the rampage duration in StartRampage, and used as the cycle length of
	/// the chomp cooldown.
	/// </summary>
	private float chompgap = 0.75f;
	
	// Death
	public GameObject CharacterTrigger;
	internal GameObject MyTrigger;
	public GameObject RagdollTrigger;
	internal GameObject MyRagTrig;
	/// <summary>
	/// A value of 0 means no revival is in progress. Resurrect sets .01, FixedUpdate counts it up
	/// to 3 seconds, and MoveForward is skipped until it is 0 again.
	/// </summary>
	internal float RezTimer;
	public GameObject RezEffect;
	public GameObject RezCameraEffect;
	/// <summary>
	/// Time spent dead while an extra-life source is present. Resurrect is attempted once it
	/// reaches 2.5 seconds.
	/// </summary>
	internal float deadtimer;
	public GameObject LavaDeathEffect;
	public RagdollAfterEffects RagDollBase;
	
	// Dropped Items
	internal GameObject droppedsword;
	internal GameObject droppedshield;
	
	// Mana Mad
	public int ManaReq = 4;
	public float ManaWarningTime = 3;
	public float ManaSpeedFactor = 1;
	public bool DebugAllowMMLaneChange;
	public bool DebugForceManaMad;
	public bool ManaMad = false;
	public int ManaCount;
	public float ManaTimer;
	/// <summary>
	/// Set when the mana timer runs out. Madness actually stops in ArriveAtPathTile, and only when
	/// the next tile is Straight.
	/// </summary>
	private bool endManaMad = false;
	private int ManaMadCount;
	public bool DiedDuringMana = false;
	
	// AutoAvoid
	internal bool autoAvoid;
	/// <summary>
	/// Under autoAvoid, this holds the automated action picked by SetTriggerIntent. intentTimer
	/// clears it after IntentTimerMax seconds.
	/// </summary>
	internal InputManager.InputIntention TriggerIntent;
	internal float intentTimer;
	public float IntentTimerMax = 0.5f;
	
	// Sounds
	private Camera maincam;
	public AudioSource ManaLoopSound;
	public AudioSource RampageLoopSound;
	public AudioSource DungeonRunSound;
	public AudioManager audioManager;
	internal AudioSource RunSound;
	internal bool Fallen = false;
	
	public List<AudioClip> FallShoutSounds = new List<AudioClip>();
	
	
	internal bool InsaneSpeedActivated = false;
	internal float InsaneSpeedMaxTime;
	public FireballPotion FireballPotion;
	internal FireballPotion fireball;
	internal float PotionAnimTimer;
	public GameObject PotionBottle;
	internal GameObject MyBottle;
	internal bool ManaMadUponRez;
	
	public bool FirstRunOfDay;
	public bool JustFinishedARun;
	
	internal List<Collectible.CollectibleType> CollectablesThisRun = new List<Collectible.CollectibleType>();
	internal List<string> AchievementsThisRun = new List<string>();
	
	public float CameraFOVWhileRunning;
	private float CameraStartFOV;
	
	/// <summary>
	/// Both start at -1 so that the first RandomVOValue draws exclude nothing from the range.
	/// </summary>
	private int LastVOValue = -1;
	private int PrevVOValue = -1;
	
	public bool LightningCharged;
	private Thunderclap mythunder;

	public GameObject ShadowBlob;
	
	internal bool HighScoreBeaten;
	internal bool BestDistanceBeaten;
	internal int myhighscore;
	internal int mybestdistance;
	
	
	/// <summary>
	/// The bone transforms must be read first, because SetupAnimations masks animations with them,
	/// CreateTriggers parents to Spine0Transform and CreateSwordSwing parents to SwordBone. The
	/// ragdoll lookup must follow CreateTriggers, since it searches the newly created MyRagTrig.
	/// </summary>
	private void BuildCharacter()
	{
		// Extract bone references
		SwordBone = CharacterVisualization.GetComponent<Biped>().rightHand.transform;
		ShieldBone = CharacterVisualization.GetComponent<Biped>().leftHand.transform;
		Spine1Transform = CenterPoint = CharacterVisualization.GetComponent<Biped>().spine[1].transform;
		RClavicleTransform = CharacterVisualization.GetComponent<Biped>().rightCollar.transform;
		LClavicleTransform = CharacterVisualization.GetComponent<Biped>().leftCollar.transform;
		HeadTransform = CharacterVisualization.GetComponent<Biped>().head.transform;
		Spine0Transform = CharacterVisualization.GetComponent<Biped>().spine[0].transform;
		
		// Setup animations
		SetupAnimations();
		CreateTriggers();
		CreateSwordSwing();
		
		// Add ragdoll components
		RagDollBase = MyRagTrig.GetComponentInChildren<RagdollAfterEffects>();
		// CharacterCollision's ragdoll focus point is the RagdollAfterEffects found under the new
		// ragdoll trigger.
		GetComponent<CharacterCollision>().RagdollFocusPoint = RagDollBase.transform;
			
	}
	
	/// <summary>
	/// Each trigger is destroyed before it is recreated, so repeated calls do not leave duplicate
	/// triggers on the rig.
	/// </summary>
	private void CreateTriggers()
	{
		// Create character trigger
		if(MyTrigger != null) Destroy(MyTrigger);
		MyTrigger = (GameObject) Instantiate(CharacterTrigger);
		MyTrigger.transform.parent = CharacterVisualization.transform;
		// The body trigger is placed 0.9 units above the visual root, along this object's up axis.
		MyTrigger.transform.position = CharacterVisualization.transform.position+.9f*transform.up;
		
		// Create ragdoll collider
		if(MyRagTrig != null) Destroy(MyRagTrig);
		MyRagTrig = (GameObject) Instantiate(RagdollTrigger);
		MyRagTrig.transform.parent = Spine0Transform;
		MyRagTrig.transform.localPosition = Vector3.zero;
		MyRagTrig.transform.localEulerAngles = Vector3.zero;
	}
	
	/// <summary>
	/// Replaces any existing swing effect with a fresh one on the sword hand. It starts inactive,
	/// and FixedUpdate turns it on while SwordSwinging runs.
	/// </summary>
	private void CreateSwordSwing()
	{
		if(MySwing != null)
		{
			Destroy(MySwing);
			MySwing = null;
		}
		if(MySwing == null)
		{
			MySwing = (GameObject) Instantiate(SwordSwingEffect);
			MySwing.transform.parent = SwordBone;
			MySwing.transform.localPosition = new Vector3(.906f, .201f, .691f);
			MySwing.transform.localEulerAngles = new Vector3(12.48f, 273.006f, 353.86f);
			MySwing.active = false;
		}	
	}
	
	// Use this for initialization
	void Start ()
	{
		// The order matters. The rig must exist before Reset uses RagDollBase, and the camera FOV,
		// SharedInstance, StartPosition and camera offsets must be set before Reset, Alive and
		// EndSlide read them.
		BuildCharacter();
		RunSoundSwitch();
		maincam = GameCamera.GetComponent<Camera>();
		CameraStartFOV = maincam.fov;
		SharedInstance = this;
		StartPosition = transform.position;
		CameraFocusOffset = CameraFocus.transform.localPosition;
		CameraFollowOffset = CameraFollow.transform.localPosition;
		
		CharacterCollision = gameObject.GetComponent<CharacterCollision>();
		SkinManager.SharedInstance.EquipSavedSkin();
		
		// Reset puts the character in Hold at StartPosition. Running only begins when StartClicked
		// switches the mode to Run.
		Reset();
		InsaneSpeedMaxTime = PotionManager.SharedInstance.InsaneSpeedMaxTime;
		MeatSoundSetup();
		AchievementsThisRun.Clear();
		CollectablesThisRun.Clear();
	}
	
	/// <summary>
	/// Layer numbers give the priority when animations blend. Attack on layer 2 overrides chomp,
	/// flail and shield bash on layer 1, which override run on layer 0. Mixing transforms limit
	/// each upper-body animation to the bone and its children, so the legs keep running.
	/// </summary>
	private void SetupAnimations()
	{
		// Animation layers
		CharacterVisualization.animation["run"].layer = 0;
		CharacterVisualization.animation["attack"].layer = 2;
		CharacterVisualization.animation["chomp"].layer = 1;
		CharacterVisualization.animation["arm_flail"].layer = 1;
		
		// Animation masks for attack
		CharacterVisualization.animation["attack"].AddMixingTransform(Spine1Transform);
		CharacterVisualization.animation["attack"].speed = .1f;
		
		// Animation masks for chomp
		CharacterVisualization.animation["chomp"].AddMixingTransform(RClavicleTransform);
		CharacterVisualization.animation["chomp"].AddMixingTransform(HeadTransform);
		
		// Animation masks for arm_flail
		CharacterVisualization.animation["arm_flail"].AddMixingTransform(RClavicleTransform);
		
		// Animation masks of shield_bash
		CharacterVisualization.animation["shield_bash"].AddMixingTransform(LClavicleTransform);
		CharacterVisualization.animation["shield_bash"].speed = .1f;
		CharacterVisualization.animation["shield_bash"].layer = 1;
	}
	
	public void RunSoundSwitch()
	{
		// always use dungeon run sound with temple concept for now
		RunSound = DungeonRunSound;
		RunSound.loop = true;
	}
	
	/// <summary>
	/// FixedUpdate calls this every running tick. The isPlaying check stops the loop from
	/// restarting, and the speed check keeps it silent while standing.
	/// </summary>
	public void RunSoundStart()
	{
		if(RunSound.isPlaying==false && CurrentRunSpeed>0) RunSound.Play();
	}
	
	public void RunSoundStop()
	{
		RunSound.Stop();
	}
	
	public void ResetCameraFOV()
	{
		maincam.fov = CameraStartFOV;
	}
	
	/// <summary>
	/// Returns the character to a fresh pre-run state: Hold mode, the middle lane, zero speed, no
	/// equipment, and cleared scores, turn flags and camera slide offsets.
	/// </summary>
	public void Reset()
	{
		Debug.Log("Resetting character");
		enabled = true;
		ResetCameraFOV();
		ManaCount = 0;
		Mode = CharacterMode.Hold;
		ClearPotions();
		SkinManager.SharedInstance.EquipAccessories();
		transform.position = StartPosition;
		transform.eulerAngles = Vector3.zero;
		NewLane = CurrentLane = Lane.Middle;
		CharacterStage.transform.localPosition = Vector3.zero;
		nextTile = null;

		ResetScores();
		
		isChangingLanes = false;
		Jumping = Falling = false;
		ResetTurnFlags();
		// Alive re-enables renderers and broadcasts OnAlive, undoing what a death hid.
		Alive();
		EndSlide();
		ShieldBlocks = 0;
		SwordBlocks = 0;
		ManaCount = 0;
		ManaMadCount = 0;
		HideShield();
		HideSword();
		
		Jumping = false;
		Falling = false;
		VerticalSpeed = 0;
		TimeSinceLeavingGround = 0;
		CurrentRunSpeed = 0;
		RunSoundStop();
		Fallen = false;
		// The ragdoll collider is turned off again after Die or a deep fall enabled it.
		RagDollBase.DisableCollider();
		CharacterVisualization.animation.Stop();
		CharacterVisualization.transform.localEulerAngles = Vector3.zero;
		
		TutorialManager.SharedInstance.Reset();
		AchievementsThisRun.Clear();
		CollectablesThisRun.Clear();
	}
	
	/// <summary>
	/// Clears scores and equipment when the tutorial finishes, but leaves position, mode and speed
	/// as they are, so the run goes on.
	/// </summary>
	public void ResetForTutorialEnd()
	{
		ResetScores();
		ShieldBlocks = 0;
		SwordBlocks = 0;
		ManaCount = 0;
		ManaMadCount = 0;
		HideShield();
		HideSword();
		
		TutorialManager.SharedInstance.TutorialMode = false;
		TutorialManager.SharedInstance.TutorialJumpAhead = false;
	}
	
	/// <summary>
	/// Counts raw loot and also adds score worth amount * 2 * multiplier. For example, 5 loot at
	/// multiplier 3 adds 30 points.
	/// </summary>
	public void AddLoot(int amount)
	{
		lootCollected += amount;
		AddLootScore(amount);
	}
	
	private void ResetScores()
	{
		lootCollected = 0;
		distanceTraveled = 0;
		Score = 0;
		ScoreFloat = 0;
		ScoreMultiplier = 1;
		MaximumScoreMultiplier = ScoreMultiplier;
		CrittersKilled = 0;
		ObstaclesSmashed = 0;
		
		PrevLoot = 0;
		PrevScore = 0;
		PrevDistance = 0;
		PrevCritters = 0;
		PrevObstacles = 0;
	}
	
	/// <summary>
	/// Runs the end-of-run bookkeeping: banks bonus loot, updates records and achievements, flags
	/// the first run of the day, and saves progress.
	/// </summary>
	public void ProcessEndGame()
	{
		TrinketManager.SharedInstance.ClearUsedPotions();
		int loot;
		if(ProgressManager.SharedInstance.GetProgressStore().LootBoosterUnlocked)
		{
			// With the booster, half the collected loot is banked, truncated. For example, 101
			// collected gives (int)50.5 = 50. Without the booster, 0 is banked.
			loot = (int) (lootCollected*.5f);
		}
		else
		{
			loot = 0;
		}
		
		ProgressManager.SharedInstance.AddLoot(loot);
		ProgressManager pm = ProgressManager.SharedInstance;
		pm.UpdateRecords(Score, (int)distanceTraveled, lootCollected,CrittersKilled,ObstaclesSmashed);
		if(distanceTraveled>1000)
		{
			PromotionManager.Instance.ReportW3IAction();
		}
		pm.ReportAchievements();
		JustFinishedARun = true;
		// Compares whole dates. The flag is set only when today is later than the stored date, and
		// the stored date is then overwritten with today.
		if(System.DateTime.Today>ProgressManager.SharedInstance.GetProgressStore().LastRunDate)
		{
			FirstRunOfDay = true;
		}
		pm.GetProgressStore().LastRunDate = System.DateTime.Today;
		
		if(deathType == DeathType.Mimic)
		{
			pm.AddProgressToAchievement("A-20",lootCollected);
		}
		pm.ResetSingleRunAchievements();
		pm.Save();
	}
	
	/// <summary>
	/// Calls are ignored unless autoAvoid is on. The intent expires after IntentTimerMax seconds
	/// unless something consumes it first.
	/// </summary>
	public void SetTriggerIntent(InputManager.InputIntention intent)
	{
		if(autoAvoid)
		{
			TriggerIntent = intent;
			intentTimer = IntentTimerMax;
		}
	}
	
	public void SetTempJumpSpeed(float jv)
	{
		tempJumpSp = jv;
	}
	
	/// <summary>
	/// Counts the intent timer down and clears TriggerIntent when it crosses zero. A timer already
	/// at 0 is left alone.
	/// </summary>
	private void UpdateTriggerIntent()
	{
		if(intentTimer > 0)
		{
			intentTimer -= Time.deltaTime;
			if(intentTimer <= 0)
			{
				ResetTriggerIntent();
			}
		}
	}
	
	private void ResetTriggerIntent()
	{
		TriggerIntent = InputManager.InputIntention.None;
	}
	
	/// <summary>
	/// Called once per running tick. It accelerates, moves the root forward, adds distance score,
	/// then tracks tiles: it detects arrival within 10 units (horizontal), sets turn permissions
	/// from the tile type, and hands turn tiles to HandleTurns.
	/// </summary>
	private void MoveForward()
	{
		#region Find pathtile
		// On the first run tick there is no target yet, so it starts from the tile after
		// PathMaster's root tile.
		if(!nextTile)
		{
			nextTile = PathMaster.SharedInstance.GetForwardPathTile(PathMaster.SharedInstance.RootPathTile);
		}
		#endregion
		
		#region Acceleration
		// Speed rises linearly. With Acceleration 1 and RunSpeed 20, reaching full speed from 0
		// takes 20 seconds. The run animation is cross-faded in only on the tick that starts from
		// 0.
		if(CurrentRunSpeed < RunSpeed)
		{
			if(CurrentRunSpeed == 0)
			{
				CharacterVisualization.animation.CrossFade("run",.5f);
			}
			CurrentRunSpeed += Acceleration * Time.deltaTime;
			if(CurrentRunSpeed >= RunSpeed)
			{
				CurrentRunSpeed = RunSpeed;
			}
		}
		#endregion
		
		#region Move
		float distance;
		if(Jumping)			// jumping has its own forward speed value
		{
			distance = JumpForwardSpeed * Time.deltaTime;
		}
		else
		{
			distance = CurrentRunSpeed * Time.deltaTime;
		}
		// Mana madness takes precedence over rampage, so when both are active only ManaSpeedFactor
		// applies.
		if(ManaMad)
		{
			distance*=ManaSpeedFactor;
		}
		else if(IsRampaging())
		{
			distance*=RampageSpeedFactor;
		}
		
		// Positions from before the move are stored so other code can compare this tick's
		// movement.
		PrevPosition        = transform.position;
		PrevStagePosition = CharStagePosition();
		transform.position += distance * transform.forward;
		distanceTraveled += distance;
		AddDistanceScore(distance);
		#endregion
		
		#region Store previous tile
		Vector2 Pos = new Vector2(transform.position.x, transform.position.z);
		// Turn tiles keep nextTile equal to currentTile until a turn picks a branch. Once the
		// character is more than 10 units past the tile without turning, it falls back to the
		// forward tile.
		if(currentTile == nextTile)
		{
			Vector3 tilepos = currentTile.transform.position;
			Vector2 TilePos = new Vector2(tilepos.x, tilepos.z);
			
			if(Vector2.Distance(Pos, TilePos) > 10)
			{
				nextTile = PathMaster.SharedInstance.GetForwardPathTile (nextTile);
			}
		}
		#endregion
		
		#region Set next tile
		// When no tile lies ahead, for example after running straight past a turn, the character
		// dies with no hit object, so deathType stays Default.
		if(nextTile == null)
		{
			Die(null);
			return;
		}
		Vector3 nextTilepos = nextTile.transform.position;
		Vector2 NextTilePos = new Vector2(nextTilepos.x,nextTilepos.z);
		float TileDistance = Vector2.Distance(Pos, NextTilePos);
		
		// Tutorial prompts
		if(TutorialManager.SharedInstance.TutorialMode==true && TileDistance<20)
		{
			TutorialManager.SharedInstance.UpdateForTutorialID(nextTile);
		}
			
		
		// Arrival means being within 10 units horizontally of a tile that is not yet current.
		// ArriveAtPathTile is skipped for the very first tile, because there is no previous tile
		// yet.
		if(TileDistance < 10 && currentTile != nextTile)
		{
			if(currentTile)
			{
				ArriveAtPathTile();
			}
			currentTile = nextTile;
			
			PathMaster.SharedInstance.SetTilesActiveUntilTurn(this.currentTile, null);
			
			
			// Turn tiles open the matching turn direction and keep nextTile on themselves. Every
			// other tile clears both flags and moves the target forward at once, so the next
			// arrival test aims at the following tile.
			switch(currentTile.TileClass)
			{
			case PathTile.TileClassification.RTurn:
			case PathTile.TileClassification.RightT:
				allowRTurn = true;
				break;
			case PathTile.TileClassification.LTurn:
			case PathTile.TileClassification.LeftT:
				allowLTurn = true;
				break;
			case PathTile.TileClassification.TJunction:
				allowLTurn = true;
				allowRTurn = true;
				break;
			default:
				allowLTurn = false;
				allowRTurn = false;
				nextTile = PathMaster.SharedInstance.GetForwardPathTile (nextTile);
				break;
			}
			allowTurns = (allowLTurn || allowRTurn);
		}
		#endregion
		
		// Check for turns
		if(this.currentTile == null)
		{
			return;
		}
		// HandleTurns runs on every tick spent on a turn tile, so a turn swipe can arrive at any
		// time until the tile's turn is performed.
		PathTile.GeneralTileClassification gtc = PathTile.GeneralClassificationForClassification(currentTile.TileClass);
		if(gtc == PathTile.GeneralTileClassification.Turn || gtc == PathTile.GeneralTileClassification.SpecialTurn)
		{
			HandleTurns();
		}
	}
	
	/// <summary>
	/// Picks which action drives the character. Without autoAvoid it is plain player input. Under
	/// autoAvoid the automated TriggerIntent is used, with exceptions while a turn is possible.
	/// </summary>
	private InputManager.InputIntention GetIntent()
	{
		if(autoAvoid)
		{
			// On a turn tile with no automated turn pending, a player's turn swipe wins. A pending
			// shift is allowed only toward a side that has no turn opening. Anything else waits,
			// returning None.
			if(allowTurns == true && TriggerIntent != InputManager.InputIntention.TurnLeft && TriggerIntent != InputManager.InputIntention.TurnRight&&TriggerIntent!=InputManager.InputIntention.TurnRandom)
			{
				if(InputManager.SharedInstance.Intent == InputManager.InputIntention.TurnLeft||InputManager.SharedInstance.Intent == InputManager.InputIntention.TurnRight)
				{
					return InputManager.SharedInstance.Intent;
				}
				else if(((allowRTurn == false&&TriggerIntent==InputManager.InputIntention.ShiftRight)||(allowLTurn == false&&TriggerIntent==InputManager.InputIntention.ShiftLeft)))
				{
					Debug.Log("Shifting!");
					return TriggerIntent;
				}
				return InputManager.InputIntention.None;
			}
			if(DebugAllowMMLaneChange)
			{
				if(InputManager.SharedInstance.Intent == InputManager.InputIntention.ShiftLeft || InputManager.SharedInstance.Intent == InputManager.InputIntention.ShiftRight)
				{
					return InputManager.SharedInstance.Intent;
				}
			}
			// The random choice is written back into TriggerIntent, so later calls in the same
			// window keep the same direction (a 50/50 pick).
			if(TriggerIntent == InputManager.InputIntention.TurnRandom)
			{
				if(UnityEngine.Random.Range(0,2)==0)
				{
					TriggerIntent = InputManager.InputIntention.TurnLeft;
				}
				else
				{
					TriggerIntent = InputManager.InputIntention.TurnRight;
				}
			}
			return TriggerIntent;
		}
		else
		{
			return InputManager.SharedInstance.Intent;
		}
	}
	
	/// <summary>
	/// Performs at most one turn per tile, guarded by TurnPerformed. Non-turn intents return false
	/// and are left for ProcessIntent. A turn intent is consumed even when the current lane does
	/// not allow that turn.
	/// </summary>
	private bool HandleTurns()
	{
		if(!currentTile.TurnPerformed)
		{
			InputManager.InputIntention intent = GetIntent();
			
			switch(intent)
			{
			case InputManager.InputIntention.None:
			case InputManager.InputIntention.Slide:
			case InputManager.InputIntention.Jump:
			case InputManager.InputIntention.ShiftLeft:
			case InputManager.InputIntention.ShiftRight:
				return false;
			default:
				ResetTriggerIntent();
				// have to change lane before turning, do not look ahead for turns
				// this causes super glitchy side switch on the tiles
				if(currentTile.AllowsIntendedTurnAtPosition(CurrentLane, intent))
				{
					// what path to take
					if(intent == InputManager.InputIntention.TurnLeft)
					{
						// The chosen branch becomes the target tile. The rotation is then rebuilt
						// from zero using that tile's visualization rotation, so errors do not
						// build up over turns.
						nextTile = PathMaster.SharedInstance.GetLeftPathTile(currentTile);
					}
					else
					if(intent == InputManager.InputIntention.TurnRight)
					{
						nextTile = PathMaster.SharedInstance.GetRightPathTile(currentTile);
					}
					PathMaster.SharedInstance.SetTilesActiveUntilTurn(this.nextTile, null);
					transform.eulerAngles = Vector3.zero;
					transform.Rotate(nextTile.VisualizationRotation ());
					TeleportForTurn();
					ResetTurnFlags();
					// Marking the tile stops HandleTurns from turning again on later ticks while
					// the character is still inside it.
					currentTile.TurnPerformed = true;
					
					// if tutorial is active, turn off the swipe hint, because they turned
					if(TutorialManager.SharedInstance.TutorialMode==true)
					{
						TutorialManager.SharedInstance.HideSwipeHint();
					}
					
					return true;
				}
				break;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Snaps the character onto the tile's teleport point and lane after a turn, cancelling any
	/// lane change in progress.
	/// </summary>
	private void TeleportForTurn()
	{
		// Current height is kept, so a jump or fall continues through the turn.
		float y = transform.position.y;
		Vector3 pos = currentTile.TeleportPosition;
		transform.position = new Vector3(pos.x, y, pos.z);
		NewLane = currentTile.LaneTeleport;
		CharacterStage.transform.localPosition = NewLanePosition();
		CurrentLane = NewLane;
		isChangingLanes = false;
	}
	
	/// <summary>
	/// Each prompt fires at most once per run (StartClicked clears the flags). It also needs the
	/// stored record to exceed 1500 score or 200 distance, so very small records do not trigger a
	/// popup.
	/// </summary>
	private void CheckHighScoreAndDistance()
	{
		if(!TutorialManager.SharedInstance.TutorialMode)
		{
			if(HighScoreBeaten==false)
			{
				if(Score > myhighscore && myhighscore>1500)
				{
					if(!MidRunAchievement.SharedInstance.gameObject.active)
					{ MidRunAchievement.SharedInstance.gameObject.SetActiveRecursively(true); }
					MidRunAchievement.SharedInstance.DisplayHighScore = true;
					HighScoreBeaten = true;
				}
			}
			
			if(BestDistanceBeaten==false)
			{
				if(distanceTraveled > mybestdistance && mybestdistance>200)
				{
					if(!MidRunAchievement.SharedInstance.gameObject.active) { MidRunAchievement.SharedInstance.gameObject.SetActiveRecursively(true); }
					MidRunAchievement.SharedInstance.DisplayBestDistance = true;
					BestDistanceBeaten = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs once per tile change. It checks achievement progress, grows the path by one tile ahead,
	/// and removes tiles behind the current one.
	/// </summary>
	private void ArriveAtPathTile()
	{
		ProgressManager pm = ProgressManager.SharedInstance;
		
		CheckLootScoreDistAchievements(pm);	
		
		PathMaster.SharedInstance.ExtendPath();
		PathMaster.SharedInstance.CleanupPath(currentTile);
		
		// Make Sure ManaMad Ends Safely
		if(endManaMad && nextTile.TileClass == PathTile.TileClassification.Straight)
		{
			endManaMad = false;
			StopManaMadness();
			ManaCount = 0;
		}
	}
	
	/// <summary>
	/// Reports only what changed since the previous call, then stores the new totals. For example,
	/// loot 37 after 30 reports 7. PrevDistance keeps the unrounded float.
	/// </summary>
	private void CheckLootScoreDistAchievements(ProgressManager pm)
	{
		int diff = lootCollected - PrevLoot;
		PrevLoot = lootCollected;
		int diffDist = Mathf.RoundToInt(distanceTraveled-PrevDistance);
		PrevDistance = distanceTraveled;
		int diffScore = Score - PrevScore;
		PrevScore = Score;
		
		pm.CheckLootAchievements(diff);
		pm.CheckRunDistanceAchievements(diffDist);
		pm.CheckScoreAchievements(diffScore);
		
		CheckHighScoreAndDistance();
	}

	/// <summary>
	/// Moves the stage toward NewLane at CurrentRunSpeed * ShiftSpeedFactor * agile factor per
	/// second. At 20 * 1.5 * 1.5 = 45 units/s, one 3.333-unit lane takes about 0.074 s. At zero run
	/// speed the stage does not move sideways.
	/// </summary>
	private void ShiftLanes()
	{
		float AgileAdjustment = 1;
		if(AgileMode==true && ManaMad==false)
		{
			AgileAdjustment = AgileLaneShiftFactor;
		}
		Vector2 CharStagePos = new Vector2(CharacterStage.transform.localPosition.x, CharacterStage.transform.localPosition.z);
		CharacterStage.transform.position += (((int) NewLane - (int) CurrentLane) * CurrentRunSpeed * ShiftSpeedFactor*AgileAdjustment * Time.deltaTime * transform.right);
		Vector2 NewStagePos = new Vector2(CharacterStage.transform.localPosition.x,CharacterStage.transform.localPosition.z);
		Vector2 NewLaneTarget = new Vector2(NewLanePosition().x, NewLanePosition().z);
		
		// The stage snaps exactly onto the target lane once MathUtils reports the step passing
		// within .1 of it. Under autoAvoid with an automated intent pending, it snaps on the first
		// tick.
		if(MathUtils.DoesPointGoNearLine(CharStagePos, NewStagePos, NewLaneTarget, .1f) ||(autoAvoid && TriggerIntent != InputManager.InputIntention.None))
		{
			CharacterStage.transform.localPosition = NewLanePosition();
			CurrentLane = NewLane;
			isChangingLanes = false;
		}
	}
	
	
	// Position in 3D space
	public Vector3 CharStagePosition()
	{
		return CharacterStage.transform.position;
	}
	
	public void DestroyPotionBottle()
	{
		if(MyBottle != null)
		{
			Destroy(MyBottle);
			MyBottle = null;
		}
	}
	
	/// <summary>
	/// Idle behaviour before a run. It times the potion bottle prop and starts a random idle
	/// animation whenever nothing is playing.
	/// </summary>
	private void HoldBehavior()
	{
		if(PotionAnimTimer > 0)
		{
			PotionAnimTimer += Time.deltaTime;
			// PotionAnimTimer counts up from .01. The bottle appears in the shield hand after .3 s
			// and is removed at 2.6 s into drink or 3.3 s into undrink.
			if(PotionAnimTimer > .3f && MyBottle == null)
			{
				MyBottle = (GameObject) Instantiate(PotionBottle);
				MyBottle.gameObject.GetComponentInChildren<MeshRenderer>().material = PotionManager.SharedInstance.mypotionmat;
				MyBottle.transform.parent = ShieldBone;
				MyBottle.transform.localPosition = new Vector3(-.13f, .108f, .02f);
				MyBottle.transform.localEulerAngles = new Vector3(-90,0,0);
			}
			if((PotionAnimTimer > 2.6f && CharacterVisualization.animation.IsPlaying("drink")) || (PotionAnimTimer > 3.3f && CharacterVisualization.animation.IsPlaying("undrink")))
			{
				DestroyPotionBottle();
				PotionAnimTimer = 0;
			}
		}
		// If neither potion animation is playing, the bottle is removed and the timer cleared, so
		// an interrupted drink cannot leave the prop behind.
		if(CharacterVisualization.animation.IsPlaying("drink")==false && CharacterVisualization.animation.IsPlaying("undrink")==false)
		{
			DestroyPotionBottle();
			PotionAnimTimer = 0;
		}
		if(!CharacterVisualization.animation.isPlaying)
		{
			// The integer Range excludes 6, so x is 1 to 5 and the clip names run idle_001 to
			// idle_005. Only 1, 2 and 5 have a voice line.
			int x = UnityEngine.Random.Range(1,6);
			CharacterVisualization.animation.Play("idle_" + x.ToString("000"));
			if(x==1 || x==2 || x==5)
			{
				if(!GUICamera.GetComponent<Camera>().enabled)	//avoid spamming convos)
				{
					AudioManager.Play("knight_idle_" + x);
				}
			}
		}
	}
	
	/// <summary>
	/// Fallen makes this play once per fall. Only Reset clears it. FallShoutSounds must be
	/// non-empty for the index to be valid.
	/// </summary>
	public void FallShout()
	{
		if(Fallen==false)
		{
			Fallen = true;
			float rando = UnityEngine.Random.Range(0,100);
			// Range(0,100) takes the int overload and never exceeds 99, so the shout always plays; a
			// lower bound makes it occasional.
			if(rando<=100)
			{
				AudioManager.Play(FallShoutSounds[UnityEngine.Random.Range(0,FallShoutSounds.Count)].name);
			}
		}
	}
	
	/// <summary>
	/// Returns a new fireball only when the potion is equipped and none exists. Otherwise it
	/// returns null.
	/// </summary>
	public FireballPotion SpawnFirePotion()
	{	
		if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Fireball))
		{
			if(fireball==null)
			{
				fireball = (FireballPotion)Instantiate(FireballPotion);
				fireball.transform.position = CharacterVisualization.transform.position+transform.up;
				fireball.transform.parent = CharacterVisualization.transform;
				return fireball;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same pattern as SpawnFirePotion, but the effect is not parented to the character.
	/// </summary>
	public Thunderclap SpawnThunderclap()
	{
		if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Thunderclap))
		{
			if(mythunder == null)
			{
				mythunder = (Thunderclap)Instantiate(PotionManager.SharedInstance.ThunderclapEffectPrefab);
				return mythunder;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Also clears LightningCharged, so HitShield and HitSword go back to using their normal
	/// blocks.
	/// </summary>
	public void DespawnThunderclap()
	{
		LightningCharged = false;
		if(mythunder != null)
		{
			Destroy(mythunder.gameObject);
			mythunder = null;
		}
	}
	
	/// <summary>
	/// Runs the state machine. The shadow update happens first in every mode, then Dead and Hold
	/// each do their own work and return before any run logic.
	/// </summary>
	void FixedUpdate()
	{
		ShadowBlob.transform.position = FindFloorPoint()+.04f*Vector3.up;
		ShadowBlob.transform.eulerAngles = new Vector3(0, 180, 0);
		
		#region Dead
		if(Mode == CharacterMode.Dead)
		{
			ShadowBlob.GetComponentInChildren<MeshRenderer>().enabled = false;
			// Revival is only attempted when one of three extra-life sources exists. Otherwise Die
			// has already ended the game.
			if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.NotDying) || DiedDuringMana || TrinketManager.SharedInstance.CheckMonkeyPawRez())
			{
				deadtimer += Time.deltaTime;
				
				// deadtimer is not reset when Resurrect fails, so after 2.5 seconds a safe spot is
				// searched for again on every tick until one is found.
				if(deadtimer >= 2.5 && Resurrect())
				{
					deadtimer = 0;
					
					// Only one source is used per revival, in this order of priority: a death
					// during mana madness, then the monkey paw, then the NotDying potion.
					if(DiedDuringMana)
					{
						ManaMadUponRez = true;
						DiedDuringMana = false;
					}
					else if(TrinketManager.SharedInstance.CheckMonkeyPawRez())
					{
						TrinketManager.SharedInstance.ConsumeMonkeyPawRez();
					}
					else
					{
						PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.NotDying);
					}
					
					
					ProgressManager.SharedInstance.AddProgressToAchievement("A-35",1);
					if(AudioManager.Instance.MusicAudioSource.isPlaying==false)
					{
						AudioManager.Instance.MusicAudioSource.Play();
					}
					
				}
			}
			if(CharacterVisualization.animation.IsPlaying("jelly_death"))
			{
				CharacterVisualization.transform.localEulerAngles += new Vector3(0, .2f, 0);
			}
			return;
		}
		#endregion
		
		#region Hold
		if(Mode == CharacterMode.Hold)
		{
			HoldBehavior();
			return;
		}
		#endregion
		
		#region Run
		// FOV rises by .1 per physics tick until it reaches the running value. ResetCameraFOV
		// restores the start value.
		if(maincam.fov < CameraFOVWhileRunning)
		{
			maincam.fov+=.1f;
		}
			
		if(SwordSwinging > 0)
		{
			MySwing.active = true;
			SwordSwinging += Time.deltaTime;
			if(SwordSwinging >= SwordSwingEffectTimer)
			{
				SwordSwinging = 0;
				MySwing.active = false;
			}
		}
		
		UpdateMultiplier();
		
		// After a revival the character stands still for 3 seconds, then resumes at full speed. If
		// madness was owed, it starts with a fixed 5-second timer that replaces the duration set
		// by StartManaMadness.
		if(RezTimer > 0)
		{
			RezTimer += Time.deltaTime;
			if(RezTimer >= 3.0f)
			{
				RezTimer = 0;
				CurrentRunSpeed = RunSpeed;
				CharacterVisualization.animation.Play("run");
				if(ManaMadUponRez)
				{
					StartManaMadness();
					ManaTimer = 5.0f;
					ManaMadUponRez = false;
				}
			}
		}
		
		if(RezTimer == 0)
		{
			MoveForward();
		}
		
		// InsaneSpeedActivated limits this to once per run. It starts mana madness with the
		// potion's own duration, and ClearPotions clears the flag.
		if(!ManaMad && PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.InsaneSpeed) && InsaneSpeedActivated == false)
		{
			InsaneSpeedActivated = true;
			StartManaMadness();
			ManaTimer = InsaneSpeedMaxTime;
		}
		
		// Below -11 the ragdoll collider is enabled, so a fall off the level ends in ragdoll
		// physics.
		if(CharacterVisualization.transform.position.y < -11)
		{
			RagDollBase.EnableCollider();
		}
		
		UpdateTriggerIntent();
		
		if(isChangingLanes)
		{
			ShiftLanes();
		}
		// In agile mode, jumps and slides are accepted in the air. Otherwise input is only read
		// while grounded and not changing lanes.
		if(AgileMode == true && !isChangingLanes)
		{
			ProcessIntent();
		}
		else if(!isChangingLanes && !Jumping && !Falling)
		{
			ProcessIntent();
		}
		if(IsRampaging())
		{
			CheckRampage();
		}
		if(ManaMad || DebugForceManaMad)
		{
			CheckManaMadness();
		}

		#region Gravity and Falling Down
		
		CheckFalling();
		
		#endregion
		
		#region Slide
		CheckSlideTimer();
		#endregion
		#region Animation
		if(!Sliding && !Jumping && !Falling)
		{
			if(CurrentRunSpeed >= RunSpeed)
			{
				CharacterVisualization.animation.Play("run");
			}
			// Run playback scales with speed. For example, 10 of 20 speed gives .5 * 1.65 = .825.
			float SpeedRatio = CurrentRunSpeed/RunSpeed;
			CharacterVisualization.animation["run"].speed = SpeedRatio*1.65f;
			RunSoundStart();
		}
		else
		{
			RunSoundStop();
		}
		// Past .5 s of the chomp cycle the arm flail fades back in. At chompgap the cycle ends and
		// a new bite may start.
		if(chompcool > 0)
		{
			chompcool += Time.deltaTime;
			if(chompcool >= .5f)
			{
				CharacterVisualization.animation.CrossFade("arm_flail",.4f);
			}
			if(chompcool>= chompgap)
			{
				chompcool = 0;
			}
		}
		if(Rampaging == true && !CharacterVisualization.animation.IsPlaying("chomp"))
		{
			CharacterVisualization.animation.Play("arm_flail");
			// While rampaging with no chomp in progress, each tick has a 40% chance to start a
			// bite. The turkey leg allows up to 4 bites.
			if(UnityEngine.Random.Range(0.0f,1.0f) <= .4f && chompcool == 0)
			{
				chompcool = .01f;
				if(turkey.GetComponent<TurkeySword>().Bites < 4)
				{
					turkey.GetComponent<TurkeySword>().Bite();
					CharacterVisualization.animation.Play("chomp");
					AudioManager.Play(Chompsounds[UnityEngine.Random.Range(0,Chompsounds.Count-1)]);
				}
			}
		}
		else if(Rampaging==false)
		{
			CharacterVisualization.animation.Stop("arm_flail");
		}
		
		#endregion
		
		#region Debug Keys
		// Debug keys work only when GameMaster enables them: T and Y grant store-sized shield and
		// sword blocks, M adds a mana crystal, and N starts a rampage.
		if(GameMaster.SharedInstance.DebugKeys == true)
		{
			if(Input.GetKeyDown(KeyCode.T))
			{
				Debug.Log ("Getting Cheaty Shields!");
				GetShield(StoreManager.GetShieldBlocks());
			}
			if(Input.GetKeyDown(KeyCode.Y))
			{
				Debug.Log ("Getting Cheaty Swords!");
				GetSword(StoreManager.GetSwordSwings());
			}
			if(Input.GetKeyDown (KeyCode.M))
			{
				CollectMana();
			}
			if(Input.GetKeyDown(KeyCode.N))
			{
				StartRampage();
			}
		}
		#endregion
		#endregion
	}
	
	/// <summary>
	/// Shrinks the decay interval by 3.5% for each multiplier step above 2, plus .1 s. With 20 s:
	/// multiplier 1 gives about 20.8 s, 2 gives 20.1 s, and 22 gives about 10.15 s.
	/// </summary>
	private float ScaledMultiplierDecayTime()
	{
		return (MultiplierDecayTime*Mathf.Pow(1.035f,-((float)ScoreMultiplier-2.0f))+.1f);
	}
	
	/// <summary>
	/// Every interval without a new multiplier pickup lowers the multiplier by 1, down to a minimum
	/// of 1. AddScoreMultiplier resets the timer.
	/// </summary>
	private void UpdateMultiplier()
	{
		MultiplierDecay += Time.deltaTime;
		if(MultiplierDecay >= ScaledMultiplierDecayTime())
		{
			ScoreMultiplier = Mathf.Max (1, ScoreMultiplier-1);
			MultiplierDecay = 0;
		}
	}
	
	
	#region ProcessIntent
	/// <summary>
	/// Does nothing during the revival pause. An automated intent is cleared only when the action
	/// succeeded (Jump, MoveLeft or MoveRight returned true).
	/// </summary>
	private void ProcessIntent()
	{
		if(RezTimer > 0)
		{
			return;
		}
		bool reset = false;
		InputManager.InputIntention intent = GetIntent();
		
		
		switch(intent)
		{
		case InputManager.InputIntention.Jump:
			reset = Jump();
			break;
		case InputManager.InputIntention.Slide:
			// In agile mode, a slide input in the air becomes a fast drop instead.
			if((Jumping || Falling) && AgileMode == true)
			{
				DownQuick();
			}
			else
			{
				Slide();
			}
			break;
		case InputManager.InputIntention.ShiftLeft:
			reset = MoveLeft();
			break;
		case InputManager.InputIntention.ShiftRight:
			reset = MoveRight();
			break;
		}
		if(reset)
		{
			ResetTriggerIntent();
		}
	}
	#endregion
	
	/// <summary>
	/// Gravity is applied on every tick, even on the ground. Fall sets Falling, and EndFall clears
	/// it again in the same tick when the step ends within FallThresh of the floor while moving
	/// down.
	/// </summary>
	private void CheckFalling()
	{
		Vector3 floorPoint = FindFloorPoint();
		float heightAboveGround = CharacterStage.transform.position.y - floorPoint.y;
		HeightAboveGround = heightAboveGround;
		
	    // heightAboveGround becomes the height after this tick's fall step. On the ground with dt
	    // .02 and speed 0: ga = .72, the step is -.0144, and the character lands again at once.
	    heightAboveGround += Fall(Time.deltaTime);
		if(heightAboveGround > FallThresh)
		{
			TimeSinceLeavingGround += Time.deltaTime;
			if(!Jumping && this.HeightAboveGround>3)
			{
				CharacterVisualization.animation.Play("jump");
			}
		}
		else
		{
			TimeSinceLeavingGround = 0;
		}
		if(heightAboveGround <= FallThresh && VerticalSpeed > 0)
		{
			EndFall();
		}
		// This uses the height measured before the fall step. If the stage sank below the floor,
		// the root is raised by the deficit.
		if(HeightAboveGround<0)
		{
			transform.Translate(new Vector3(0,-HeightAboveGround,0));
		}
	}
	
	/// <summary>
	/// Integrates gravity for one step and moves the root. It returns the vertical displacement,
	/// which is negative while descending.
	/// </summary>
	private float Fall(float dt)
	{
		Falling = true;
		float ga = GravityAccel * GravityFactor * dt;
		
		#region Trinket Rule
		// The moon multiplier only affects the descent, when VerticalSpeed > 0.
		if(VerticalSpeed>0)
		{
			ga *= TrinketManager.SharedInstance.GetMoonMultiplier();
		}
		#endregion
		
		VerticalSpeed += ga;
		if(VerticalSpeed > MaxFallSpeed)
		{
			VerticalSpeed = MaxFallSpeed;
		}
		float change = -1*VerticalSpeed * dt;
		transform.Translate(new Vector3(0, change, 0));
		return change;
	}
	
	private void EndFall()
	{
		// for sound timing
		if(Jumping)
		{
			AudioManager.Play("jump_landing");
		}
		Jumping = false;
		Falling = false;
		VerticalSpeed = 0;
		TimeSinceLeavingGround = 0;
		GravityFactor = 1;
	}
	
	/// <summary>
	/// Any slide ends first, and the player's intent is consumed. It returns true when a ground
	/// jump or double jump was applied.
	/// </summary>
	public bool Jump()
	{
		if(Sliding)
		{
			EndSlide();
		}
		InputManager.SharedInstance.ResetIntent();
		if(!Jumping && !Falling)
		{
			VerticalSpeed = GetJumpSpeed();
			Jumping = true;
			// The integer Range gives 0 to 4, so the flip plays on about one jump in five.
			if(UnityEngine.Random.Range (0,5) == 0)
			{
				CharacterVisualization.animation.Play("jump_flip");
			}
			else 
			{
				CharacterVisualization.animation.Play("jump");
			}
			AudioManager.Play("jump_takeoff");
			// if tutorial is active, turn off the swipe hint, because they jumped
			if(TutorialManager.SharedInstance.TutorialMode==true)
			{
				TutorialManager.SharedInstance.HideSwipeHint();
			}
			return true;
		}
		else
		{
			Debug.Log ("Try DJ");
			// In the air, a second jump does not push upward. DoubleJump only lowers gravity to
			// stretch the current arc, and it is disabled during mana madness.
			if(AgileMode == true && !ManaMad)
			{
				DoubleJump();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Example: after SetTempJumpSpeed(-25) the next jump uses -25, and later jumps return to
	/// JumpSpeed. A temp value equal to JumpSpeed changes nothing.
	/// </summary>
	private float GetJumpSpeed()
	{
		float jumpspeed = JumpSpeed;
		if(tempJumpSp!=JumpSpeed)
		{
			jumpspeed = tempJumpSp;
			tempJumpSp = JumpSpeed;
		}
		return jumpspeed;
	}

	/// <summary>
	/// Sphere-casts down (radius .25, up to 50 units) for the floor under the stage. While dead it
	/// casts from 1 unit below the pelvis so the ragdoll is tracked.
	/// </summary>
	private Vector3 FindFloorPoint()
	{
		RaycastHit hit;
		Vector3 floorRayOrigin = CharacterStage.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
		if(IsDead())
		{
			floorRayOrigin = this.GetComponentInChildren<Biped>().pelvis.transform.position - new Vector3(0,1,0);
		}
		
		// Primary route, try positional tick down first to remove glitch at the end of the ramp
		if(Physics.SphereCast(floorRayOrigin, .25f, -Vector3.up, out hit, 50.0f, FloorCollideLayers))
		{
			return hit.point;
		}
		
		if(IsDead())
		{
			return CharacterStage.transform.position;
		}
		
		// SAFETY CHECK - try tick up
		for(int h=1;h<30;h++)
		{
			// When the first cast misses, origins are raised in .3 steps from 1.3 to 9.7 units. On
			// a hit the root is snapped to that floor height and the search repeats from the new
			// position.
			floorRayOrigin = CharacterStage.transform.position + new Vector3(0.0f, 1.0f+0.3f*(float)h, 0.0f);
			if(Physics.SphereCast(floorRayOrigin, .25f, -Vector3.up, out hit, 50.0f, FloorCollideLayers))
			{
				transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
				
				return FindFloorPoint();
			}
		}
		
		// When nothing is found, the stage position is returned. Height above ground is then 0,
		// which CheckFalling treats as landed.
		return CharacterStage.transform.position;
	}
	
	/// <summary>
	/// Always consumes the input. It returns false in the leftmost lane, because there is nothing
	/// to shift into.
	/// </summary>
	public bool MoveLeft()
	{
		InputManager.SharedInstance.ResetIntent();
		if(CurrentLane != Lane.Left)
		{
			NewLane = (Lane) ((int)CurrentLane-1);
			isChangingLanes = true;
			return true;
		}
		return false;
	}
	
	public bool MoveRight()
	{
		InputManager.SharedInstance.ResetIntent();
		if(CurrentLane != Lane.Right)
		{
			NewLane = (Lane) ((int)CurrentLane+1);
			isChangingLanes = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Gives the lane offset in the root's local space. Left, Middle and Right map to -LaneWidth, 0
	/// and +LaneWidth along x.
	/// </summary>
	private Vector3 NewLanePosition()
	{
		int moveby = ((int)NewLane-1);
		return moveby*LaneWidth*Vector3.right;
	}
	
	private void ResetTurnFlags()
	{
		allowTurns = false;
		allowRTurn = false;
		allowLTurn = false;
		
		// The null check lets this run even when the input manager singleton has not been set.
		if( InputManager.SharedInstance != null )
		{
		    InputManager.SharedInstance.ResetIntent();
		}
	}
	
	/// <summary>
	/// Searches every tagged tile for a resurrection spot further along the path than the current
	/// tile (higher TotalTiles), nearest to nextTile and within 2000 units. It returns whether one
	/// was found and the character moved there.
	/// </summary>
	public bool Resurrect()
	{
		PathMaster.SharedInstance.SetTilesActiveUntilTurn(currentTile, null);
		// Running past a turn leaves no next tile; the distances below are then measured from the current one.
		if(nextTile == null) nextTile = currentTile;
		
		// Get nearest rez spot forward
		GameObject RezTarget = null;
		float bestDistance = 2000;
		
		PathTile.SafeLaneForResurrection safeLane = PathTile.SafeLaneForResurrection.None;
		
		// First, see if we should resurrect in the regular, non-ManaMad spot.

		GameObject[] AllTiles = GameObject.FindGameObjectsWithTag("PathTile");
		// The first pass only accepts tiles that do not grant madness. The second pass runs only
		// if this one finds nothing.
		foreach(GameObject t in AllTiles)
		{
			PathTile.SafeLaneForResurrection lane = t.GetComponent<PathTile>().VisualizationPrefab.GetComponent<TileVisualization>().SafeLaneForResurrection;
			if(lane != PathTile.SafeLaneForResurrection.None)
			{
				float distance = Vector3.Distance(nextTile.transform.position,t.transform.position);
				if(distance < bestDistance && t.GetComponent<PathTile>().Spec.TotalTiles > currentTile.Spec.TotalTiles)
				{
					if(t.GetComponentInChildren<TileVisualization>().GiveMadnessUponResurrection == false)
					{
						bestDistance = distance;
						RezTarget = t;
						safeLane = lane;
					}
				}
			}
		}
		
		// If not, then resurrect in a spot that will start Mana Mad.

		if(RezTarget == null)
		{
			foreach(GameObject t in AllTiles)
			{
				PathTile.SafeLaneForResurrection lane = t.GetComponent<PathTile>().VisualizationPrefab.GetComponent<TileVisualization>().SafeLaneForResurrection;
				if(lane != PathTile.SafeLaneForResurrection.None)
				{
					float distance = Vector3.Distance(nextTile.transform.position,t.transform.position);
					if(distance < bestDistance && t.GetComponent<PathTile>().Spec.TotalTiles > currentTile.Spec.TotalTiles)
					{
						if(t.GetComponentInChildren<TileVisualization>().GiveMadnessUponResurrection == true)
						{
							bestDistance = distance;
							RezTarget = t;
							safeLane = lane;
							ManaMadUponRez = true;
						}
					}
				}
			}
		}
		
				
		// Move to best spawn
		if(RezTarget != null)
		{
			Alive();
			SkinManager.SharedInstance.EquipAccessories();
			enabled = true;
			TileVisualization TileTarget = RezTarget.GetComponentInChildren<TileVisualization>();
			// The integer value of SafePositionForResurrection picks the spot along the tile's
			// forward axis. For values 0, 1 and 2 the offset is -7.6, 0 and +7.6.
			transform.position = TileTarget.transform.position + (-7.6f+7.6f*(int)TileTarget.SafePositionForResurrection)*TileTarget.transform.forward;
			CurrentLane = Lane.Middle;
		
			switch(safeLane)
			{
				// incorrect perception of left/right here but consistent with visual x and actual
				// logical x numbers won't agree with player perception as environment
				// scene is mirrored
				case PathTile.SafeLaneForResurrection.Left:
					NewLane = Lane.Left;
					break;
				case PathTile.SafeLaneForResurrection.Right:
					NewLane = Lane.Right;
					break;
				default:
					NewLane = Lane.Middle;
					break;
			}
			 
			CharacterStage.transform.localPosition = NewLanePosition();
			CurrentLane = NewLane;
			InputManager.SharedInstance.ResetIntent();
			deathType = DeathType.None;
			transform.localEulerAngles = TileTarget.transform.eulerAngles;
			RagDollBase.DisableCollider();
			
			Renderer[] sharedrenderers = SharedInstance.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in sharedrenderers)
			{
				r.enabled = true;
			}
			CharacterVisualization.transform.localEulerAngles = Vector3.zero;
			isChangingLanes = false;
			Jumping = false;
			EndFall();
			Sliding = false;
			Mode = CharacterMode.Run;
			CurrentRunSpeed = 0;
			CharacterVisualization.animation.Play("idle_004");
			
			// The path is extended by one tile for each tile skipped, so the path ahead keeps its
			// length after the jump forward.
			int TileCount = RezTarget.GetComponent<PathTile>().Spec.TotalTiles-currentTile.Spec.TotalTiles;
			for(int i=TileCount;i>0;i--)
			{
				PathMaster.SharedInstance.ExtendPath();
			}
			currentTile = RezTarget.GetComponent<PathTile>();
			nextTile = PathMaster.SharedInstance.GetForwardPathTile(currentTile);
			
			PathMaster.SharedInstance.SetTilesActiveUntilTurn(this.currentTile, null);
			
			
			
			// Equipment models are rebuilt from the block counts, because death dropped them off
			// the rig.
			if(MySword != null)
			{
				Destroy(MySword);
				MySword = null;
			}
			if(MyShield != null)
			{
				Destroy(MyShield);
				MyShield = null;
			}
			if(SwordBlocks > 0)
			{
				ShowSword();
			}
			if(ShieldBlocks > 0)
			{
				ShowShield();
			}
			// Starts the 3-second standstill that FixedUpdate runs before running resumes.
			RezTimer = .01f;
			GameObject effect = (GameObject) Instantiate(RezEffect);
			effect.transform.position = CharacterVisualization.transform.position;
			effect.transform.parent = CharacterVisualization.transform;
			AudioManager.Play("mana_crystal");
			Destroy(effect,4.0f);
			GameObject cameraEffect = (GameObject) Instantiate(RezCameraEffect);
			cameraEffect.transform.position = GameCamera.transform.position+2*GameCamera.transform.forward;
			cameraEffect.transform.localEulerAngles = GameCamera.transform.localEulerAngles;
			cameraEffect.transform.parent = GameCamera.transform;
			cameraEffect.transform.Rotate(new Vector3(-90,0,0));
			Destroy(cameraEffect,5.0f);
			
			GameMaster.SharedInstance.CountPlate.Resume();
			InputManager.SharedInstance.InitialInputTimer = 0f;
			
			// Every object tagged CritterChild is deactivated on revival.
			GameObject[] critterchildren = GameObject.FindGameObjectsWithTag("CritterChild");
			foreach(GameObject c in critterchildren)
			{
				c.SetActiveRecursively(false);
			}
			AudioManager.Instance.StopVoice();
			AudioManager.Play("Resurrect_0" + UnityEngine.Random.Range(1,10).ToString());
		}
		else
		{
			Debug.Log("No safe resurrection spot found.");
		}
		return RezTarget!=null;
	}
	
	/// <summary>
	/// 60% of the time a skin-specific death line is chosen. Other skins, and the other 40%, use
	/// the generic wall lines. The integer Range excludes its upper bound.
	/// </summary>
	public void PlayImpactDeathSound()
	{
		AudioManager.Play("knight_impact");
		if(UnityEngine.Random.Range(0.0f,1.0f) <= .6f)
		{
			switch(SkinManager.SharedInstance.CurrentSkin)
			{
				default:
					AudioManager.Play("Wall_Death_0" + UnityEngine.Random.Range(1,26).ToString());
					break;
				case SkinManager.SkinTypes.DreadKnight:
					AudioManager.Play("Dread_Death" + UnityEngine.Random.Range(1,10).ToString());
					break;
				case SkinManager.SkinTypes.MarathonKnight:
					AudioManager.Play("Marathon_Death" + UnityEngine.Random.Range(1,8).ToString());
					break;
			}
		}
		else
		{
			AudioManager.Play("Wall_Death_0" + UnityEngine.Random.Range(1,26).ToString());
		}
	}
	
	/// <summary>
	/// Stops every loop, effect and power-up. Die calls it after setting Dead, which
	/// StopManaMadness relies on.
	/// </summary>
	public void StopEffects()
	{
		audioManager.StopVoice();
		CharacterVisualization.animation.Stop();
		Sparks.Stop();
		Feathers.Stop();
		StopManaMadness();
		StopRampage();
		RunSoundStop();
		SwordSwinging = 0;
		MySwing.active = false;
		if(TutorialManager.SharedInstance.TutorialMode)
		{
			TutorialManager.SharedInstance.StopLaneHighlight();
			TutorialManager.SharedInstance.HideSwipeHint();
		}
	}
	
	public void Die(GameObject hitObject)
	{
		// Wrap Up Previous Game, Report Score and Loot for Singles
		Debug.Log("DIE!");
		AudioManager.Instance.StopMusic();
		
		// Mode must be Dead before StopEffects runs, so StopManaMadness records DiedDuringMana.
		// The end-game check below reads that flag.
		Mode = CharacterMode.Dead;
		StopEffects();
		deathType = DeathType.Default;
		
		SkinManager.SharedInstance.DropAccessories();
		DropSword();
		DropShield();
		RagDollBase.EnableCollider();
		CheckLootScoreDistAchievements(ProgressManager.SharedInstance);
		
		// Determine Death Type
		if(hitObject)
		{
			AbstractCritter critter = hitObject.GetComponent<AbstractCritter>();
			TileVisualization tileVisualization = hitObject.transform.root.GetComponentInChildren<TileVisualization>();
			// Hitting a turn tile's visualization (not a critter) counts as a wall death, unless
			// the character was sliding.
			if(critter == null && tileVisualization != null && PathTile.GeneralClassificationForClassification(tileVisualization.VizClass) == PathTile.GeneralTileClassification.Turn)
			{
				if(!Sliding)
				{
					deathType = DeathType.Wall;
				}
			}
			else if(hitObject.GetComponent<Mimic>()!=null)
			{
				deathType = DeathType.Mimic;
				
				// Add clumsy vo
				if(hitObject.GetComponentInChildren<Animation>().IsPlaying("attack")==false||hitObject.GetComponentInChildren<Animation>().IsPlaying("Characters_attack")==false)
				{
					hitObject.GetComponentInChildren<Animation>().Play("fast_attack");
					AudioManager.Play("mimic_chomp");
				}
			}
			else if(hitObject.GetComponent<JellyCube>()!=null)
			{
				deathType = DeathType.JellyCube;
				hitObject.GetComponent<JellyCube>().TrapCharacter();
				// The character's visuals are moved into the jelly cube, half a unit along its
				// parent's forward axis.
				Vector3 trapOffset = Vector3.zero + .5f*hitObject.transform.parent.forward;
				CharacterVisualization.transform.position = hitObject.transform.position + trapOffset;
			}
		}
		
		// Broadcast Events
		BroadcastMessage("OnDeath");
		
		//if don't own resurrect product, end game. otherwise, resurrect code will find a way.
		if(!PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.NotDying) && !TrinketManager.SharedInstance.CheckMonkeyPawRez() && DiedDuringMana==false)
		{
			// Without any extra-life source the game ends here. With one, FixedUpdate's Dead
			// branch handles the revival.
			ClearPotions();
			GameMaster.SharedInstance.EndGame();
		}
	}
	
	public void HideFireball()
	{
		if(fireball != null)
		{
			Destroy(fireball.gameObject);
			fireball = null;
		}
	}
	
	/// <summary>
	/// Unequips the listed potion types one by one and removes their effects. ClearAllPotions
	/// instead uses PotionManager's unequip-all.
	/// </summary>
	public void ClearPotions()
	{
		PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.Valor);
		PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.Power);
		PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.Fireball);
		PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.InsaneSpeed);
		PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.Extortion);
		PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.Thunderclap);
		PotionManager.SharedInstance.UnequipPotion(PotionManager.PotionTypes.ManaMetabolism);
		InsaneSpeedActivated = false;
		TrinketManager.SharedInstance.ClearUsedPotions();
		HideFireball();
		DespawnThunderclap();
	}
	
	public void ClearAllPotions()
	{
		PotionManager.SharedInstance.UnequipAllPotions();
		InsaneSpeedActivated = false;
		HideFireball();
		DespawnThunderclap();
	}
	
	/// <summary>
	/// Sets Hold rather than Run. Resurrect switches to Run itself, and Reset waits for
	/// StartClicked.
	/// </summary>
	private void Alive()
	{
		Mode = CharacterMode.Hold;
		deathType = DeathType.None;
		
		Renderer[] sharedrenderers = SharedInstance.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in sharedrenderers)
		{
			r.enabled = true;
		}
		
		BroadcastMessage("OnAlive");
	}
	
	#region Convenient Processing Methods, for flow control
	public bool IsDead()
	{
		return (Mode == CharacterMode.Dead);
	}
	
	public bool isSliding()
	{
		return Sliding;
	}
	
	public bool IsJumping()
	{
		return Jumping;
	}
	#endregion

	/// <summary>
	/// With MoonRockSlippers equipped this does nothing, and the input is not consumed.
	/// </summary>
	public void DoubleJump()
	{
		if(TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.MoonRockSlippers)==false)
		{
			InputManager.SharedInstance.ResetIntent();
			GravityFactor = AgileExtendJumpGravityFactor;
		}
	}
	
	public void DownQuick()
	{
		InputManager.SharedInstance.ResetIntent();
		// Dividing by the moon multiplier cancels the boost Fall applies on the way down. For
		// example, with a multiplier of 2 the factor is 1.5, and the effective gravity while
		// descending is 3. Upward speed is zeroed so the drop starts at once.
		GravityFactor = AgileDropQuickGravityFactor/TrinketManager.SharedInstance.GetMoonMultiplier();
		if(VerticalSpeed<0)
		{
			VerticalSpeed = 0;
		}
	}
	
	/// <summary>
	/// Refused while already sliding or falling. The camera focus moves by SlideCameraOffset minus
	/// .75 up, so it drops less than the follow point.
	/// </summary>
	public void Slide()
	{
		InputManager.SharedInstance.ResetIntent();
		if(!Sliding && !Falling)
		{
			Sliding = true;
			slideTimer = SlideTime;
			CameraFocus.transform.localPosition -= SlideCameraOffset-new Vector3(0,.75f,0);
			CameraFollow.transform.localPosition -= SlideCameraOffset;
			BroadcastMessage("OnSlide");
			DoSlideEffects();
		}
	}
	
	public void DoSlideEffects()
	{
		CharacterVisualization.animation.Play("slide");
		CharacterVisualization.animation.PlayQueued("slide_loop");
		
		// Normal Chick Suit Sliding Effect
		if(SkinManager.SharedInstance.CurrentSkin != SkinManager.SkinTypes.ChickenSuit)
		{
			Sparks.Play();
		}
		else
		{
			Feathers.Play();
		}
		
		AudioManager.Play("slide");
	}
	
	private void CheckSlideTimer()
	{
		if(slideTimer > 0)
		{
			slideTimer -= Time.deltaTime;
			if(slideTimer <= 0)
			{
				EndSlide();
			}
		}
	}
	
	/// <summary>
	/// Puts the camera points back to the offsets captured in Start and stops both particle
	/// effects, whichever one was playing.
	/// </summary>
	public void EndSlide()
	{
		Sliding = false;
		CameraFocus.transform.localPosition = CameraFocusOffset;
		CameraFollow.transform.localPosition = CameraFollowOffset;
		Sparks.Stop();
		Feathers.Stop();
		BroadcastMessage("OnEndSlide");
	}
	
	public bool IsRampaging()
	{
		return Rampaging;
	}
	
	/// <summary>
	/// Calling it again during a rampage refreshes the timer and chomp cycle, but the multiplier is
	/// only multiplied on the first call.
	/// </summary>
	public void StartRampage()
	{
		if(SkinManager.SharedInstance.CurrentSkin == SkinManager.SkinTypes.ChickenSuit)
		{
			ProgressManager.SharedInstance.AddProgressToAchievement("A-29",1);
		}
		
		
		chompcool = 0.01f;
		if(!ManaMad)
		{
			audioManager.StopVoice();
			switch(SkinManager.SharedInstance.CurrentSkin)
			{
				default:
					AudioManager.Play("Meat_01");
					break;
					
				case SkinManager.SkinTypes.ChickenSuit:
					if(UnityEngine.Random.Range(0.0f,1.0f) <= .5f)
					{
						AudioManager.Play("Chicken_Meat1");
					}
					else
					{
						AudioManager.Play("Meat_01");
					}
					break;
				case SkinManager.SkinTypes.DreadKnight:
					AudioManager.Play("Dread_Meat1");
					break;
				
				case SkinManager.SkinTypes.MayorKnight:
					AudioManager.Play("Mayor_Meat1");
					break;
				
				case SkinManager.SkinTypes.MarathonKnight:
					AudioManager.Play("Marathon_Meat1");
					break;
			}
		}
		if(!Rampaging)
		{
			RampageMultiplier = StoreManager.GetRampageMultiplier();
			ScoreMultiplier *= RampageMultiplier;
			if(ScoreMultiplier > MaximumScoreMultiplier)
			{
				MaximumScoreMultiplier = ScoreMultiplier;
				ProgressManager.SharedInstance.CheckMaximumMultiplierAchievements(MaximumScoreMultiplier);
			}
		}
		Rampaging = true;
		RampageTimer = StoreManager.GetRampageDuration();
		// The chomp cycle is a fifth of the rampage length. For example, 10 s gives 2 s between
		// bites.
		chompgap = RampageTimer/5;
		StartRampageViz();
	}
	
	private void StartRampageViz()
	{
		if(RampageViz == null)
		{
			RampageViz = (RampageVis) Instantiate(RampageTestPrefab);
			RampageViz.transform.parent = CharacterVisualization.transform;
			RampageViz.transform.localEulerAngles = CharacterVisualization.transform.localEulerAngles;
			RampageViz.transform.localPosition = Vector3.up;
		}
		ShowTurkey();
	}
	
	/// <summary>
	/// Shows the ending visualization on every tick of the last RampageWarningTime seconds, then
	/// stops once the timer goes below zero.
	/// </summary>
	private void CheckRampage()
	{
		RampageTimer -= Time.deltaTime;
		if(RampageTimer < 0)
		{
			StopRampage();
		}
		else if(RampageTimer < RampageWarningTime)
		{
			RampageViz.PlayEndVisualization();
		}
	}
	
	/// <summary>
	/// Integer division undoes the rampage factor. For example, multiplier 7 with factor 2 becomes
	/// 3, so pickups gained during the rampage lose their remainder.
	/// </summary>
	private void StopRampage()
	{
		if(!Rampaging)
		{
			return;
		}
		
		if(turkey != null && !IsDead())
		{
			ThrowTurkey();
			HideSword();
		}
		TrinketManager.SharedInstance.BoneAmuletReset();
		
		Rampaging = false;
		ScoreMultiplier /= RampageMultiplier;
		if(SwordBlocks > 0)
		{
			ShowSword();
		}
		RampageLoopSound.Stop();
		if(RampageViz != null)
		{
			Destroy(RampageViz.gameObject);
		}
		RampageViz = null;
	}
	
	/// <summary>
	/// The debris is launched forward at RunSpeed, with an explosion force from behind and above
	/// the character, and removed after 5 seconds.
	/// </summary>
	private void ThrowTurkey()
	{
		CharacterVisualization.animation.Play("attack");
		if(!IsDead())
		{
			AudioManager.Play("Bone_0" + UnityEngine.Random.Range(1,3).ToString());
			AudioManager.Play ("weapon_swing1");
		}
		GameObject debris = (GameObject) Instantiate( TurkeyDebris );
		debris.transform.position = turkey.transform.position + 0.6f*CharacterVisualization.transform.forward + 1.2f*Vector3.up;
		debris.transform.localEulerAngles = turkey.transform.localEulerAngles;
		debris.transform.rotation = turkey.transform.rotation;
		Destroy (debris, 5.0f);
		
		foreach( Rigidbody rb in debris.GetComponentsInChildren<Rigidbody>() )
		{
			rb.velocity = SharedInstance.RunSpeed * SharedInstance.transform.forward;
			Vector3 ExplodePos = SharedInstance.CharacterVisualization.transform.position + SharedInstance.transform.up - SharedInstance.CharacterVisualization.transform.forward;
			rb.AddExplosionForce( UnityEngine.Random.Range(900f,1000f), ExplodePos, 5.0f);
		}
	}
	
	public bool HasShield()
	{
		return ShieldBlocks > 0;
	}
	
	public void HitLightning()
	{
		TrinketManager.SharedInstance.IncrementEquipOMatic();
		CharacterVisualization.animation.Play("attack");
		AudioManager.Play("lightningpotrelease");
		GetComponentInChildren<Thunderclap>().DeactivateLightning();
		GameObject zap = (GameObject) Instantiate(PotionManager.SharedInstance.ThunderclapExplosion);
		zap.transform.position = SharedInstance.CharacterStage.transform.position+SharedInstance.CharacterStage.transform.forward*3+Vector3.up;
		Destroy(zap,3);
	}
	
	/// <summary>
	/// A lightning charge is used before the shield, and then no block is spent. The shield model
	/// is removed only when the count reaches exactly 0.
	/// </summary>
	public void HitShield()
	{
		if(!LightningCharged)
		{
			TrinketManager.SharedInstance.IncrementEquipOMatic();
			CharacterVisualization.animation.Play("shield_bash");
			AudioManager.Play("shield_bash"+UnityEngine.Random.Range(1,2).ToString());
			ShieldBlocks--;
			if(ShieldBlocks == 0)
			{
				HideShield();
			}
		}
		else
		{
			HitLightning();
		}
	}
	
	/// <summary>
	/// The .01 start value lets HoldBehavior time when the bottle appears and disappears.
	/// </summary>
	public void DrinkPotionAnim()
	{
		AudioManager.Instance.StopVoice();
		AudioManager.Play("potion_drink");
		PotionAnimTimer = .01f;
		DestroyPotionBottle();
		CharacterVisualization.animation.CrossFade("drink",.2f);
		CharacterVisualization.animation.Play("drink");
	}
	
	public void UnDrinkPotionAnim()
	{
		AudioManager.Instance.StopVoice();
		AudioManager.Play("potion_undrink");
		PotionAnimTimer = .01f;
		DestroyPotionBottle();
		CharacterVisualization.animation.CrossFade("undrink",.2f);
		CharacterVisualization.animation.Play("undrink");
	}
	
	/// <summary>
	/// The model is created only on the change from zero blocks. Later pickups only add to the
	/// count.
	/// </summary>
	public void GetShield(int blocks)
	{
		if(ShieldBlocks == 0)
		{
			ShowShield();
		}
		ShieldBlocks += blocks;
	}
	
	public bool HasSword()
	{
		return SwordBlocks > 0;
	}
	
	public void SlidePhrase()
	{
		if(UnityEngine.Random.Range(1,100) <= 30)
		{
			AudioManager.Play("Slide_01");
		}
	}
	
	private void MeatSoundSetup()
	{
		Chompsounds.Add("knight_chomp");
		Chompsounds.Add("meaty_chomp1");
		Chompsounds.Add("meaty_chomp2");
		Chompsounds.Add("meaty_chomp3");
		Chompsounds.Add("meaty_chomp3");
	}
	
	public void HitRampage()
	{
		AudioManager.Play("knight_death_wall");
		RampageViz.EndingVisualization.Play();
		TrinketManager.SharedInstance.IncrementEquipOMatic();
		
		switch(SkinManager.SharedInstance.CurrentSkin)
		{
		default:
			AudioManager.Play("Meat_0" + UnityEngine.Random.Range(2,9).ToString());
			break;
		
		case SkinManager.SkinTypes.ChickenSuit:
			AudioManager.Play("Chicken_Meat" + UnityEngine.Random.Range(2,8).ToString());
			break;
		
		case SkinManager.SkinTypes.MayorKnight:
			AudioManager.Play("Mayor_Meat" + UnityEngine.Random.Range(2,10).ToString());
			break;
		}
		
		// Do combat
		CharacterVisualization.animation.Play("attack");
		SwordSwinging = .01f;
		
		RampageTimer += TrinketManager.SharedInstance.BoneAmuletExtendRampage();
	}
	
	public void HitMana()
	{
		AudioManager.Play("knight_death_wall");
		TrinketManager.SharedInstance.IncrementEquipOMatic();
		switch(SkinManager.SharedInstance.CurrentSkin)
		{
		default:
			AudioManager.Play("Madness_0" + UnityEngine.Random.Range(2,12).ToString());
			break;
		
		case SkinManager.SkinTypes.MayorKnight:
			AudioManager.Play("Mayor_Mana" + UnityEngine.Random.Range(2,11).ToString());
			break;
		
		case SkinManager.SkinTypes.MarathonKnight:
			AudioManager.Play("Marathon_Mana" + UnityEngine.Random.Range(2,10).ToString());
			break;
		}
		// Do combat
		CharacterVisualization.animation.Play("attack");
	}
	
	public void HitSword()
	{
		if(!LightningCharged)
		{
			TrinketManager.SharedInstance.IncrementEquipOMatic();
			SwordBlocks--;
			AudioManager.Play("weapon_swing" + UnityEngine.Random.Range(1,3));
			CharacterVisualization.animation.Play("attack");
			SwordSwinging = .01f;
			if(SwordBlocks == 0)
			{
				HideSword();
			}
		}
		else
		{
			HitLightning();
		}
	}
	
	public void PlayCoinBurst()
	{
		GameObject burst = (GameObject) Instantiate(SwordCoinBurst);
		burst.transform.position = CharacterVisualization.transform.position + 0.1f*transform.up + 2.0f*CharacterVisualization.transform.forward;
	}
	
	/// <summary>
	/// Same as GetShield, and it also records achievement progress whenever the total is 20 or
	/// more.
	/// </summary>
	public void GetSword(int blocks)
	{
		if(SwordBlocks == 0)
		{
			ShowSword();
		}
		SwordBlocks += blocks;
		if(SwordBlocks >= 20)
		{
			ProgressManager.SharedInstance.AddProgressToAchievement("A-23",1);
		}
	}
	
	/// <summary>
	/// Does nothing if the selected prefab slot is empty or a shield is already shown. The index
	/// comes from the pickup manager.
	/// </summary>
	public void ShowShield()
	{
		int PrefabIndex = PathMaster.SharedInstance.PickUpManager.ShieldPrefabIndex;
		if(ShieldPrefabs[PrefabIndex] == null)
		{
			return;
		}
		if(MyShield != null)
		{
			return;
		}
		GameObject Sh = Instantiate(ShieldPrefabs[PrefabIndex]) as GameObject;
		Sh.transform.parent = ShieldBone;
		Sh.transform.localPosition = ShieldPostionOffset;
		Sh.transform.localEulerAngles = ShieldRotationOffset;
		MyShield = Sh;
	}
	
	public void HideShield()
	{
		if(MyShield)
		{
			Destroy(MyShield);
			MyShield = null;
		}
	}
	
	/// <summary>
	/// MyShield keeps pointing at the dropped object, so a later HideShield (from Reset) or
	/// Resurrect destroys it.
	/// </summary>
	public void DropShield()
	{
		if(MyShield != null)
		{
			Rigidbody r = MyShield.GetComponent<Rigidbody>();
			droppedshield = r.gameObject;
			r.isKinematic = false;
			MyShield.transform.parent = null;
			MyShield.transform.position += transform.forward*-1;
		}
	}
	
	/// <summary>
	/// The turkey is stored as MySword, so HideSword and DropSword act on it while rampaging.
	/// </summary>
	public void ShowTurkey()
	{
		HideSword();
		turkey = (GameObject) Instantiate(TurkeyLegPrefab);
		turkey.transform.parent = SwordBone;
		turkey.transform.localPosition = SwordPositionOffset;
		turkey.transform.localEulerAngles = SwordRotationOffset;
		MySword = turkey;
	}
	
	public void ShowSword()
	{
		int PrefabIndex = PathMaster.SharedInstance.PickUpManager.SwordPrefabIndex;
		if(SwordPrefabs[PrefabIndex] == null)
		{
			return;
		}
		if(MySword != null)
		{
			return;
		}
		GameObject Sw = Instantiate(SwordPrefabs[PrefabIndex]) as GameObject;
		Sw.transform.parent = SwordBone;
		Sw.transform.localPosition = SwordPositionOffset;
		Sw.transform.localEulerAngles = SwordRotationOffset;
		MySword = Sw;
	}
	
	public void HideSword()
	{
		if(MySword)
		{
			Destroy(MySword);
			MySword = null;
		}
	}
	
	public void DropSword()
	{
		if(MySword != null)
		{
			Rigidbody r = MySword.GetComponent<Rigidbody>();
			droppedsword = r.gameObject;
			r.isKinematic = false;
			MySword.transform.parent = null;
			MySword.transform.position += transform.forward*-1;
		}
	}
	
	private void StartManaMadness()
	{
		// A positive VerticalSpeed is downward, so a jump in progress is pushed down sharply.
		if(IsJumping())
		{
			VerticalSpeed = 20;
		}
		audioManager.StopVoice();
		switch(SkinManager.SharedInstance.CurrentSkin)
		{
		default:
			AudioManager.Play("Madness_01");
			break;
		case SkinManager.SkinTypes.DreadKnight:
			AudioManager.Play("Dread_Mana1");
			break;
			
		case SkinManager.SkinTypes.MarathonKnight:
			AudioManager.Play("Marathon_Mana1");
			break;
		}
		// The timer comes from the store. Callers such as FixedUpdate then overwrite it for
		// revivals and the insane-speed potion.
		ManaTimer = StoreManager.SharedInstance.GetManaDuration();
		ManaMad = true;
		autoAvoid = true;
		// Madness doubles shift speed, and StopManaMadness sets it back to the 1.5 default.
		ShiftSpeedFactor = 2;
		if(!ManaLoopSound.isPlaying)
		{
			ManaLoopSound.Play();
		}
		
		StartManaMadViz();
		ManaMadCount++;
		
		ProgressManager.SharedInstance.AddProgressToAchievement("A-21",1);
		if(IsRampaging())
		{
			ProgressManager pm = ProgressManager.SharedInstance;
			pm.AddProgressToAchievement("A-24",1);
			if(HasSword()&&HasShield())
			{
				pm.AddProgressToAchievement("A-25",1);
			}
			
		}
	}
	
	private void StartManaMadViz()
	{
		if(ManaViz == null)
				{
					ManaViz = (ManaVis) Instantiate(ManaMadTestPrefab);
					ManaViz.transform.parent = CharacterVisualization.transform;
					ManaViz.transform.localEulerAngles = CharacterVisualization.transform.localEulerAngles;
					ManaViz.transform.localPosition = Vector3.zero;
				}
	}
	
	/// <summary>
	/// Running out of time only sets endManaMad. The stop itself waits for ArriveAtPathTile.
	/// </summary>
	private void CheckManaMadness()
	{
		if(DebugForceManaMad)
		{
			if(!ManaMad)
			{
				StartManaMadness();
			}
		}
		else
		{
			ManaTimer -= Time.deltaTime;
			
			if(ManaTimer < 0)
			{
				endManaMad = true;
			}
			else if(ManaTimer < ManaWarningTime)
			{
				ManaViz.PlayEndVisualization();
			}
		}
	}
	
	private void StopManaMadness()
	{
		if(Mode == CharacterMode.Dead && ManaMad)
		{
			DiedDuringMana = true;
		}
		ManaMad = false;
		autoAvoid = false;
		
		// ManaCount is cleared here only when it is exactly 4. ArriveAtPathTile sets it to 0 in
		// every case.
		if(ManaCount == 4)
		{
			ManaCount = 0;
		}
		ManaLoopSound.Stop();
		ShiftSpeedFactor = 1.5f;
		TriggerIntent = InputManager.InputIntention.None;
		// Clears any pending one-shot jump speed.
		SetTempJumpSpeed(JumpSpeed);
		
		if(ManaViz != null)
		{
			Destroy(ManaViz.gameObject);
		}
		ManaViz = null;
	}
	
	/// <summary>
	/// Madness starts when the count reaches ManaReq minus the metabolism modifier. For example, 4
	/// - 1 triggers on the third crystal. Crystals collected during madness restart it and reset
	/// its timer.
	/// </summary>
	public void CollectMana()
	{
		ManaCount ++;
		if(ManaCount >= (ManaReq-PotionManager.SharedInstance.ManaMadMetabolismModifier()))
		{
			StartManaMadness();
		}
	}
	
	/// <summary>
	/// Draws from fr (inclusive) to to (exclusive) until the value differs from the last two picks.
	/// The range must hold at least three values or the loop cannot end.
	/// </summary>
	private int RandomVOValue(int fr,int to)
	{
		int random = 0;
		
		// With Range(1,24) the values are 1 to 23.
		do
		{
			random = UnityEngine.Random.Range(fr,to);
		} while(random == LastVOValue || random == PrevVOValue);
		
		PrevVOValue = LastVOValue;
		LastVOValue = random;
		
		return random;
	}
	
	/// <summary>
	/// Starts a run only from Hold and only when the menu is closed. It loads records for mid-run
	/// prompts, plays start voice, spawns potion effects, then switches to Run.
	/// </summary>
	public void StartClicked()
	{
		Debug.Log("Start Clicked");
		
		//Can't start while this is open.
		if( Mode == Character.CharacterMode.Hold && !GUICamera.GetComponent<MenuGUICamera>().ShowingMenu)
		{
			PromotionManager.Instance.GetAndCacheOffers();
			
			ABTestManager.Instance.StartTest();
			
			#region Intro Mechanisms
			AudioManager.Instance.PlayMusic();
			TrinketManager.SharedInstance.ResetMonkeyPaw();
			InputManager.SharedInstance.ResetIntent();
			InputManager.SharedInstance.StartInitialInputLockdown();
			
			#region Load Records for HighScore and BestDistance Beat Prompt
			BestDistanceBeaten = false;
			HighScoreBeaten = false;
			myhighscore = ProgressManager.SharedInstance.GetProgressStore().HighScore;
			mybestdistance = ProgressManager.SharedInstance.GetProgressStore().HighestDistance;
			#endregion
			#endregion
			#region Tutorial Gabber and Victory Checks
			MidRunAchievement.SharedInstance.ClearQueue();
			ObjectivePanel.SharedInstance.gameObject.SetActiveRecursively(true);
			ObjectivePanel.SharedInstance.ShowObjective();
			#endregion
			#region Startup VO
			AudioManager.Instance.StopVoice();
			
			// If still doing tutorial, play tutorial vo
			if(TutorialManager.SharedInstance.TutorialMode)
			{
				AudioManager.Play("Tutorial_Start_" + UnityEngine.Random.Range(1,3).ToString());
			}
			// Otherwise, play regular vo
			else
			{
				// About 0.3% of starts get a very rare line. Of the rest, about 1% get a rare
				// line, and the others use the regular pool without repeats.
				if(UnityEngine.Random.Range(0.0f,100.0f) <= .3f)
				{
					AudioManager.Play("Game_Start_VeryRare_" + UnityEngine.Random.Range(0,2).ToString());
				}
				else if(UnityEngine.Random.Range(0.0f,100.0f) <= 1.0f)
				{
					AudioManager.Play("Game_Start_Rare_" + UnityEngine.Random.Range(0,3).ToString());
				}
				else
				{
					AudioManager.Play("Game_Start_0" + RandomVOValue(1,24).ToString());
				}
			}
			// Clear Player Held Items
			DestroyPotionBottle();
			#endregion
			#region Potion Effects
			if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Fireball))
			{
				SpawnFirePotion();
			}
			if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Thunderclap))
			{
				SpawnThunderclap();
			}
			#endregion
			#region Activate Game
			// Jumping ahead in the tutorial skips the opening doors and starts at full speed.
			if(!TutorialManager.SharedInstance.TutorialJumpAhead)
			{
				StartingArea.SharedInstance.StartOpeningDoors();
			}
			else
			{
				CurrentRunSpeed = RunSpeed;
			}
			Mode = CharacterMode.Run;
			TrinketManager.SharedInstance.CheckPotionPouchActive();
			PotionManager.SharedInstance.ConsumeEquippedPotions();
			GameMaster.SharedInstance.CurrentGameMode = GameMaster.GameMode.Running;
			#endregion
			#region Start Everyplay Recording
			// Start video recording if tutorial completed
			// And start analytics run event
			if(ProgressManager.SharedInstance.TutorialComplete())
			{
				Dictionary<string, string> Params = new Dictionary<string, string>();
				Params.Add("Skin", SkinManager.SharedInstance.SkinName(SkinManager.SharedInstance.CurrentSkin));
				AnalyticsManager.logEvent("Run Started", Params);
				TrinketManager.SharedInstance.ReportEquippedTrinkets();
				
				if(GameMaster.SharedInstance.EveryplayEnabled)
				{
					Everyplay.SharedInstance.StartRecording();
				}
			}
			else if(TutorialManager.SharedInstance.TutorialJumpAhead==false)
			{
				AnalyticsManager.logEvent("Tutorial Started");
			}
			#endregion
		}
	}
	
	
	public void PlaceInTile(PathTile tile)
	{
		Debug.Log("place in tile");
		transform.position = tile.transform.position;
		GameCamera.transform.position = CameraFollow.transform.position;
		GameCamera.transform.LookAt(CameraFocus.transform.position);
	}
	
	#region Score and Multiplier
	/// <summary>
	/// Example: 0.4 units at multiplier 3 gives 0.4 * 2.5 * 3 = 3 points.
	/// </summary>
	private void AddDistanceScore(float distance)
	{
		float dscore =  distance*2.5f;
		ScoreFloat +=  dscore*ScoreMultiplier;
		Score = (int) ScoreFloat;
	}
	
	public void AddDestructionScore(int baseScore)
	{
		ScoreFloat += baseScore*ScoreMultiplier;
		Score = (int) ScoreFloat;
	}
	
	private void AddLootScore(int lootAmount)
	{
		int lscore       =  lootAmount*2;
		ScoreFloat += lscore*ScoreMultiplier;
		Score = (int) ScoreFloat;
	}
	
	/// <summary>
	/// The gain is multi * valor * rampage factor. For example, 1 * 2 * 2 adds 4. A pickup also
	/// restarts the decay timer and flashes the UI.
	/// </summary>
	public void AddScoreMultiplier(int multi)
	{
		int VpotionMultiplier=1;
		if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Valor))
		{
			VpotionMultiplier = PotionManager.SharedInstance.ValorPotionMult;
		}
		
		int RampageMult = 1;
		if(IsRampaging())
		{
			RampageMult = RampageMultiplier;
		}
		
		ScoreMultiplier += multi*VpotionMultiplier*RampageMult;
		if(ScoreMultiplier > MaximumScoreMultiplier)
		{
			MaximumScoreMultiplier = ScoreMultiplier;
			ProgressManager.SharedInstance.CheckMaximumMultiplierAchievements(MaximumScoreMultiplier);
		}
		MultiplierDecay = 0;
		
		UIMult.Flash = true;
		
	}
	#endregion
	/// <summary>
	/// Uses the same half-loot booster rule as ProcessEndGame.
	/// </summary>
	public void PopulateLastRun()
	{
		LastRunLoot = lootCollected;
		if(ProgressManager.SharedInstance.GetProgressStore().LootBoosterUnlocked)
		{
			LastRunBoost = (int) (LastRunLoot * .5f);
		}
		else
		{
			LastRunBoost = 0;
		}
		LastRunDistance = (int) distanceTraveled;
		LastRunScore = Score;
	}
	
	/// <summary>
	/// Copies the saved fields back. Tile references and visuals are restored afterwards by
	/// ApplySaveData. Since List is a reference type, the two run lists become the saved lists
	/// themselves.
	/// </summary>
	public void LoadSavedCharacter(CharacterStorage store)
	{
		transform.localPosition = store.position;
		transform.localRotation = Quaternion.Euler(store.rotation);
		transform.localScale = store.scale;
		Mode = store.Mode;
		chompcool = store.chompcool;
		
		SwordSwinging = store.SwordSwinging;
		CurrentRunSpeed = store.CurrentRunSpeed;
		ShiftSpeedFactor = store.ShiftSpeedFactor;
		HeightAboveGround = store.HeightAboveGround;
		slideTimer = store.slideTimer;
		Sliding = store.Sliding;
		CurrentLane = store.CurrentLane;
		NewLane = store.NewLane;
		isChangingLanes = store.isChangingLanes;
		allowTurns = store.allowTurns;
		allowLTurn = store.allowLTurn;
		allowRTurn = store.allowRTurn;
		Falling = store.Falling;
		VerticalSpeed = store.VerticalSpeed;
		tempJumpSp = store.tempJumpSp;
		Jumping = store.Jumping;
		TimeSinceLeavingGround = store.TimeSinceLeavingGround;
		CameraFocus.transform.localPosition = store.CameraFocusPosition;
		CameraFollow.transform.localPosition = store.CameraFollowPosition;
		PrevPosition = store.PrevPosition;
		PrevStagePosition = store.PrevStagePosition;
		lootCollected = store.lootCollected;
		distanceTraveled = store.distanceTraveled;
		RezTimer = store.RezTimer;
		deadtimer = store.deadtimer;
		Score = store.Score;
		ScoreFloat = store.ScoreFloat;
		ScoreMultiplier = store.ScoreMultiplier;
		MaximumScoreMultiplier = store.MaximumScoreMultiplier;
		MultiplierDecay = store.MultiplierDecay;
		MultiplierDecayTime = store.MultiplierDecayTime;
		CrittersKilled = store.CrittersKilled;
		ObstaclesSmashed = store.ObstaclesSmashed;
		Rampaging = store.Rampaging;
		RampageTimer = store.RampageTimer;
		RampageMultiplier = store.RampageMultiplier;
		ShieldBlocks = store.ShieldBlocks;
		SwordBlocks = store.SwordBlocks;
		ManaMad = store.ManaMad;
		ManaCount = store.ManaCount;
		ManaTimer = store.ManaTimer;
		endManaMad = store.endManaMad;
		ManaMadCount = store.ManaMadCount;
		chompgap = store.chompgap;
		autoAvoid = store.autoAvoid;
		TriggerIntent = store.TriggerIntent;
		intentTimer = store.intentTimer;
		Fallen = store.Fallen;
		CharacterStage.transform.position = store.CharacterStagePosition;
		InsaneSpeedActivated = store.InsaneSpeedActivated;
		AchievementsThisRun = store.AchievementsThisRun;
		CollectablesThisRun = store.CollectablesThisRun;
		TrinketManager.SharedInstance.MonkeyPawFirstRez = store.MonkeyPawFirstRez;
		TrinketManager.SharedInstance.MonkeyPawSecondRez = store.MonkeyPawSecondRez;
		PotionManager.SharedInstance.TrinketEquippedPotions = store.TrinketEquippedPotions;
		TrinketManager.SharedInstance.PotionsUsed = store.PouchOPotion_PotionsUsed;
		TrinketManager.SharedInstance.LoadPouchOPotionsState();
		SkinManager.SharedInstance.EquipSkin(store.CurrentSkin);
		
		// Copied element by element into PotionManager's existing collection, which must hold at
		// least as many entries as the saved one.
		for(int i=0;i<store.EquippedPotions.Count;i++)
		{
			PotionManager.SharedInstance.EquippedPotions[i] = store.EquippedPotions[i];
		}
		
		if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Fireball))
		{
			FireballPotion fire = SpawnFirePotion();
			fire.charges = store.NumberOfFireballs;
			fire.FireballTimer = store.FireballTimer;
		}
		
		if(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Thunderclap))
		{
			Thunderclap thund = SpawnThunderclap();
			thund.ChargeTimer = store.LightningTimer;
		}
		
		// The camera is reset before the saved transform is applied, so the reset does not
		// overwrite it.
		GameCamera.GetComponent<GameCamera>().ResetForSaveGame();
		GameCamera.transform.position = store.GameCameraPosition;
		GameCamera.transform.rotation = store.GameCameraRotation;
		GameMaster.SharedInstance.CurrentGameMode = store.GameMasterMode;
	}
	
	/// <summary>
	/// Captures movement, score, power-up, equipment, potion and camera state. Tiles are saved as
	/// unique IDs, which ApplySaveData resolves again.
	/// </summary>
	public CharacterStorage SaveCharacterData ()
	{
		CharacterStorage store = new CharacterStorage();
		
		
		store.position = transform.localPosition;
		store.rotation = transform.localEulerAngles;
		store.scale = transform.localScale;
		store.Mode = Mode;
		store.chompcool = chompcool;
		
		store.SwordSwinging = SwordSwinging;
		store.CurrentRunSpeed = CurrentRunSpeed;
		store.ShiftSpeedFactor = ShiftSpeedFactor;
		store.HeightAboveGround = HeightAboveGround;
		store.slideTimer = slideTimer;
		store.Sliding = Sliding;
		store.CurrentLane = CurrentLane;
		store.NewLane = NewLane;
		store.isChangingLanes = isChangingLanes;
		store.allowTurns = allowTurns;
		store.allowLTurn = allowLTurn;
		store.allowRTurn = allowRTurn;
		store.Falling = Falling;
		store.VerticalSpeed = VerticalSpeed;
		store.tempJumpSp = tempJumpSp;
		store.Jumping = Jumping;
		store.TimeSinceLeavingGround = TimeSinceLeavingGround;
		store.CameraFocusPosition = CameraFocus.transform.localPosition;
		store.CameraFollowPosition = CameraFollow.transform.localPosition;
		store.PrevPosition = PrevPosition;
		store.PrevStagePosition = PrevStagePosition;
		store.lootCollected = lootCollected;
		store.distanceTraveled = distanceTraveled;
		store.RezTimer = RezTimer;
		store.deadtimer = deadtimer;
		store.Score = Score;
		store.ScoreFloat = ScoreFloat;
		store.ScoreMultiplier = ScoreMultiplier;
		store.MaximumScoreMultiplier = MaximumScoreMultiplier;
		store.MultiplierDecay = MultiplierDecay;
		store.MultiplierDecayTime = MultiplierDecayTime;
		store.CrittersKilled = CrittersKilled;
		store.ObstaclesSmashed = ObstaclesSmashed;
		store.Rampaging = Rampaging;
		store.RampageTimer = RampageTimer;
		store.RampageMultiplier = RampageMultiplier;
		store.ShieldBlocks = ShieldBlocks;
		store.SwordBlocks = SwordBlocks;
		store.ManaMad = ManaMad;
		store.ManaCount = ManaCount;
		store.ManaTimer = ManaTimer;
		store.endManaMad = endManaMad;
		store.ManaMadCount = ManaMadCount;
		store.chompgap = chompgap;
		store.autoAvoid = autoAvoid;
		store.TriggerIntent = TriggerIntent;
		store.intentTimer = intentTimer;
		store.Fallen = Fallen;
		store.InsaneSpeedActivated = InsaneSpeedActivated;
		store.AchievementsThisRun = AchievementsThisRun;
		store.CollectablesThisRun = CollectablesThisRun;
		store.GameCameraPosition = GameCamera.transform.position;
		store.GameMasterMode = GameMaster.SharedInstance.CurrentGameMode;
		store.GameCameraRotation = GameCamera.transform.rotation;
		store.CharacterStagePosition = CharacterStage.transform.position;
		store.CurrentSkin = SkinManager.SharedInstance.CurrentSkin;
		store.EquippedPotions = PotionManager.SharedInstance.EquippedPotions;
		store.TrinketEquippedPotions = PotionManager.SharedInstance.TrinketEquippedPotions;
		
		FireballPotion fire = SharedInstance.GetComponentInChildren<FireballPotion>();
		
		if(fire != null)
		{
			Debug.Log("Found fireball potion");
			store.NumberOfFireballs = fire.charges;
			store.FireballTimer = fire.FireballTimer;
		}
		
		Thunderclap thund = SharedInstance.GetComponentInChildren<Thunderclap>();
		if(thund != null)
		{
			store.LightningTimer = thund.ChargeTimer;
		}
		store.PouchOPotion_PotionsUsed = TrinketManager.SharedInstance.PotionsUsed;
		store.MonkeyPawFirstRez = TrinketManager.SharedInstance.MonkeyPawFirstRez;
		store.MonkeyPawSecondRez = TrinketManager.SharedInstance.MonkeyPawSecondRez;
		// Tile IDs are written only when the tiles exist, so a save made before the first tile
		// leaves them unset.
		if(nextTile)
		{
			store.NextTileID = nextTile.Spec.UniqueID;
		}
		if(currentTile)
		{
			store.CurrentTileID = currentTile.Spec.UniqueID;
		}
		return store;
	}
	
	/// <summary>
	/// Uses the fields LoadSavedCharacter restored: it resolves tiles by ID and rebuilds equipment
	/// models, visualizations and the matching animation.
	/// </summary>
	public void ApplySaveData(CharacterStorage store)
	{
		this.CharacterCollision.LastGoodPosition = CharacterVisualization.transform.position;
		GameMaster.SharedInstance.Update();
		currentTile = PathMaster.SharedInstance.GetTileByID(store.CurrentTileID);
		nextTile = PathMaster.SharedInstance.GetTileByID(store.NextTileID);
		if(CrystalIndiators.SharedInstance != null)
		{
			CrystalIndiators.SharedInstance.Reset();
		}		
		if(ShieldBlocks > 0)
		{
			ShowShield();
		}
		if(SwordBlocks > 0)
		{
			ShowSword();
		}
		if(Rampaging)
		{
			StartRampageViz();
		}
		if(ManaMad)
		{
			StartManaMadViz();
		}
		// DoSlideEffects is used instead of Slide, because the camera offsets were already
		// restored and Slide would shift them a second time.
		if(Sliding)
		{
			BroadcastMessage("OnSlide");
			DoSlideEffects();
		}
		else if(Jumping)
		{
			CharacterVisualization.animation.Play ("jump");
		}
		else
		{
			CharacterVisualization.animation.Play("run");
		}
		
	}
	
	
}
