/*
 * Holds a tile visualization's placement settings and runtime weights, keeps child audio at its
 * authored volume scaled by the global sound volume, returns its support beam to its pool, and
 * snapshots trap state. SaveState, LoadState and ApplyState choose the trap layout from prefixes
 * of the GameObject name and act only on Trap-class tiles with a non-empty TrapList. The store's
 * TrapStateList is matched to TrapList by index, so a store must come from SaveState on a tile
 * with the same name and trap order. LoadState restarts iTween events where no iTween component
 * exists, while ApplyState writes saved flags, tween data, pendulum timing and portcullis motion
 * back onto the traps.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileVisualization : MonoBehaviour
{
	public bool SupressSupportBeam = false;
	public bool SupressSign = false;
	public bool SupressPowerUp = false;
	public PathTile.TileClassification VizClass;
	public PathTile.GeneralTrapType VizTrapType;
	public int StartTile = 0;
	public int EndTile = 100;
	public List<PathTile.LevelAltitude> DisallowedAltitudes;
	public List<GameObject> VisualizationsMustFollow;
	public List<GameObject> VisualizationsMustNotFollow = new List<GameObject>();
	public List<TreasureTrail> ValidTrails = new List<TreasureTrail>();
	/// <summary>
	/// The default curve rises linearly from 0.1 at time 0 to 1.0 at time 1.
	/// </summary>
	public AnimationCurve WeightingCurve = new AnimationCurve(new Keyframe(0f,0.1f),new Keyframe(1f,1.0f));
	public List<PickUp.PickUpPosition> InvalidPickUpPositions = new List<PickUp.PickUpPosition>();
	
	/// <summary>
	/// CurrentWeight, CurrentTimelinePos and NormalizedCurrentWeight are runtime-only values,
	/// excluded from serialization and hidden in the inspector.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public float CurrentWeight = 0.0f;
	
	[System.NonSerialized]
	[HideInInspector]
	public float CurrentTimelinePos = 0.0f;
	 
	[System.NonSerialized]
	[HideInInspector]
	public float NormalizedCurrentWeight = 0.0f;
	
	public GameObject SupportBeam;
	public GameObject DistanceSign;
	public bool FillWithTreasure = false;
	public bool CanPrecedeTreasureRoom = true;
	
	/// <summary>
	/// Runtime-only; OnSpawned resets it to 0, so a reused tile drops any earlier tutorial
	/// assignment.
	/// </summary>
	[System.NonSerialized]
	public int TutorialID = 0;
	public bool TutorialVizOnly = false;
	public PathTile.SafeLaneForResurrection SafeLaneForResurrection;
	public PathTile.SafePositionForResurrection SafePositionForResurrection;
	public bool GiveMadnessUponResurrection = false;
	
	/// <summary>
	/// SoundEffects and Volumes are parallel lists. Volumes[i] keeps the authored volume of
	/// SoundEffects[i], so each rescale starts from that authored value.
	/// </summary>
	internal List<AudioSource> SoundEffects = new List<AudioSource>();
	internal List<float> Volumes = new List<float>();

	public List<AbstractTrap> TrapList = new List<AbstractTrap>();
	
	/// <summary>
	/// Appends every child AudioSource and its current volume, so a second call would add each
	/// source again; Awake calls it once.
	/// </summary>
	public void SoundVolLoad()
	{
		foreach(AudioSource audio in this.GetComponentsInChildren<AudioSource>())
		{
			SoundEffects.Add(audio);
		}
	
		if(SoundEffects != null)
		{
			for(int i = 0; i < SoundEffects.Count; ++i)
			{
				Volumes.Add(SoundEffects[i].volume);
			}
		
		}
	}
	
	/// <summary>
	/// Example: an authored volume of 0.8 with a SoundVolume of 0.5 gives 0.4.
	/// </summary>
	public void SoundVolUpdate()
	{
		if(SoundEffects != null)
		{
			for(int i = 0; i< SoundEffects.Count; ++i)
			{
				SoundEffects[i].volume = Volumes[i] * AudioManager.Instance.SoundVolume;
			}
		}
	}

    void Awake()
    {
		SoundVolLoad();
    }
	
	/// <summary>
	/// Runs each time the pool spawns this tile. The distance sign is destroyed outright rather
	/// than pooled, and the reference is cleared so a later spawn does not act on it again.
	/// </summary>
	void OnSpawned()
	{
		TutorialID = 0;
		SoundVolUpdate();
		
		if(DistanceSign != null)
		{
			Destroy(DistanceSign);
			DistanceSign = null;
		}
	}
	
	/// <summary>
	/// Returns the support beam to the "SupportBeams" pool and parents it under the pool. The
	/// reference is cleared, so another call does nothing.
	/// </summary>
	public void Clean()
	{
		if(SupportBeam != null)
		{
			SpawnPool beamPool = PoolManager.Pools["SupportBeams"];
			Transform trans = SupportBeam.transform;
			beamPool.Despawn(trans);
			trans.parent = beamPool.transform;
			SupportBeam = null;
		}
	}
		
	/// <summary>
	/// Builds one TrapState per trap in TrapList order, or a single entry for portcullis tiles. A
	/// trap counts as destroyed when its GameObject is inactive. Non-trap tiles and empty trap
	/// lists produce an empty store.
	/// </summary>
	public TileVizStorage SaveState()
	{
		TileVizStorage store = new TileVizStorage();
		string name = this.gameObject.name;
		if (VizClass == PathTile.TileClassification.Trap
			&& TrapList.Count != 0)
		{
			if (name.StartsWith("CONST_dungeon_ram_double_01")
				|| name.StartsWith("CONST_dungeon_ram_lower")
				|| name.StartsWith("CONST_dungeon_straight_wall_blades")
				|| name.StartsWith("CONST_dungeon_wall_press"))
			{	//TrapList contains Ram Wall
				foreach (AbstractTrap ramWall in TrapList)
				{
					TrapState ramWallStore = new TrapState();
					ramWallStore.destroyed = !ramWall.gameObject.active;
					// Tween data is captured only for live traps that still have an iTween
					// component; otherwise tweening stays false.
					iTween tween = ramWall.gameObject.GetComponent<iTween>();
					if(tween && !ramWallStore.destroyed)
					{
						ramWallStore.LoadTweenData(tween);
					}
					store.TrapStateList.Add(ramWallStore);
				}
			}
			// The names of both moving variants also begin with this prefix. Only they read an
			// iTween, taken from the trap's parent; other tiles with this prefix save just the
			// destroyed flag.
			if (name.StartsWith("CONST_dungeon_straight_CWOD"))
				{
					if(name.StartsWith("CONST_dungeon_straight_CWOD_moving_01") 
					|| name.StartsWith("CONST_dungeon_straight_CWOD_2_moving_01"))
					{		//TrapList contains CWOD
						foreach (AbstractTrap cwod in TrapList)
						{
							TrapState cwodStore = new TrapState();
							cwodStore.destroyed = !cwod.gameObject.active;
							iTween tween = cwod.transform.parent.gameObject.GetComponent<iTween>();
							if(tween && !cwodStore.destroyed)
							{
								cwodStore.LoadTweenData(tween);
							}
							store.TrapStateList.Add(cwodStore);
						}
					}
					else
					{
						foreach (AbstractTrap cwod in TrapList)
						{
							TrapState cwodStore = new TrapState();
							cwodStore.destroyed = !cwod.gameObject.active;
							store.TrapStateList.Add(cwodStore);
						}
					}
				}
			if (name.StartsWith("CONST_dungeon_straight_pendulum"))
			{
				if(name.StartsWith("CONST_dungeon_straight_pendulum_spikes"))
				{	//Need to calculate current angle with timeline for precision loss prevention
					// The first trap is the swinging pendulum, saved as a PendulumState with its
					// initial angle and elapsed time. The remaining traps keep only the destroyed
					// flag.
					AbstractTrap pendulum = TrapList[0];

					PendulumState pendulumStore = new PendulumState();
					pendulumStore.destroyed = !pendulum.gameObject.active;
					pendulumStore.initAngle = ((Pendulum)pendulum).initialAngle;
					pendulumStore.elapsedTime = ((Pendulum)pendulum).elapsedTime;
					store.TrapStateList.Add(pendulumStore);
					for (int i = 1; i < TrapList.Count; ++i)
					{
						pendulum = TrapList[i];
						TrapState pendSpikeStore = new TrapState();
						pendSpikeStore.destroyed = !pendulum.gameObject.active;
						store.TrapStateList.Add(pendSpikeStore);
					}	
				}
				else
				{	//Need to calculate current angle with timeline for precision loss prevention
					foreach (AbstractTrap pendulum in TrapList)
					{
						PendulumState pendulumStore = new PendulumState();
						pendulumStore.destroyed = !pendulum.gameObject.active;
						pendulumStore.initAngle = ((Pendulum)pendulum).initialAngle;
						pendulumStore.elapsedTime = ((Pendulum)pendulum).elapsedTime;
						store.TrapStateList.Add(pendulumStore);
					}
				}
			}
			if (name.StartsWith("CONST_dungeon_straight_spike"))
			{
				foreach (AbstractTrap spike in TrapList)
				{
					TrapState spikeStore = new TrapState();
					spikeStore.destroyed = !spike.gameObject.active;
					store.TrapStateList.Add(spikeStore);
				}
			}
			if (name.StartsWith("CONST_dungeon_straight_portcullis"))
			{
				// Only TrapList[0] is saved. Its local position is split into three floats, stored
				// alongside the PortcullisMove timer, velocity and falling flag.
				PortcullisMove move = TrapList[0].gameObject.GetComponent<PortcullisMove>();
				PortcullisState portcullisStore = new PortcullisState();
				portcullisStore.destroyed = !TrapList[0].gameObject.active;
				portcullisStore.falling = move.falling;
				portcullisStore.moveTimer = move.moveTimer;
				portcullisStore.velocity = move.velocity;
				portcullisStore.localPosX = move.transform.localPosition.x;
				portcullisStore.localPosY = move.transform.localPosition.y;
				portcullisStore.localPosZ = move.transform.localPosition.z;
				store.TrapStateList.Add(portcullisStore);
			}
		}
		return store;
	}
	/// <summary>
	/// For tweening entries whose trap has an iTweenEvent but no iTween component, starts that
	/// event again.
	/// </summary>
	public void LoadState(TileVizStorage store)
	{
		string name = this.gameObject.name;
		if (VizClass == PathTile.TileClassification.Trap
			&& TrapList.Count != 0)
		{
			#region RamWall
			if (name.StartsWith("CONST_dungeon_ram_double_01")
				|| name.StartsWith("CONST_dungeon_ram_lower")
				|| name.StartsWith("CONST_dungeon_straight_wall_blades")
				|| name.StartsWith("CONST_dungeon_wall_press"))
			{
				for (int i = 0; i < store.TrapStateList.Count; ++i)
				{
					// Unity's bool conversion treats a destroyed object as false, so the loop
					// stops at the first missing trap.
					if (!TrapList[i])
					{
						break;
					}
					if (store.TrapStateList[i].tweening)
					{
						iTweenEvent ramWallTweenEvent = TrapList[i].gameObject.GetComponent<iTweenEvent>();
						iTween ramWallTween = TrapList[i].gameObject.GetComponent<iTween>();
						if (ramWallTweenEvent != null && ramWallTween == null)
						{
							ramWallTweenEvent.PlayImmediate();
	
							// When the saved tween was not paused, the tile's AutoPlay is switched
							// off through isActive.
							if (!store.TrapStateList[i].tweenData.isPaused)
							{
								AutoPlay ap = gameObject.GetComponent<AutoPlay>();
								if(ap)
								{
									ap.isActive = false;
								}
							}
						}
					}
				}
			}
			#endregion
			#region Move Cutter
			// Only the moving variants are restarted. Their event sits on the trap's parent,
			// matching where SaveState read the iTween, and it uses Play rather than
			// PlayImmediate.
			if (name.StartsWith("CONST_dungeon_straight_CWOD_moving_01") 
					|| name.StartsWith("CONST_dungeon_straight_CWOD_2_moving_01"))
				{
					for (int i = 0; i < store.TrapStateList.Count; ++i)
					{
						if (!TrapList[i])
						{
							break;
						}
						if (store.TrapStateList[i].tweening)
						{
							iTweenEvent cwodTweenEvent = TrapList[i].transform.parent.gameObject.GetComponent<iTweenEvent>();
							iTween cwodTween = TrapList[i].transform.parent.gameObject.GetComponent<iTween>();
							if (cwodTweenEvent != null && cwodTween == null)
							{
								cwodTweenEvent.Play();
				
								if (!store.TrapStateList[i].tweenData.isPaused)
								{
									AutoPlay ap = gameObject.GetComponent<AutoPlay>();
									if(ap)
									{
										ap.isActive = false;
									}
								}
							}
						}
					}
				}
			#endregion
		}
	}
	
	/// <summary>
	/// Destroyed traps are deactivated along with their children; otherwise tween data, pendulum
	/// timing or portcullis motion is restored. Tween data goes only into an iTween component that
	/// is already present.
	/// </summary>
	public void ApplyState(TileVizStorage store)
	{
		string name = this.gameObject.name;
		if (VizClass == PathTile.TileClassification.Trap
			&& TrapList.Count != 0)
		{
			#region RamWall
			if (name.StartsWith("CONST_dungeon_ram_double_01")
				|| name.StartsWith("CONST_dungeon_ram_lower")
				|| name.StartsWith("CONST_dungeon_straight_wall_blades")
				|| name.StartsWith("CONST_dungeon_wall_press"))
			{
				for (int i = 0; i < store.TrapStateList.Count; ++i)
				{
					if (!TrapList[i])
					{
						break;
					}
					if (store.TrapStateList[i].destroyed)
					{
						TrapList[i].gameObject.SetActiveRecursively(false);
					}
					else if (store.TrapStateList[i].tweening)
					{
						iTween rambTween = TrapList[i].gameObject.GetComponent<iTween>();
						
						if(rambTween)
						{
							rambTween.LoadTweenData(store.TrapStateList[i].tweenData);
						}
					}
				}
			}
			#endregion
			#region Move Cutter
			// Non-moving entries were saved with tweening false, so for them only the destroyed
			// flag has an effect.
			if (name.StartsWith("CONST_dungeon_straight_CWOD"))
				{
					for (int i = 0; i < store.TrapStateList.Count; ++i)
					{
						if (!TrapList[i])
						{
							break;
						}
						if (store.TrapStateList[i].destroyed)
						{
							TrapList[i].gameObject.SetActiveRecursively(false);
						}
						else if (store.TrapStateList[i].tweening)
						{
							iTween cwodTween = TrapList[i].transform.parent.gameObject.GetComponent<iTween>();

							if(cwodTween)
							{
								cwodTween.LoadTweenData(store.TrapStateList[i].tweenData);
							}
						}
					}
				}
			#endregion
			#region Pendulum
			if (name.StartsWith("CONST_dungeon_straight_pendulum"))
			{
				if(name.StartsWith("CONST_dungeon_straight_pendulum_spikes"))
				{	
					// These casts require the store's first entry to be a PendulumState and the
					// first trap to be a Pendulum, as SaveState writes for this prefix.
					PendulumState pendulumStore = (PendulumState)store.TrapStateList[0];
					Pendulum pendulum = (Pendulum)TrapList[0];
					if (pendulumStore.destroyed)
					{
						pendulum.gameObject.SetActiveRecursively(false);
					}
					else
					{
						pendulum.StateLoaded = true;
						pendulum.initialAngle = pendulumStore.initAngle;
						pendulum.elapsedTime = pendulumStore.elapsedTime;
					}
					// Entries from index 1 on carry only the destroyed flag.
					for (int i = 1; i < store.TrapStateList.Count; ++i)
					{	//Pendulum Spike
						if (!TrapList[i])
						{
							break;
						}
						if (store.TrapStateList[i].destroyed)
						{
							TrapList[i].gameObject.SetActiveRecursively(false);
						}
					}	
				}
				else
				{
					// Every entry here is cast to PendulumState, matching SaveState's branch for
					// the other pendulum tiles.
					for (int i = 0; i < store.TrapStateList.Count; ++i)
					{
						if (!TrapList[i])
						{
							break;
						}
						PendulumState pendulumStore = (PendulumState)store.TrapStateList[i];
						Pendulum pendulum = (Pendulum)TrapList[i];
						if (pendulumStore.destroyed)
						{
							pendulum.gameObject.SetActiveRecursively(false);
						}
						else
						{
							pendulum.StateLoaded = true;
							pendulum.initialAngle = pendulumStore.initAngle;
							pendulum.elapsedTime = pendulumStore.elapsedTime;
						}
					}
				}
			}
			#endregion
			#region Normal Spike
			if (name.StartsWith("CONST_dungeon_straight_spike"))
			{
				for (int i = 0; i < store.TrapStateList.Count; ++i)
				{
					if (!TrapList[i])
					{
						break;
					}
					if (store.TrapStateList[i].destroyed)
					{
						TrapList[i].gameObject.SetActiveRecursively(false);
					}
				}
			}
			#endregion
			#region Portcullis
			if (name.StartsWith("CONST_dungeon_straight_portcullis"))
			{
				// Reads only the first entry and trap, because SaveState stores one
				// PortcullisState; the position is rebuilt from its three saved floats.
				PortcullisState portcullisStore = (PortcullisState)store.TrapStateList[0];
				PortcullisMove portcullis = TrapList[0].gameObject.GetComponent<PortcullisMove>();
				if (portcullisStore.destroyed)
				{	
					portcullis.gameObject.SetActiveRecursively(false);		
				}
				else
				{
					portcullis.falling = portcullisStore.falling;
					portcullis.moveTimer = portcullisStore.moveTimer;
					portcullis.velocity = portcullisStore.velocity;
					portcullis.transform.localPosition = new Vector3(portcullisStore.localPosX,
																	portcullisStore.localPosY,
																	portcullisStore.localPosZ);				
				}
			}
			#endregion
		}
	}
}
