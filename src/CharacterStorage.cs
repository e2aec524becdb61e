/*
 * Holds a flat set of public values for the character's transform, movement, scoring, camera,
 * tile, skin and potion state, with no behaviour of its own. It has no constructor, so every field
 * starts at its default and the list fields stay null until something assigns them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterStorage
{
	// Base things from character
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale;
	
	public Character.CharacterMode Mode;
	public float chompcool;
	public float SwordSwinging;
	
	public float CurrentRunSpeed;
	public float ShiftSpeedFactor;
	public float HeightAboveGround;
	public float slideTimer;
	public bool Sliding;
	
	public Character.Lane CurrentLane;
	public Character.Lane NewLane;
	public bool isChangingLanes;
	public bool allowTurns;
	public bool allowLTurn;
	public bool allowRTurn;
	
	public bool Falling;
	public float VerticalSpeed;
	public float tempJumpSp;
	public bool Jumping;
	public float TimeSinceLeavingGround;
	
	public Vector3 CameraFocusPosition;
	public Vector3 CameraFollowPosition;

	public Vector3 PrevPosition;
	public Vector3 PrevStagePosition;

	public int lootCollected;
	public float distanceTraveled;
	
	public float RezTimer;
	public float deadtimer;
	
	/// <summary>
	/// The score, multiplier, rampage and mana counters are independent fields; this class enforces
	/// no ranges or links between them.
	/// </summary>
	public int Score;
	public float ScoreFloat;
	public int ScoreMultiplier;
	public int MaximumScoreMultiplier;
	public float MultiplierDecay;
	public float MultiplierDecayTime;
	public int CrittersKilled;
	public int ObstaclesSmashed;
	public bool Rampaging;
	public float RampageTimer;
	public int RampageMultiplier;
	public int ShieldBlocks;
	public int SwordBlocks;
	public bool ManaMad;
	public int ManaCount;
	public float ManaTimer;
	public bool endManaMad;
	public int ManaMadCount;
	public float chompgap;

	public bool autoAvoid;
	
	public InputManager.InputIntention TriggerIntent;
	public float intentTimer;
	
	public bool Fallen;
	
	public bool InsaneSpeedActivated;
	
	/// <summary>
	/// These lists start null, so a reader must check or allocate them before use.
	/// </summary>
	public List<string> AchievementsThisRun;
	public List<Collectible.CollectibleType> CollectablesThisRun;
	public Vector3 GameCameraPosition;
	public Quaternion GameCameraRotation;
	public GameMaster.GameMode GameMasterMode;
	
	public int NextTileID;
	public int CurrentTileID;
	
	public Vector3 CharacterStagePosition;
	public SkinManager.SkinTypes CurrentSkin;
	
	public List<bool> EquippedPotions;
	
	// potion y stuffs
	public int NumberOfFireballs;
	public float FireballTimer;
	public float LightningTimer; 

	/// <summary>
	/// The trinket, Monkey Paw and Pouch-o-Potion fields are plain values, and
	/// PouchOPotion_PotionsUsed is also null until assigned.
	/// </summary>
	public List<bool> TrinketEquippedPotions;
	public bool MonkeyPawFirstRez;
	public bool MonkeyPawSecondRez;
	public List<PotionManager.PotionTypes> PouchOPotion_PotionsUsed; 
};
