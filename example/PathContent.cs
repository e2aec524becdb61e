// The game scene's path: the rule managers with their inspector values, the tile visualizations of each class the rules
// place, the treasure trails, pickups, loot and critters, the tutorial's sequences, and the sounds the scripts play by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	internal static partial class Scenes {
		const string TerrainPath = "Prefabs/Dungeons/Terrain/", TrailPath = "Prefabs/Treasure Trails/";
		const float Lane = 10f / 3f;

		static TileVisualization straight, turnLeft, turnRight, spikes, barrels, gork;

		static void BuildPath(GameObject go) {
			PathRuleManager rules = Add<PathRuleManager>(go);
			LootRuleManager loot = Add<LootRuleManager>(go);
			PickUpRuleManager pickups = progressManager.PickUpRuleManager = Add<PickUpRuleManager>(go);
			// Rule values: a distance sign every 25 tiles (500 m); turns from tile 5, traps and obstacles from 4, critters from 6,
			// two tiles at least between any two of them, no level changes; fast-turn stretches after 30 to 60 tiles.
			rules.TilesUntilDistanceSign = 25;
			rules.FastObstacleCurveLength = 25;
			rules.MinTilesBetweenFastTurnMode = 30; rules.MaxTilesBetweenFastTurnMode = 60;
			rules.MinTileDistanceForFastTurnMode = 5; rules.MaxTileDistanceForFastTurnMode = 10;
			PathTile.GeneralTileClassification turn = PathTile.GeneralTileClassification.Turn, special = PathTile.GeneralTileClassification.SpecialTurn,
				trap = PathTile.GeneralTileClassification.Trap, obstacle = PathTile.GeneralTileClassification.Obstacle, critter = PathTile.GeneralTileClassification.Critter;
			rules.TilesUntilTileClasses[turn] = 5; rules.TilesUntilTileClasses[special] = 10; rules.TilesUntilTileClasses[trap] = 4;
			rules.TilesUntilTileClasses[obstacle] = 4; rules.TilesUntilTileClasses[critter] = 6;
			rules.TilesUntilTileClasses[PathTile.GeneralTileClassification.LevelChange] = int.MaxValue;
			foreach (var a in new[] { turn, special, trap, obstacle, critter }) {
				rules.TilesBetweenClasses[a] = new Dictionary<PathTile.GeneralTileClassification, int>();
				foreach (var b in new[] { turn, special, trap, obstacle, critter })
					rules.TilesBetweenClasses[a][b] = (a == turn || a == special) && (b == turn || b == special) ? 5 : 2;
			}

			// Treasure trails: a spline of loot points along a lane (tile space), and the treasure room's three lanes.
			TreasureTrail left = Trail("trail_left", Character.Lane.Left, Character.Lane.Left, -Lane),
				middle = Trail("trail_middle", Character.Lane.Middle, Character.Lane.Middle, 0f),
				right = Trail("trail_right", Character.Lane.Right, Character.Lane.Right, Lane),
				leftToRight = Trail("trail_left_to_right", Character.Lane.Left, Character.Lane.Right, -Lane, Lane),
				room = Trail("trail_treasure_room", Character.Lane.Middle, Character.Lane.Middle, -Lane, -Lane);
			GameObject lanes = Go("spline_middle", room.gameObject);
			Add<Spline>(lanes, s => s.Mapping = SplinePoints(0f, 0f));
			GameObject lanes2 = Go("spline_right", room.gameObject);
			Add<Spline>(lanes2, s => s.Mapping = SplinePoints(Lane, Lane));

			// Tile visualizations, one or more per class the rules place.
			straight = Viz("dungeon_straight_01_prefab", PathTile.TileClassification.Straight, left, middle, right, leftToRight);
			straight.SafeLaneForResurrection = PathTile.SafeLaneForResurrection.Mid;
			straight.SafePositionForResurrection = PathTile.SafePositionForResurrection.Middle;
			turnLeft = Viz("dungeon_turn_left_01_prefab", PathTile.TileClassification.LTurn);
			turnRight = Viz("dungeon_turn_right_01_prefab", PathTile.TileClassification.RTurn);
			TileVisualization tee = Viz("dungeon_t_junction_01_prefab", PathTile.TileClassification.TJunction),
				leftT = Viz("dungeon_left_t_01_prefab", PathTile.TileClassification.LeftT),
				rightT = Viz("dungeon_right_t_01_prefab", PathTile.TileClassification.RightT);
			spikes = SpikeTrap();
			TileVisualization portcullis = PortcullisTrap(), lava = LavaTrap();
			barrels = Viz("dungeon_straight_barrels_01_prefab", PathTile.TileClassification.Obstacle, left, right);
			GameObject crate = Go("barrels", barrels.gameObject, default(Vector3), SolidLayer);
			Add<AbstractObstacle>(crate, o => o.DestructionEffect = Prefab("barrel_debris"));
			Box(crate, new Vector3(0f, 1f, 0f), new Vector3(3f, 2f, 1f));
			gork = Viz("dungeon_straight_gork_01_prefab", PathTile.TileClassification.Critter, left, right);
			Gork(gork.gameObject);
			TileVisualization jelly = Viz("dungeon_straight_jellycube_01_prefab", PathTile.TileClassification.Critter);
			// The cube faces the oncoming knight and rolls in its own frame: its left lane, at positive x, is the knight's left.
			GameObject facing = Go("JellyCubeLanes", jelly.gameObject);
			facing.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
			GameObject cube = Go("JellyCube", facing, default(Vector3), SolidLayer);
			cube.tag = "CritterChild";
			Anim(cube, "idle:1", "impact:0.5", "roll_right:0.5", "roll_left:0.5");
			Audio(cube, "jellycube_roll");	// played as it rolls to another lane
			Add<JellyCube>(cube, j => { j.LaneChangeTimerMax = 2f; j.PercChanceToChangeLane = 30; j.ShiftSpeed = 6f; j.DestructionEffect = Prefab("jelly_bits"); });
			Box(cube, new Vector3(0f, 1f, 0f), new Vector3(2.5f, 2f, 2.5f));
			TileVisualization treasure = Viz("dungeon_treasure_room_01_prefab", PathTile.TileClassification.Treasure, room);
			treasure.FillWithTreasure = true;
			treasure.SupressPowerUp = true;
			foreach (TileVisualization v in new[] { turnLeft, turnRight, tee, leftT, rightT, treasure }) v.CanPrecedeTreasureRoom = false;
			// What Mana Madness steers by: a trigger across the tile that the knight enters as it reaches the turn's first row of lane
			// nodes (the turn intent is used, or dropped, on the next step), or one before the lava pit.
			InputManager.InputIntention[] steer = { InputManager.InputIntention.TurnLeft, InputManager.InputIntention.TurnRight,
				InputManager.InputIntention.TurnRandom, InputManager.InputIntention.TurnLeft, InputManager.InputIntention.TurnRight, InputManager.InputIntention.Jump };
			TileVisualization[] steered = { turnLeft, turnRight, tee, leftT, rightT, lava };
			for (int i = 0; i < steered.Length; i++) {
				InputManager.InputIntention intent = steer[i];
				Vector3 at = new Vector3(0f, 1f, intent == InputManager.InputIntention.Jump ? -7f : 1f - Lane);
				Trigger<MoveTrigger>(steered[i].gameObject, "move_trigger", at, new Vector3(20f, 4f, 2f)).GetComponent<MoveTrigger>().intent = intent;
			}
			foreach (TileVisualization v in new[] { straight, turnLeft, turnRight, tee, leftT, rightT, spikes, portcullis, lava, barrels, gork, jelly, treasure })
				rules.VizPrefabs.Add(v.gameObject);

			// The loot rules; the rule manager prefab that a saved run's restore loads (TileVisualization) holds the same.
			LootRules(loot, null);
			LootRules(Add<LootRuleManager>(Resource("Prefabs/RuleSet/", Prefab("RuleManager"))), loot);

			// Power-ups (one shield and one sword per upgrade look), the mana crystal, and the twelve rare collectibles.
			pickups.RampagePrefab = Pickup<Rampage>("turkey_leg_pickup", "weapon_pickup").gameObject;
			for (int i = 1; i <= 5; i++) {
				pickups.ShieldPrefabs.Add(Pickup<Shield>("shield_pickup_0" + i, "shield_pickup"));
				pickups.SwordPrefabs.Add(Pickup<Sword>("sword_pickup_0" + i, "weapon_pickup"));
			}
			pickups.ManaCrystalPrefab = Pickup<ManaCrystal>("mana_crystal", "mana_crystal").gameObject;
			for (Collectible.CollectibleType t = 0; t < Collectible.CollectibleType.Max; t++) {
				Collectible c = Pickup<Collectible>("collectible_" + t.ToString().ToLower(), "collectible_pickup");
				c.MyType = t;
				// It floats 1.3 over its slot and bobs up to 0.375 higher: the box reaches down to where a running knight meets it.
				c.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
				c.GodBeams = Glow("god_beams");
				c.LightDonut = Glow("light_donut");
				pickups.Collectibles.Add(c);
			}
			pickups.MinTilesBetweenPickUp = 3; pickups.MaxTilesBetweenPickUp = 8;
			pickups.CollectibleSpamDebugMode = CollectibleSpam;
			pickups.MinTilesBetweenMana = 5; pickups.MaxTilesBetweenMana = 12;

			PathMaster pm = pathMaster;
			pm.RuleManager = rules;
			pm.StartingArea = startingArea;
			pm.PathTilePrefab = Resource("Prefabs/Path/", Prefab("PathTile"));
			pm.PathTilePrefab.tag = "PathTile";
			Add<PathTile>(pm.PathTilePrefab);
			GameObject sign = Prefab("distance_sign");
			pm.DistanceSignPrefab = Add<DistanceSign>(sign, d => d.Label = Label(sign, "Label"));
			foreach (string alt in new[] { "high", "middle", "low" }) {
				pm.SupportPrefabs.Add(Prefab("support_beam_" + alt));
				pm.LevelMaterials.Add(Mat("dungeon_level_" + alt));
			}
		}


		// Loot along the trails: coins, then green, blue and red gems; chests and mimics end some trails (the prefabs
		// are made once, for the scene's manager, and shared with the asset's).
		static void LootRules(LootRuleManager loot, LootRuleManager prefabsOf) {
			if (prefabsOf != null) {
				loot.LootPrefabs = prefabsOf.LootPrefabs; loot.ChestPrefab = prefabsOf.ChestPrefab; loot.MimicPrefab = prefabsOf.MimicPrefab;
			} else {
				int[] values = { 1, 5, 10, 25 };
				string[] names = { "coin", "gem_green", "gem_blue", "gem_red" };
				for (int i = 0; i < names.Length; i++) {
					int n = i;
					loot.LootPrefabs.Add(Add<Loot>(Prefab(names[n]), l => {
						l.lootValue = values[n]; l.SoundEffect = new AudioClip(n == 0 ? "coin_pickup" : "gem_pickup", 0.5f);
						l.ParticleEffect = Effect<LootSparkle>("loot_sparkle"); l.ManaPickupEffect = Effect<ManaSparkle>("mana_sparkle");
					}));
				}
				loot.ChestPrefab = Add<TreasureChest>(Prefab("treasure_chest"), c => { c.PlayKnightLootCheer = true; c.SoundEffect = new AudioClip("treasure_chest", 1f); });
				loot.MimicPrefab = Prefab("mimic");
				GameObject mimic = Go("Mimic", loot.MimicPrefab, default(Vector3), SolidLayer);
				mimic.tag = "CritterChild";
				mimic.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));	// it faces the oncoming knight, whom its bite looks for
				Anim(mimic, "idle*", "attack:0.8", "Characters_attack:0.8", "fast_attack:0.4");
				Add<Mimic>(mimic, m => { m.parentprefab = loot.MimicPrefab; m.DestructionEffect = Prefab("mimic_debris"); });
				Box(mimic, new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 2f));
			}
			loot.MimicMaxTiles = 500; loot.ChestMaxTiles = 300;
			loot.GreenGemMinTiles = 10; loot.GreenGemMaxTiles = 100; loot.BlueGemMinTiles = 30; loot.BlueGemMaxTiles = 200;
			loot.RedGemMinTiles = 60; loot.RedGemMaxTiles = 300;
			loot.MinTilesInTrail = 2; loot.MaxTilesInTrail = 5; loot.MinTilesBetweenTrails = 1; loot.MaxTilesBetweenTrails = 3;
		}

		// A tile visualization prefab: a 20 x 20 floor (its material retextured per altitude) and the trails it allows.
		static TileVisualization Viz(string name, PathTile.TileClassification cls, params TreasureTrail[] trails) {
			GameObject p = Resource(TerrainPath, Prefab(name));
			TileVisualization v = Add<TileVisualization>(p);
			v.VizClass = cls;
			v.ValidTrails.AddRange(trails);
			if (!name.Contains("lava")) Floor(p, "floor", Vector3.zero, new Vector3(20f, 1f, 20f));
			return v;
		}
		static void Floor(GameObject viz, string name, Vector3 center, Vector3 size) {
			GameObject f = Go(name, viz, new Vector3(center.x, -0.5f, center.z), FloorLayer);
			Add<MeshRenderer>(f, r => r.sharedMaterial = Mat("dungeon_co_floor"));
			Box(f, Vector3.zero, size);
		}
		static GameObject Trigger<T>(GameObject parent, string name, Vector3 pos, Vector3 size) where T : Component {
			GameObject t = Go(name, parent, pos, IgnoreRaycast);
			Add<T>(t);
			Box(t, Vector3.zero, size, true);
			return t;
		}

		// Spikes across all lanes that rise when the knight enters the tile (jump them, or smash them with a shield).
		static TileVisualization SpikeTrap() {
			TileVisualization v = Viz("CONST_dungeon_straight_spike_01_prefab", PathTile.TileClassification.Trap);
			v.VizTrapType = PathTile.GeneralTrapType.SpikeTrap;
			GameObject s = Go("spikes", v.gameObject);
			Audio(s, "spikes_deploy");
			v.TrapList.Add(Add<Spikes>(s, t => t.DebrisEffect = Prefab("spike_debris")));
			foreach (float z in new[] { 2f, 0f, -2f }) {
				GameObject spike = Go("trap_spikes_prefab", s, new Vector3(0f, -2f, z), SolidLayer);
				Box(spike, new Vector3(0f, 0.75f, 0f), new Vector3(10f, 1.5f, 0.5f));
			}
			Trigger<TrapTrigger>(v.gameObject, "trap_trigger", new Vector3(0f, 1f, -9f), new Vector3(20f, 4f, 2f));
			return v;
		}

		// A gate that drops when the knight passes the trigger; its bars hang 5.1 below it, so that when a knight at full run speed (as
		// PortcullisTrigger's fall assumes) arrives, they end 1.4 over the floor: above a slide, across a runner.
		static TileVisualization PortcullisTrap() {
			TileVisualization v = Viz("CONST_dungeon_straight_portcullis_01_prefab", PathTile.TileClassification.Trap);
			v.VizTrapType = PathTile.GeneralTrapType.Portcullis;
			GameObject gate = Go("trap_portcullis_gate", v.gameObject, new Vector3(0f, 8f, 0f), SolidLayer);
			Audio(gate, "portcullis_slam");
			v.TrapList.Add(Add<AbstractTrap>(gate));
			Add<PortcullisMove>(gate);
			Add<PlayTriggerSound>(gate);
			Box(gate, new Vector3(0f, -2.55f, 0f), new Vector3(10f, 5.1f, 0.5f));
			Trigger<PortcullisTrigger>(v.gameObject, "portcullis_trigger", new Vector3(0f, 1f, -9f), new Vector3(20f, 4f, 2f));
			return v;
		}

		// A lava pit in the middle lane (jump it); below, the fall shout, the lava over a bottom the floor cast finds (both running on
		// under the back floor, where a knight falling at run speed sinks into it) and a floor that kills.
		static TileVisualization LavaTrap() {
			TileVisualization v = Viz("CONST_dungeon_straight_lava_01_prefab", PathTile.TileClassification.Trap);
			GameObject p = v.gameObject;
			float side = 10f - Lane / 2f;
			Floor(p, "floor_left", new Vector3(-10f + side / 2f, 0f, 0f), new Vector3(side, 1f, 20f));
			Floor(p, "floor_right", new Vector3(10f - side / 2f, 0f, 0f), new Vector3(side, 1f, 20f));
			Floor(p, "floor_front", new Vector3(0f, 0f, -6.5f), new Vector3(Lane, 1f, 7f));
			Floor(p, "floor_back", new Vector3(0f, 0f, 6.5f), new Vector3(Lane, 1f, 7f));
			Trigger<FallTrigger>(p, "fall_trigger", new Vector3(0f, -3f, 0f), new Vector3(Lane, 2f, 6f));
			Trigger<LavaTrigger>(p, "lava", new Vector3(0f, -15f, 7f), new Vector3(Lane, 10f, 20f));
			Box(Go("lava_bottom", p, new Vector3(0f, -20.5f, 7f), FloorLayer), Vector3.zero, new Vector3(Lane, 1f, 20f));
			Trigger<FloorDeath>(p, "floor_death", new Vector3(0f, -40f, 0f), new Vector3(20f, 20f, 20f));
			return v;
		}

		// A gork critter walking its patrol spline across the lanes.
		static void Gork(GameObject viz) {
			Add<Spline>(Go("PatrolSpline", viz), s => s.Mapping = List(new Vector3(-Lane, 0f, 0f), new Vector3(Lane, 0f, 0f)));
			GameObject g = Go("Gork", viz, default(Vector3), SolidLayer);
			g.tag = "CritterChild";
			Gork gork = Add<Gork>(g, k => { k.CastLayers = 1 << FloorLayer; k.DestructionEffect = Prefab("gork_blood"); });
			gork.GorkAlertSounds.Add(Audio(Go("alert", g), "gork_alert"));
			Anim(Go("Gork", g), "patrol*", "rage_idle_01:1", "run*", "attack:0.6", "rage_idle_02:1");
			Box(g, new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 1.5f));
		}

		static TreasureTrail Trail(string name, Character.Lane from, Character.Lane to, float x0, float x1 = float.NaN) {
			GameObject p = Resource(TrailPath, Prefab(name));
			TreasureTrail t = Add<TreasureTrail>(p, tr => { tr.startLane = from; tr.endLane = to; });
			Add<Spline>(Go("spline", p), s => s.Mapping = SplinePoints(x0, float.IsNaN(x1) ? x0 : x1));
			return t;
		}
		static List<Vector3> SplinePoints(float x0, float x1) {
			List<Vector3> points = new List<Vector3>();
			for (int i = 0; i < 5; i++) points.Add(new Vector3(x0 + (x1 - x0) * i / 4f, 0.5f, -8f + 4f * i));
			return points;
		}

		// A pickup the knight's forward cast collects: a solid box with a glow.
		static T Pickup<T>(string name, string sound) where T : AbstractPickupable {
			GameObject p = Prefab(name, SolidLayer);
			T t = Add<T>(p, k => { k.SoundEffect = new AudioClip(sound, 0.5f); k.ParticleEffect = Prefab(name + "_burst"); k.IndicatorGlow = Prefab("indicator_glow"); });
			Box(p, new Vector3(0f, 0.5f, 0f), new Vector3(1.5f, 1.5f, 1.5f));
			Mesh(p, name + "_mesh");
			return t;
		}
		static GameObject Effect<T>(string name) where T : Component {
			GameObject p = Prefab(name);
			Add<T>(p);
			return p;
		}
		static GameObject Glow(string name) {
			GameObject p = Prefab(name);
			Mesh(p, name + "_mesh", name);
			return p;
		}

		// ---- the tutorial ----

		// The first run's ten sequences, a letter per tile: S straight, L/R turn, T spikes, O barrels, C gork. The tutorial IDs
		// TutorialManager gives by position (hints, the shield at 18, the sword at 22, loot at 25/26, 999 at the end) fall on them.
		static readonly string[] TutorialTiles = { "SSS", "SSSSS", "SSSS", "SSTSS", "SSSSRSSSSLSSSSRS", "SSSCS", "SSSSSS", "SSSSSOS", "SSSSSCS", "SSSSSSSS" };

		static void BuildTutorial(GameObject go) {
			TutorialManager tm = tutorialManager;
			foreach (string tiles in TutorialTiles) {
				PathSequence seq = Child<PathSequence>(go, "Tutorial " + tiles);
				seq.TutorialSequence = true;
				foreach (char c in tiles)
					seq.TileSequence.Add(c == 'L' ? turnLeft : c == 'R' ? turnRight : c == 'T' ? spikes : c == 'O' ? barrels : c == 'C' ? gork : straight);
				tm.TutorialSequences.Add(seq);
			}
			tm.TutorialLaneHighLight = Go("LaneHighlight", go, new Vector3(0f, 0f, 50f));
			Mesh(tm.TutorialLaneHighLight, "highlight");
			Tween(tm.TutorialLaneHighLight, iTweenEvent.TweenType.ScaleTo, "scale", new Vector3(1.2f, 1f, 1.2f), "time", 0.5f, "looptype", "pingPong");
			tm.Swipe3DHint = Prefab("swipe_arrow");
			Add<SwipeArrow>(tm.Swipe3DHint, a => { a.ArrowRenderer = Mesh(tm.Swipe3DHint, "arrow"); a.MinDist = 5f; a.FadeInStartDistance = 40f; a.MaxOpacity = 1f; });
			tm.TutorialPhrasePrefab = Prefab("tutorial_phrase_trigger", IgnoreRaycast);
			Add<TutorialPhraseTrigger>(tm.TutorialPhrasePrefab);
			Box(tm.TutorialPhrasePrefab, Vector3.zero, Vector3.one, true);
			tm.ArrowDespawnerPrefab = Prefab("arrow_despawner", IgnoreRaycast);
			Add<SwipeArrowDespawner>(tm.ArrowDespawnerPrefab);
			Box(tm.ArrowDespawnerPrefab, Vector3.zero, new Vector3(20f, 4f, 2f), true);
		}

		// ---- sounds ----

		// The clips the scripts play by name: "prefix:a-b" stands for prefix + a ... prefix + b. Voice lines cut each other.
		const string VoiceNames = "Game_Start_0:1-23 Game_Start_Rare_:0-2 Game_Start_VeryRare_:0-1 Tutorial_Start_:1-2 knight_idle_:1-5 " +
			"Wall_Death_0:1-25 Dread_Death:1-9 Marathon_Death:1-7 Meat_0:1-8 Chicken_Meat:1-7 Dread_Meat1 Mayor_Meat:1-9 Marathon_Meat1 " +
			"Madness_0:1-11 Dread_Mana1 Marathon_Mana:1-9 Mayor_Mana:2-10 Resurrect_0:1-9 Achievement:1-6 DepthRecord:1-4 Chest_Pickup:1-5 " +
			"Fireball_0:1-5 Bone_0:1-2 Slide_01 Treasure_Room_02 Treasure_Room_04 Fall_Shout_0:1-2 Tutorial_Begin1 Tutorial_LaneChangeRight " +
			"Tutorial_LaneChangeLeft Tutorial_LaneChangeMid Tutorial_Turn:1-3 Tutorial_Jump Tutorial_JumpSuccess Tutorial_Slide Tutorial_Shield:1-2 " +
			"Tutorial_Sword1 Tutorial_End2";
		const string SoundNames = "Achievement Buystuff_02 Cheer collectible_chorus collectible_pickup fireball_form fireball_impact fireball_shoot " +
			"general_button_tap jellycube_bits jellycube_killed1 jump_landing jump_takeoff knight_death_jellycube1 knight_death_lava knight_death_wall " +
			"knight_impact lightningpotcharge lightningpotrelease mana_crystal mana_madness_pulse mimic_chew_burp mimic_chomp obstacle_smash pause " +
			"potion_drink potion_undrink rampage_ending_pulse shield_bash1 shield_pickup slide treasure_chest twitterbug_splat twitterbug_wing_flap " +
			"weapon_pickup weapon_swing:1-2 knight_chomp meaty_chomp:1-3 gork_death:1-3 coin_pickup gem_pickup";

		static void BuildAudio(GameObject go) {
			AudioManager am = knight.audioManager = Add<AudioManager>(go);
			am.SoundClips = Clips(SoundNames, 0.5f);
			am.VoiceClips = Clips(VoiceNames, 2f);
			am.MusicAudioSource = Audio(go, "dungeon_music", 120f);
			am.VoiceAudioSource = Add<AudioSource>(go);
		}
		static List<AudioClip> Clips(string names, float length) {
			List<AudioClip> clips = new List<AudioClip>();
			foreach (string token in names.Split(' ')) {
				string[] p = token.Split(':');
				if (p.Length == 1) { clips.Add(new AudioClip(token, length)); continue; }
				string[] range = p[1].Split('-');
				for (int i = int.Parse(range[0]); i <= int.Parse(range[1]); i++) clips.Add(new AudioClip(p[0] + i, length));
			}
			return clips;
		}
	}
}
