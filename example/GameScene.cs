// The game scene's world: the managers with their content lists, the services, the cameras, the knight and the starting area.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	internal static partial class Scenes {
		// Set by the program's options before the game scene loads: the debug keys' inspector flag, the pickup rules' flag that
		// places a collectible wherever a pickup may go, the Facebook web build (its store and cloud save talk to the server
		// stand-in), an A/B test's length.
		internal static bool DebugKeys, CollectibleSpam, FacebookBuild;
		/// <summary>
		/// A value above 0 turns FOV testing on for that many seconds. Start's default of 0 leaves
		/// it off.
		/// </summary>
		internal static float ABTestSeconds;

		// The scene objects that other parts of the scene refer to.
		static GameMaster master;
		static Character knight;
		static GameCamera gameCamera;
		static MenuGUICamera menuCamera;
		static InputManager inputManager;
		static PathMaster pathMaster;
		static PotionManager potionManager;
		static TutorialManager tutorialManager;
		static AchievementManager achievementManager;
		static BugController bugController;
		static DialogManager dialogManager;
		static StartingArea startingArea;
		static ProgressManager progressManager;

		// A top-level scene object, made known to the loop at once so that its scripts wake (and start) in the order
		// of these calls, whatever is added to it later.
		static GameObject Root(string name) {
			GameObject go = new GameObject(name);
			go.active = false;
			go.active = true;
			return go;
		}

		static void BuildGame() {
			// The Root calls fix the wake order, starting with AudioManager and ending with
			// AchievementManager.
			GameObject audio = Root("AudioManager"), services = Root("Services"), ab = Root("ABTestManager"), dialogs = Root("DialogManager"),
				ui = Root("UI Root"), progress = Root("ProgressManager"), store = Root("StoreManager"), skins = Root("SkinManager"),
				trinkets = Root("TrinketManager"), potions = Root("PotionManager"), objectives = Root("ObjectiveManager"),
				tutorial = Root("TutorialManager"), gm = Root("GameMaster"), input = Root("InputManager"), pools = Root("PoolManager"),
				gameCam = Root("GameCamera"), menuCam = Root("MenuCamera"), area = Root("StartingArea"), hero = Root("Knight"),
				rules = Root("RuleManager"), path = Root("PathMaster"), achieve = Root("AchievementManager");

			Add<PromotionManager>(services, p => p.W3IEnable = true);
			Add<GarralioNewsManager>(services);
			Add<ScreenWipe>(services);
			Add<HUDFPS>(services);
			Add<TwitterInit>(services, t => t.FacebookEnabled = true);
			Add<TweetPile>(services, t => {
				// Extends the TweetPile's own ExampleString with a hashtag, read inside the lambda
				// from the object being set up.
				t.Tweets = List(t.ExampleString + " #DungeonRun");
				t.Posts = List("I ran {1:#,#} meters and collected {0:#,#} loot!");
				t.TweetURL = "http://game.example";
			});
			Add<ReviewBegManager>(services, r => r.platform = ReviewBegManager.ReviewBegPlatform.GooglePlay);
			Add<EffectsManager>(services, e => e.SmallLavaBurst = Prefab("lava_burst_small"));
			bugController = Add<BugController>(services, b => b.FlyInAfter = List(0.5f, 0.5f, 1f));
			// Turns FOV testing on only when ABTestSeconds is above 0.
			Add<ABTestManager>(ab, a => { a.FOVTesting = ABTestSeconds > 0f; a.TestDurationInSeconds = ABTestSeconds; });

			// Copies the DebugKeys flag, so Game.Start must set it before the loader scene loads.
			master = Add<GameMaster>(gm, g => { g.VersionText = "1.0"; g.DebugKeys = DebugKeys; g.EveryplayEnabled = true; });
			Add<SaveGameState>(gm);
			// The main components are added before the Build calls below, because those calls hand
			// the components to one another.
			knight = Add<Character>(hero);
			gameCamera = Add<GameCamera>(gameCam);
			menuCamera = Add<MenuGUICamera>(menuCam);
			inputManager = Add<InputManager>(input, i => { i.EpicKnight = knight; i.GameMaster = master; });
			dialogManager = Add<DialogManager>(dialogs);
			tutorialManager = Add<TutorialManager>(tutorial);
			achievementManager = Add<AchievementManager>(achieve);
			potionManager = Add<PotionManager>(potions);
			pathMaster = Add<PathMaster>(path);
			startingArea = Add<StartingArea>(area);
			BuildAudio(audio);

			// Builds five named SpawnPool children under the pool manager.
			foreach (string pool in new[] { "TileVisualizations", "PickUps", "SupportBeams", "TreasureTrails", "Loot" }) Child<SpawnPool>(pools, pool);
			BuildProgress(progress);
			BuildStore(store);
			BuildSkins(skins);
			BuildTrinkets(trinkets);
			BuildPotions(potions);
			BuildAchievements(achieve, objectives);
			// BuildStartingArea must come before BuildCameras. It sets the menu camera's ZoomedIn
			// and ZoomedOut transforms, which the zoom tweens in BuildCameras read, as well as the
			// game camera's start.
			BuildStartingArea(area);
			BuildCameras(gameCam, menuCam);
			BuildKnight(hero);
			BuildPath(rules);
			BuildTutorial(tutorial);
			// Both the UI root and the dialog root get a UIRoot before BuildGui fills them.
			Add<UIRoot>(ui);
			Add<UIRoot>(dialogs);
			BuildGui(ui, dialogs);
		}

		// ---- managers and their content ----

		static void BuildProgress(GameObject go) {
			// achievementManager was set earlier in BuildGame, so the progress manager gets the
			// real one.
			progressManager = Add<ProgressManager>(go, p => { p.AchievementManager = achievementManager; p.isFacebook = FacebookBuild; });
		}

		static void BuildStore(GameObject go) {
			StoreManager sm = Add<StoreManager>(go);
			// The Facebook build buys through Facebook, and every other build through Google Play.
			Add<IAPShim>(go, s => s.Mechanism = FacebookBuild ? IAPShim.IAPMechanism.Facebook : IAPShim.IAPMechanism.GooglePlay);
			Add<FBProgressManager>(go);
			Add<FacebookProducts>(go);
			// Gives six levels per chain. Level L costs costs[L - 1], so level 3 costs 4000.
			int[] costs = { 500, 1500, 4000, 10000, 25000, 60000 };
			foreach (UpgradeChain.UpgradeType type in new[] { UpgradeChain.UpgradeType.Weapon, UpgradeChain.UpgradeType.Shield,
					UpgradeChain.UpgradeType.Mana, UpgradeChain.UpgradeType.Rampage, UpgradeChain.UpgradeType.Loot }) {
				UpgradeChain chain = Child<UpgradeChain>(go, type + " Upgrades");
				chain.upgradeType = type;
				for (int i = 0; i < costs.Length; i++) {
					int level = i + 1;
					// Steps are named, for example, "Weapon 3" under "Weapon Upgrades", with the
					// icon "weapon_upgrade_03". The "_0" prefix gives two digits for levels 1 to
					// 9.
					chain.UpgradeSteps.Add(Add<UpgradeStep>(Go(type + " " + level, chain.gameObject), s => {
						s.Description = type + " level " + level;
						s.Cost = costs[level - 1];
						s.IconSprite = type.ToString().ToLower() + "_upgrade_0" + level;
					}));
				}
				sm.UpgradeChains.Add(chain);
			}
			// Loot packs sold on Google Play, then the free rows (like, follow, offer wall).
			object[,] loot = { { "loot_pack_small", "01 Coins Small", 5000, IAPItem.IAPType.Android }, { "loot_pack_medium", "02 Coins Medium", 15000, IAPItem.IAPType.Android },
				{ "loot_pack_large", "03 Coins Large", 40000, IAPItem.IAPType.Android }, { "loot_pack_huge", "04 Coins Huge", 100000, IAPItem.IAPType.Android },
				{ "like_facebook", "Like on Facebook", 1000, IAPItem.IAPType.LikeFacebook }, { "follow_twitter", "Follow on Twitter", 1000, IAPItem.IAPType.FollowTwitter },
				{ "offer_wall", "FreeOffers", 0, IAPItem.IAPType.OfferWall } };
			for (int i = 0; i < loot.GetLength(0); i++) {
				// A per-pass copy, so each lambda reads its own row.
				int n = i;
				sm.LootIAPItems.Add(Add<LootIAPItem>(Go((string)loot[n, 0], go), item => {
					item.Identifier = (string)loot[n, 0]; item.Name = (string)loot[n, 1]; item.LootAmount = (int)loot[n, 2];
					// SortOrder runs 1 to 7 in table order. The bundles take 10 to 12 and the
					// booster 13.
					item.LootItemType = (IAPItem.IAPType)loot[n, 3]; item.SortOrder = n + 1;
				}));
			}
			IAPBundleItem.IAPBundleType[] bundles = { IAPBundleItem.IAPBundleType.PotionBundle, IAPBundleItem.IAPBundleType.TrinketBundle, IAPBundleItem.IAPBundleType.SkinBundle };
			// These are parallel arrays: index n of each belongs to bundles[n].
			string[] bundleIds = { "juice_box", "trinket_bundle", "outfit_bundle" }, bundleNames = { "10 Potion Bundle", "11 Trinket Bundle", "12 Skin Bundle" };
			for (int i = 0; i < bundles.Length; i++) {
				int n = i;
				sm.NonLootIAPItems.Add(Add<IAPBundleItem>(Go(bundleIds[n], go), b => {
					b.BundleType = bundles[n]; b.Identifier = bundleIds[n]; b.Name = bundleNames[n];
					b.LootItemType = IAPItem.IAPType.Android; b.SortOrder = 10 + n;
				}));
			}
			sm.NonLootIAPItems.Add(Add<LootBoosterIAPItem>(Go("loot_booster", go), b => {
				b.Identifier = "loot_booster"; b.Name = "13 Booster"; b.LootItemType = IAPItem.IAPType.Android; b.SortOrder = 13;
			}));
		}

		/// <summary>
		/// Nine bone names. Outfits build their skeletons from this list, and the knight's mesh
		/// looks bones up by it, so bones[i] is the same named bone in both.
		/// </summary>
		static readonly string[] BoneNames = { "Bip01 Pelvis", "Bip01 Spine", "Bip01 Spine1", "Bip01 Neck", "Bip01 Head",
			"Bip01 L Clavicle", "Bip01 L Hand", "Bip01 R Clavicle", "Bip01 R Hand" };

		static void BuildSkins(GameObject go) {
			SkinManager sm = Add<SkinManager>(go);
			string[] names = { "Knight", "Mayor Knight", "Chicken Suit", "Marathon Knight", "Dread Knight" };
			// Costs follow the order of names, so the first outfit, "Knight", costs 0.
			int[] costs = { 0, 20000, 30000, 40000, 50000 };
			// The array is indexed by SkinTypes value, with entry n being the outfit for type n.
			sm.Skins = new SkinnedMeshRenderer[names.Length];
			for (int i = 0; i < names.Length; i++) {
				int n = i;
				// Each outfit is a skinned mesh over a skeleton with the knight's bone names.
				GameObject skin = Prefab("skin_" + (SkinManager.SkinTypes)n);
				SkinnedMeshRenderer r = Add<SkinnedMeshRenderer>(skin);
				// Each outfit gets a new empty mesh and a material named after the prefab.
				r.sharedMesh = new UnityEngine.Mesh();
				r.sharedMesh.name = skin.name + "_mesh";
				r.sharedMaterial = Mat(skin.name);
				// Creates one child per bone name under the outfit prefab, in BoneNames order.
				r.bones = Array.ConvertAll(BoneNames, b => Go(b, skin).transform);
				sm.Skins[n] = r;
				sm.SkinInfo.Add(Add<SkinInfo>(Go(names[n], go), s => {
					s.SkinType = (SkinManager.SkinTypes)n; s.SkinName = names[n]; s.SkinCost = costs[n];
					// The icon is the lowercased enum name. The description reads, for example,
					// "Dress up as the Chicken Suit."
					s.IconSprite = ((SkinManager.SkinTypes)n).ToString().ToLower(); s.SkinDescription = "Dress up as the " + names[n] + ".";
				}));
			}
			sm.MayorHatPrefab = Prefab("mayor_hat");
			Mesh(sm.MayorHatPrefab, "hat");
			sm.MayorMonoclePrefab = Prefab("mayor_monocle");
			Mesh(sm.MayorMonoclePrefab, "monocle");
		}

		static void BuildTrinkets(GameObject go) {
			TrinketManager tm = Add<TrinketManager>(go);
			string[] names = { "Equip-O-Matic", "Pouch O' Potions", "Moon Rock Slippers", "Monkey Paw", "Turkey Bone Amulet", "Crystal Baller", "Armory Key" };
			// Descriptions are parallel to names, and the type is the index cast to TrinketType.
			string[] what = { "Hits may give you a shield or weapon.", "Drink a random potion every 100 meters.", "Jump floatier.",
				"Come back to life after 3,000 and 10,000 meters.", "Rampages last longer.", "Gather weapons and shields in Mana Madness.",
				"Treasure rooms hold weapons and shields." };
			for (int i = 0; i < names.Length; i++) {
				int n = i;
				tm.Trinkets.Add(Add<Trinket>(Go(names[n], go), t => {
					t.Type = (TrinketManager.TrinketType)n; t.Name = names[n]; t.Description = what[n];
					t.IconName = ((TrinketManager.TrinketType)n).ToString().ToLower();
				}));
			}
		}

		static void BuildPotions(GameObject go) {
			PotionManager pm = potionManager;
			pm.PotionMaterial = Mat("potion");
			string[] names = { "Potion of Not Dying", "Potion of Valor", "Potion of Insane Speed", "Potion of Extortion", "Potion of Power",
				"Potion of Fireballs", "Potion of Thunderclaps", "Potion of Mana Metabolism" };
			string[] what = { "Come back once after dying.", "Double the multiplier from every smash.", "Start the run in Mana Madness.",
				"Critters drop triple loot.", "Power-ups come more often.", "Throw fireballs at critters.", "Lightning smashes what is ahead.",
				"Mana Madness needs one crystal less." };
			// Costs are parallel to names and descriptions, one per PotionTypes value in order.
			int[] costs = { 3000, 1500, 2500, 1000, 1500, 2000, 2500, 1000 };
			for (int i = 0; i < names.Length; i++) {
				int n = i;
				pm.Potions.Add(Add<Potion>(Go(names[n], go), p => {
					p.Type = (PotionManager.PotionTypes)n; p.PotionName = names[n]; p.PotionDescription = what[n]; p.Cost = costs[n];
				}));
			}
			pm.ThunderclapExplosion = Prefab("thunderclap_explosion");
			pm.ThunderclapRefresh = Prefab("thunderclap_refresh");
			GameObject clap = Prefab("thunderclap");
			// The thunderclap prefab carries the Thunderclap script, a glow particle child and a
			// sparks child. The sparks child holds one lightning texture and one pivot carrying
			// the bolt mesh.
			pm.ThunderclapEffectPrefab = Add<Thunderclap>(clap);
			Particles(clap, "lightning_glow");
			ThunderSparks sparks = Child<ThunderSparks>(clap, "sparks");
			sparks.LightningTextures.Add(new Texture());
			GameObject pivot = Go("pivot", sparks.gameObject);
			Mesh(pivot, "bolt");
			sparks.Pivots.Add(pivot);
			pm.ThunderclapEffectPrefab.Sparks = sparks;
		}

		// The achievements the scripts name, as (id, name, count to complete, single run, bounty tier).
		static readonly object[,] AchievementTable = {
			{ "A-1", "Adventurer", 500, true, 1 }, { "A-2", "Great Adventurer", 1000, true, 2 }, { "A-3", "Epic Adventurer", 2500, true, 3 }, { "A-4", "Legendary Adventurer", 5000, true, 4 },
			{ "A-5", "Loot Gatherer", 100, true, 1 }, { "A-6", "Loot Hoarder", 250, true, 2 }, { "A-7", "Loot Baron", 500, true, 3 }, { "A-8", "Loot King", 1000, true, 4 },
			{ "A-9", "Score Crusher", 10000, true, 1 }, { "A-10", "Score Smasher", 25000, true, 2 }, { "A-11", "Score Breaker", 50000, true, 3 }, { "A-12", "Score Legend", 100000, true, 4 },
			{ "A-13", "Critter Bopper", 5, true, 1 }, { "A-14", "Critter Basher", 10, true, 2 }, { "A-15", "Critter Crusher", 25, true, 3 },
			{ "A-16", "Crushinator", 5, true, 1 }, { "A-17", "Super Crushinator", 10, true, 2 }, { "A-18", "Mega Crushinator", 25, true, 3 },
			{ "A-19", "Fully Upgraded", 1, false, 0 }, { "A-20", "Mimic Snack", 100, false, 0 }, { "A-21", "Mana Madness", 1, false, 1 },
			{ "A-22", "Wall Hacker", 1, false, 0 }, { "A-23", "Armed to the Teeth", 1, false, 2 }, { "A-24", "Mad Meat", 1, false, 2 },
			{ "A-25", "Fully Loaded", 1, false, 3 }, { "A-27", "Stairway to Heaven", 1, false, 0 }, { "A-28", "Fireballer", 10, false, 0 },
			{ "A-29", "Chicken Dinner", 1, false, 0 }, { "A-30", "Tax Collector", 1000, false, 2 }, { "A-31", "Marathon Man", 10000, false, 0 },
			{ "A-32", "Potion Junkie", 1, false, 0 }, { "A-33", "Power and Valor", 1, false, 0 }, { "A-34", "Need for Speed", 1, false, 0 },
			{ "A-35", "Back from the Dead", 1, false, 1 }, { "A-36", "Multiplier Maximus", 1, false, 2 }, { "A-37", "Multiplier Maximus II", 1, false, 3 },
			{ "A-38", "Multiplier Maximus III", 1, false, 5 }, { "A-39", "Dread Smasher", 100, false, 0 }, { "A-40", "Chug Chug Chug", 3, true, 0 },
			{ "A-41", "Trinket Collector", 1, false, 0 }, { "A-42", "Master Hacker", 1, false, 5 } };

		static void BuildAchievements(GameObject go, GameObject objectives) {
			// Objectives are switched on, and the loop below fills the manager's suggestion list.
			ObjectiveManager om = Add<ObjectiveManager>(objectives, o => o.ObjectivesEnabled = true);
			for (int i = 0; i < AchievementTable.GetLength(0); i++) {
				int n = i;
				// Each achievement object is named by its id. The casts unbox the table's cells,
				// so the bool and int columns must keep those exact types.
				Achievement a = Add<Achievement>(Go((string)AchievementTable[n, 0], go), ach => {
					ach.Identifier = (string)AchievementTable[n, 0]; ach.Name = (string)AchievementTable[n, 1];
					ach.NumberToComplete = (int)AchievementTable[n, 2]; ach.SingleRun = (bool)AchievementTable[n, 3];
					ach.ChallengeTier = (int)AchievementTable[n, 4];
					// "#,0" prints at least one digit. A-2, for example, reads "Great Adventurer:
					// reach 1,000 in one run."
					ach.Description = ach.Name + ": reach " + ach.NumberToComplete.ToString("#,0") + (ach.SingleRun ? " in one run." : ".");
					ach.PostUnlockDescription = ach.Name + " earned!";
					ach.SpriteName = "achievement_" + ach.Identifier;
					// A count of 1, as for A-19, shows no progress in the panel.
					ach.ShowProgressInPanel = ach.NumberToComplete > 1;
				});
				achievementManager.Achievements.Add(a);
				// Only tiers above 0 are suggested as objectives: A-21 (tier 1) is suggested, A-19
				// (tier 0) is not.
				if (a.ChallengeTier > 0) om.AchievementsToSuggest.Add(a);
			}
		}

		// ---- cameras, starting area ----

		static void BuildStartingArea(GameObject go) {
			go.transform.position = new Vector3(0f, 0f, -10f);
			StartingArea sa = startingArea;
			sa.LeftDoor = Go("LeftDoor", go, new Vector3(-2f, 0f, 0f));
			sa.RightDoor = Go("RightDoor", go, new Vector3(2f, 0f, 0f));
			sa.DoorSound = Audio(go, "door_open", 2f);
			sa.MainMesh = Mesh(go, "starting_area");
			sa.CroppedMesh = Mesh(go, "starting_area_cropped");
			// The floor is on FloorLayer, the only layer in the knight's FloorCollideLayers mask.
			Box(Go("floor", go, new Vector3(0f, -0.5f, -10f), FloorLayer), Vector3.zero, new Vector3(20f, 1f, 20f));
			// Where the game camera starts and the menu camera's two poses.
			gameCamera.CameraStartTransform = Go("CameraStart", go, new Vector3(0f, 4f, 2f)).transform;
			menuCamera.ZoomedOutTransform = Go("MenuZoomedOut", go, new Vector3(0f, 6f, -6f)).transform;
			menuCamera.ZoomedInTransform = Go("MenuZoomedIn", go, new Vector3(0f, 3f, -14f)).transform;
		}

		static void BuildCameras(GameObject gameCam, GameObject menuCam) {
			// The game camera shows all but the menu's screens; the menu camera shows those and the dialogs.
			Add<Camera>(gameCam, k => k.cullingMask = ~(1 << MenuLayer));
			Add<UICamera>(gameCam);
			// The menu camera shows only the menu and dialog layers. Game.Screen ORs the masks of
			// the enabled cameras to decide what is on screen.
			Add<Camera>(menuCam, k => k.cullingMask = 1 << MenuLayer | 1 << DialogLayer);
			Add<UICamera>(menuCam);
			MenuGUICamera m = menuCamera;
			m.MainGameCamera = gameCamera;
			// The menu camera gets the game camera and the master.
			m.GameMaster = master;
			// The zoom tweens between the two poses report their ends to MenuGUICamera (ZoomedIn, ZoomedOut).
			m.ZoomInEvent = Tween(menuCam, iTweenEvent.TweenType.MoveTo, "position", m.ZoomedInTransform, "time", 1f, "easetype", "easeInOutSine", "oncomplete", "ZoomedIn");
			m.ZoomOutEvent = Tween(menuCam, iTweenEvent.TweenType.MoveTo, "position", m.ZoomedOutTransform, "time", 1f, "easetype", "easeInOutSine", "oncomplete", "ZoomedOut");
		}

		// ---- the knight ----

		static void BuildKnight(GameObject go) {
			Character c = knight;
			CharacterCollision cc = Add<CharacterCollision>(go);
			Add<LootGrabber>(go);
			c.CharacterStage = Go("CharacterStage", go);
			GameObject viz = c.CharacterVisualization = Go("knight", c.CharacterStage);
			Anim(viz, "run:0.8*", "attack:0.5", "chomp:0.5", "arm_flail:0.5", "shield_bash:0.5", "idle_001:4", "idle_002:4", "idle_003:4",
				"idle_004:4", "idle_005:4", "jump:0.8", "jump_flip:0.8", "slide:0.3", "slide_loop:0.7", "drink:3", "undrink:3.5",
				"wall_death:1.5", "jelly_death*");
			// The rig: Bip01 with the bones the Biped names and the skinned mesh bound to them.
			Biped rig = Add<Biped>(viz);
			// Builds the bone chain Bip01, Pelvis, Spine, Spine1 and Neck, with Head on the neck.
			// Each clavicle sits on the neck with no offset and has a hand 0.6 below it. Every
			// bone has a kinematic rigidbody.
			GameObject bip = Go("Bip01", viz), pelvis = Bone("Bip01 Pelvis", bip, 1f), spine = Bone("Bip01 Spine", pelvis, 0.2f),
				spine1 = Bone("Bip01 Spine1", spine, 0.3f), neck = Bone("Bip01 Neck", spine1, 0.4f), head = Bone("Bip01 Head", neck, 0.2f),
				lcol = Bone("Bip01 L Clavicle", neck, 0f), lhand = Bone("Bip01 L Hand", lcol, -0.6f),
				rcol = Bone("Bip01 R Clavicle", neck, 0f), rhand = Bone("Bip01 R Hand", rcol, -0.6f);
			// Seven of the bones fill the Biped, two of them as its spine array. The neck gets a
			// BodyPart but no Biped field.
			rig.pelvis = Part(pelvis); rig.head = Part(head); rig.leftCollar = Part(lcol); rig.rightCollar = Part(rcol);
			rig.leftHand = Part(lhand); rig.rightHand = Part(rhand); rig.spine = new[] { Part(spine), Part(spine1) };
			Part(neck);
			SkinnedMeshRenderer skin = Child<SkinnedMeshRenderer>(viz, "knight_mesh");
			skin.sharedMaterial = Mat("knight");
			// FindChild finds each of the nine names under Bip01, all of which were built above,
			// so the mesh's bones follow the same order as the outfits'.
			skin.bones = Array.ConvertAll(BoneNames, b => FindChild(bip.transform, b));
			// The focus point is 4 ahead of the knight and 1.5 up; the follow point is 6 behind
			// and 3.5 up. The game camera uses both, as set below.
			c.CameraFocus = Go("CameraFocus", go, new Vector3(0f, 1.5f, 4f));
			c.CameraFollow = Go("CameraFollow", go, new Vector3(0f, 3.5f, -6f));
			c.GameCamera = gameCamera.gameObject;
			c.GUICamera = menuCamera.gameObject;
			c.CharacterCollision = cc;
			c.FloorCollideLayers = 1 << FloorLayer;
			c.Sparks = Particles(viz, "slide_sparks");
			c.Feathers = Particles(viz, "slide_feathers");
			c.ManaLoopSound = Audio(Go("ManaLoop", go), "mana_loop");
			c.RampageLoopSound = Audio(Go("RampageLoop", go), "rampage_loop");
			c.DungeonRunSound = Audio(Go("RunSound", go), "dungeon_run");
			// Two fall-shout clips.
			c.FallShoutSounds = List(new AudioClip("Fall_Shout_01", 1f), new AudioClip("Fall_Shout_02", 1f));
			c.ShadowBlob = Go("ShadowBlob", go);
			Mesh(c.ShadowBlob, "shadow");
			// The character's own trigger (what trap triggers and phrase triggers see) and the ragdoll's.
			c.CharacterTrigger = Prefab("CharacterTrigger", IgnoreRaycast);
			Add<CharTrigger>(c.CharacterTrigger);
			// Per the Unity rule that trigger contacts need a rigidbody, the kinematic rigidbody
			// added next lets this trigger box report contacts without being moved by physics.
			Box(c.CharacterTrigger, Vector3.zero, new Vector3(1f, 1.8f, 1f), true);
			Add<Rigidbody>(c.CharacterTrigger, r => r.isKinematic = true);
			c.RagdollTrigger = Prefab("RagdollTrigger", IgnoreRaycast);
			Add<RagdollAfterEffects>(c.RagdollTrigger);
			// The ragdoll's trigger box starts disabled.
			Box(c.RagdollTrigger, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f), true).enabled = false;
			c.SwordSwingEffect = Prefab("sword_swing");
			c.SwordCoinBurst = Prefab("sword_coin_burst");
			Add<SwordCoinBurst>(c.SwordCoinBurst, b => {
				b.Coins = Particles(c.SwordCoinBurst, "coins"); b.Gems = Particles(c.SwordCoinBurst, "gems"); b.Gems2 = Particles(c.SwordCoinBurst, "gems2");
			});
			// Five swords and five shields, numbered 01 to 05.
			for (int i = 0; i < 5; i++) {
				c.SwordPrefabs.Add(Held("held_sword_0" + (i + 1)));
				c.ShieldPrefabs.Add(Held("held_shield_0" + (i + 1)));
			}
			// Held in the sword hand like a sword, and dropped like one when the knight dies mid-rampage.
			c.TurkeyLegPrefab = Prefab("turkey_leg");
			Add<Rigidbody>(c.TurkeyLegPrefab, r => r.isKinematic = true);
			Add<TurkeySword>(c.TurkeyLegPrefab, t => {
				t.BaseLeg = Prefab("turkey_leg_whole");
				// The whole leg plus four bitten stages, 01 to 04.
				for (int i = 1; i <= 4; i++) t.Legs.Add(Prefab("turkey_leg_bite_0" + i));
			});
			c.TurkeyDebris = Prefab("turkey_debris");
			// The debris bone's rigidbody keeps the default settings, so unlike the held items it
			// is not kinematic.
			Add<Rigidbody>(Go("bone", c.TurkeyDebris));
			GameObject rampage = Prefab("rampage_vis");
			c.RampageTestPrefab = Add<RampageVis>(rampage, r => { r.EndingVisualization = Particles(rampage, "ending"); r.RampageGlow = Child<Light>(rampage, "glow"); });
			GameObject mana = Prefab("mana_vis");
			c.ManaMadTestPrefab = Add<ManaVis>(mana, m => { m.MainVisualization = Particles(mana, "main"); m.EndingVisualization = Particles(mana, "ending"); });
			c.RezEffect = Prefab("rez_effect");
			c.RezCameraEffect = Prefab("rez_camera_effect");
			c.LavaDeathEffect = Prefab("lava_death");
			c.PotionBottle = Prefab("potion_bottle");
			Mesh(c.PotionBottle, "bottle");
			GameObject fire = Prefab("fireball_potion");
			c.FireballPotion = Add<FireballPotion>(fire);
			// Three fireball particle systems, each with a light child.
			for (int i = 1; i <= 3; i++) {
				ParticleSystem ball = Particles(fire, "fireball_0" + i);
				Child<Light>(ball.gameObject, "light");
				c.FireballPotion.Fireballs.Add(ball);
			}
			GameObject shot = Prefab("fireball_projectile", IgnoreRaycast);
			c.FireballPotion.Projectile = Add<FireballProjectile>(shot, p => p.Explosion = Prefab("fireball_explosion"));
			// The projectile is on IgnoreRaycast, with a rigidbody that gravity does not pull and
			// a 0.5 box collider.
			Add<Rigidbody>(shot, r => r.useGravity = false);
			Box(shot, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f));
			// The cameras follow the knight; the HUD's multiplier (c.UIMult) is set with the GUI.
			gameCamera.ObjectToFollow = c.CameraFollow;
			gameCamera.PointToFocus = c.CameraFocus;
			gameCamera.Char = c;
			cc.CameraFocusPoint = c.CameraFocus.transform;
			cc.GameCamera = gameCamera;
			// The knight's collision checks only SolidLayer.
			cc.CollideLayers = 1 << SolidLayer;
			cc.WallCrackPrefab = Prefab("wall_crack");
			Add<WallCrack>(cc.WallCrackPrefab, w => w.Feathers = Particles(cc.WallCrackPrefab, "feathers"));
		}

		/// <summary>
		/// Offsets the new bone by `up` along y from its parent and gives it a kinematic rigidbody.
		/// </summary>
		static GameObject Bone(string name, GameObject parent, float up) {
			GameObject b = Go(name, parent, new Vector3(0f, up, 0f));
			Add<Rigidbody>(b, r => r.isKinematic = true);
			return b;
		}
		static BodyPart Part(GameObject bone) { return Add<BodyPart>(bone); }
		/// <summary>
		/// Searches depth first, checking the node itself before its children. It returns the first
		/// match, or null when no name matches.
		/// </summary>
		static Transform FindChild(Transform t, string name) {
			if (t.name == name) return t;
			foreach (Transform c in t) { Transform f = FindChild(c, name); if (f != null) return f; }
			return null;
		}
		// A weapon or shield the knight holds (it drops with a rigidbody when he dies).
		static GameObject Held(string name) {
			GameObject p = Prefab(name);
			Mesh(p, name + "_mesh");
			Add<Rigidbody>(p, r => r.isKinematic = true);
			return p;
		}
	}
}
