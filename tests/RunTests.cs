// J02 start a run, J03 run and steer, J04 the path, J05 loot, J06 power-ups, J07 smashing, through the example host.
// Runs without the tutorial only meet hazards from the sixth tile; a test that needs something there picks a seeded path.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests {
	static Character Knight { get { return Character.SharedInstance; } }

	// Shifts lane by lane with the arrow keys.
	static void Steer(Play play, Character.Lane lane) {
		while (Knight.CurrentLane != lane) {
			play.Do(lane < Knight.CurrentLane ? "key LeftArrow" : "key RightArrow", "step 1");
			Assert.True(play.Until(() => !Knight.isChangingLanes, 120));
		}
	}

	// The frames a lane shift by key takes.
	static int ShiftFrames(Play play, string key) {
		int n = 1;
		for (play.Do(key, "step 1"); Knight.isChangingLanes && n < 300; n++) play.Do("step 1");
		return n;
	}

	// The lane of a point on the straight start (the path runs along +z there).
	static Character.Lane LaneAt(Vector3 p) {
		return p.x < -1.6f ? Character.Lane.Left : p.x > 1.6f ? Character.Lane.Right : Character.Lane.Middle;
	}

	[Fact]
	public void StartingARunOpensTheDoorsDrinksEquippedPotionsAndLocksInputTwoSeconds() {
		string data;
		using (Play play = new Play().WithoutTutorial()) {
			data = play.Data;
			PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.Valor, 2);
			play.Do("click EquipValor", "step 5");
			Assert.True(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Valor));
			Assert.Contains("EquipValor '2' [x], EquipInsaneSpeed '+' [ ]", play.Screen);
			play.Do("key UpArrow", "step 1");
			Assert.Contains("Start Clicked", play.Log);
			Assert.Equal(GameMaster.GameMode.Running, GameMaster.SharedInstance.CurrentGameMode);
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(1, PotionManager.SharedInstance.GetPotionQuantity(PotionManager.PotionTypes.Valor));
			// The start key itself is used up, and for two seconds the keys do nothing.
			Assert.Equal(InputManager.InputIntention.None, InputManager.SharedInstance.Intent);
			play.Do("step 60", "key LeftArrow", "step 30");
			Assert.Equal(Character.Lane.Middle, Knight.CurrentLane);
			Assert.True(StartingArea.SharedInstance.RightDoor.transform.eulerAngles.y > 45f);
			play.Do("step 40", "key LeftArrow", "step 60");
			Assert.Equal(Character.Lane.Left, Knight.CurrentLane);
			// The starting area's touch targets stay behind as the camera runs on.
			play.Do("click MenuButton");
			Assert.Contains("Nothing to touch named 'MenuButton'.", play.Log);
			Assert.Equal(GameMaster.GameMode.Running, GameMaster.SharedInstance.CurrentGameMode);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
		// The drunk potion stays drunk on the next start.
		using (Play again = new Play(data))
			Assert.Equal(1, PotionManager.SharedInstance.GetPotionQuantity(PotionManager.PotionTypes.Valor));
	}

	[Fact]
	public void KeysAndSwipesShiftLanesJumpAndSlide() {
		using (Play play = new Play().WithoutTutorial()) {
			play.Do("click StartButton", "step 125", "key LeftArrow", "step 1");
			Assert.True(play.Until(() => !Knight.isChangingLanes, 120));
			Assert.Contains("knight: left lane", play.Screen);
			Assert.True(Knight.CharacterStage.transform.position.x < -3f);
			play.Do("swipe right", "step 1");
			Assert.True(play.Until(() => !Knight.isChangingLanes, 120));
			Assert.Equal(Character.Lane.Middle, Knight.CurrentLane);
			Assert.Equal(0f, Knight.CharacterStage.transform.position.x, 2);
			// A jump rises off the floor and lands; a slide lasts its second.
			play.Do("key UpArrow", "step 20");
			Assert.Contains("knight: middle lane, ", play.Screen);
			Assert.EndsWith(" m, jumping", play.Screen.Split('\n')[1]);
			Assert.True(Knight.HeightAboveGround > 2f);
			Assert.True(play.Until(() => !Knight.IsJumping(), 60));
			play.Do("swipe down", "step 1");
			Assert.Contains(" m, sliding", play.Screen);
			Assert.True(play.Until(() => !Knight.isSliding(), 70));
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	// Starts the first (tutorial) run and jumps over its spikes.
	static void OverTheFirstSpikes(Play play) {
		play.Do("click StartButton");
		Assert.True(play.Until(() => Knight.transform.position.z >= 329f, 2000));
		play.Do("key UpArrow");
	}

	// Issue 5: on the first run's right turn the turn key, pressed on arrival, turns the knight only where its step passes
	// the tile's first row of lane nodes; the row picks the lane it comes out in.
	[Fact]
	public void ATurnIsTakenOnlyWhereTheStepPassesATurnTilesNodes() {
		using (Play play = new Play()) {
			OverTheFirstSpikes(play);
			Assert.True(play.Until(() => Knight.currentTile != null && Knight.currentTile.TileClass == PathTile.TileClassification.RTurn, 600));
			PathTile turn = Knight.currentTile;
			Vector3 centre = turn.transform.position;
			play.Do("key RightArrow");
			float row = centre.z - Knight.LaneWidth;
			while (Knight.transform.forward.z > 0.5f) {
				Assert.True(Knight.CharacterStage.transform.position.z < row + 0.6f, "ran past the node row without turning");
				play.Do("step 1");
			}
			Assert.True(Knight.transform.forward.x > 0.99f);
			Assert.Equal(Character.Lane.Right, Knight.CurrentLane);
			Assert.Equal(centre.z, Knight.transform.position.z, 2);
			Assert.Equal(row, Knight.CharacterStage.transform.position.z, 2);
			Assert.True(turn.TurnPerformed);
			// Then the left turn, swiped from the middle lane, comes out in the left lane of the new way.
			play.Do("key LeftArrow");
			Assert.True(play.Until(() => Knight.currentTile != null && Knight.currentTile.TileClass == PathTile.TileClassification.LTurn, 400));
			play.Do("swipe left");
			Assert.True(play.Until(() => Knight.transform.forward.z > 0.99f, 60));
			Assert.Equal(Character.Lane.Left, Knight.CurrentLane);
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	static bool InPool(string pool, Transform t, bool despawned) {
		return PoolManager.Pools[pool].prefabPools.Exists(p => (despawned ? p.despawned : p.spawned).Contains(t));
	}

	// J04, and issue 3: a pickup PickUpRuleManager spawned from the PickUps pool goes back to it with its tile.
	[Fact]
	public void ThePathGrowsAheadAndPassedTilesGoBackToThePools() {
		using (Play play = new Play().WithoutTutorial(wish: t => t.Count == 6 && t[3].pickup != null && t[5].TileClass == PathTile.TileClassification.Obstacle)) {
			List<PathTile> tiles = PathMaster.SharedInstance.AllTiles;
			List<PathTile> start = new List<PathTile>(tiles);
			PathTile first = tiles[0], third = tiles[3];
			Transform pickup = third.pickup.transform, viz = third.Visualization.transform;
			Assert.True(InPool("PickUps", pickup, false));
			Assert.True(InPool("TileVisualizations", viz, false));
			// Run in a side lane clear of the pickup and of the barrels in the middle, which the run's view shows.
			play.Do("click StartButton", "step 125");
			Assert.Matches("[0-9]+ m: obstacle\n    middle: obstacle barrels", play.Screen);
			Steer(play, LaneAt(pickup.position) == Character.Lane.Left ? Character.Lane.Right : Character.Lane.Left);
			Assert.True(play.Until(() => !tiles.Contains(third), 1000));
			Assert.True(first == null && third == null);
			Assert.False(viz.gameObject.active);
			Assert.True(InPool("TileVisualizations", viz, true));
			Assert.False(pickup.gameObject.active);
			Assert.True(InPool("PickUps", pickup, true));
			// Tiles were laid ahead as the knight arrived, reaching well past it.
			Assert.True(tiles.FindAll(t => !start.Contains(t)).Count >= 3);
			Assert.True(tiles.Exists(t => t.transform.position.z > Knight.transform.position.z + 50f));
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	static bool OneLaneTrail(PathTile t) {
		return t.TreasureTrail != null && t.TreasureTrail.startLane == t.TreasureTrail.endLane;
	}

	[Fact]
	public void LootAlongTheKnightsLaneIsGrabbedAndCounted() {
		using (Play play = new Play().WithoutTutorial(wish: t => t.Count == 6 && OneLaneTrail(t[1]) && OneLaneTrail(t[2]) && t[1].TreasureTrail.startLane == t[2].TreasureTrail.startLane)) {
			List<PathTile> tiles = PathMaster.SharedInstance.AllTiles;
			TreasureTrail[] trails = { tiles[1].TreasureTrail, tiles[2].TreasureTrail };
			List<Loot> loot = new List<Loot>(trails[0].GetComponentsInChildren<Loot>());
			loot.AddRange(trails[1].GetComponentsInChildren<Loot>());
			int value = 0;
			foreach (Loot l in loot) value += l.lootValue;
			Assert.True(loot.Count >= 4);
			play.Do("click StartButton", "step 125");
			Steer(play, trails[0].startLane);
			Assert.True(play.Until(() => Knight.transform.position.z > 50f, 900));
			Assert.Equal(value, Knight.lootCollected);
			Assert.Contains("Coins: " + value, play.Screen);
			// Grabbed loot went back to the Loot pool: the trails hold none.
			Assert.Empty(trails[0].GetComponentsInChildren<Loot>());
			Assert.Empty(trails[1].GetComponentsInChildren<Loot>());
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	static bool FloorPickup<T>(PathTile t) where T : Component {
		return t.pickup != null && t.pickup.GetComponent<T>() != null && t.pickup.transform.position.y < 1f;
	}

	// Runs through a pickup lying on the floor: into its lane, then on until the knight is past it.
	static void RunThrough(Play play, GameObject pickup) {
		Vector3 at = pickup.transform.position;
		Steer(play, LaneAt(at));
		Assert.True(play.Until(() => Knight.transform.position.z > at.z + 1f, 900));
	}

	[Fact]
	public void RunningIntoASwordAndAManaCrystalArmsAndCharges() {
		using (Play play = new Play().WithoutTutorial(wish: t => t.Count == 6 && FloorPickup<Sword>(t[3]) && FloorPickup<ManaCrystal>(t[5])
				&& LaneAt(t[5].pickup.transform.position) != Character.Lane.Middle)) {
			List<PathTile> tiles = PathMaster.SharedInstance.AllTiles;
			GameObject sword = tiles[3].pickup, crystal = tiles[5].pickup;
			play.Do("click StartButton", "step 125");
			RunThrough(play, sword);
			Assert.True(Knight.HasSword());
			Assert.Equal(StoreManager.GetSwordSwings(), Knight.SwordBlocks);
			Assert.False(sword.active);
			Assert.True(InPool("PickUps", sword.transform, true));
			RunThrough(play, crystal);
			Assert.Equal(1, Knight.ManaCount);
			Assert.False(crystal.active);
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	[Fact]
	public void AShieldSmashesTheFirstObstacleOrTrapAndScores() {
		using (Play play = new Play().WithoutTutorial(wish: t => t.Count == 6 && FloorPickup<Shield>(t[3]) && (t[5].TileClass == PathTile.TileClassification.Obstacle
				|| t[5].Visualization.VizTrapType == PathTile.GeneralTrapType.SpikeTrap))) {
			PathTile hazard = PathMaster.SharedInstance.AllTiles[5];
			AbstractDestroyable[] smashable = hazard.Visualization.GetComponentsInChildren<AbstractDestroyable>();
			play.Do("click StartButton", "step 125");
			RunThrough(play, PathMaster.SharedInstance.AllTiles[3].pickup);
			int blocks = Knight.ShieldBlocks;
			Assert.Equal(StoreManager.GetShieldBlocks(), blocks);
			Steer(play, Character.Lane.Middle);
			Assert.True(play.Until(() => Knight.transform.position.z > hazard.transform.position.z + 5f, 900));
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(blocks - 1, Knight.ShieldBlocks);
			Assert.Equal(1, Knight.ObstaclesSmashed);
			Assert.Contains(smashable, d => !d.gameObject.active);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	[Fact]
	public void AJumpForTheTurkeyLegStartsARampageThatSmashesAndMultiplies() {
		using (Play play = new Play().WithoutTutorial(wish: t => t.Count == 6 && t[3].pickup != null && t[3].pickup.GetComponent<Rampage>() != null
				&& t[5].TileClass == PathTile.TileClassification.Obstacle)) {
			GameObject leg = PathMaster.SharedInstance.AllTiles[3].pickup;
			Vector3 at = leg.transform.position;
			Assert.True(at.y > 3f);	// out of reach but for a jump
			play.Do("click StartButton", "step 125");
			Steer(play, LaneAt(at));
			Assert.True(play.Until(() => Knight.transform.position.z > at.z - 9f, 900));
			play.Do("key UpArrow");
			Assert.True(play.Until(() => Knight.transform.position.z > at.z + 1f, 120));
			Assert.True(Knight.IsRampaging());
			Assert.False(leg.active);
			Assert.Equal(StoreManager.GetRampageMultiplier(), Knight.ScoreMultiplier);
			// The barrels in the middle go down to the rampage, shield or not.
			Steer(play, Character.Lane.Middle);
			Assert.True(play.Until(() => Knight.transform.position.z > 105f, 600));
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(1, Knight.ObstaclesSmashed);
			// The smash's multiplier gain is scaled by the rampage's too.
			Assert.Equal(2 * StoreManager.GetRampageMultiplier(), Knight.ScoreMultiplier);
			// Its label flashes with the gain and is back to its size within half a second.
			Assert.True(play.Until(() => Knight.UIMult.IndicatorLabel.transform.localScale == Knight.UIMult.BaseScale, 30));
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	// The fireball potion shoots the critter ahead (here a mimic ending a treasure trail) before the knight gets to it.
	[Fact]
	public void AFireballDestroysTheCritterAhead() {
		using (Play play = new Play(debugKeys: true).WithoutTutorial(wish: t => t.Count == 6 && t[2].TreasureTrail != null && t[2].TreasureTrail.GetComponentInChildren<Mimic>() != null)) {
			Mimic mimic = PathMaster.SharedInstance.AllTiles[2].TreasureTrail.GetComponentInChildren<Mimic>();
			float z = mimic.transform.position.z;
			play.Do("key F", "click EquipFireball", "click StartButton");	// F: the debug key's potion
			Assert.True(play.Until(() => !mimic.gameObject.active || Knight.transform.position.z > z, 1500));
			Assert.False(mimic.gameObject.active);
			Assert.True(Knight.transform.position.z < z - 2f);
			Assert.Equal(1, Knight.CrittersKilled);
			Assert.Contains("Fireball charges: 2", play.Log);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	// Four crystals (the debug key's, to be quick) bring Mana Madness, which takes the first run's turns by itself.
	[Fact]
	public void ManaMadnessTakesTheTurnsByItself() {
		using (Play play = new Play()) {
			OverTheFirstSpikes(play);
			Assert.True(play.Until(() => !Knight.IsJumping(), 200));
			int shift = ShiftFrames(play, "key RightArrow");
			ShiftFrames(play, "key LeftArrow");
			Assert.True(play.Until(() => Knight.transform.position.z >= 440f, 600));
			GameMaster.SharedInstance.DebugKeys = true;
			play.Do("key M", "key M", "key M");
			Assert.False(Knight.ManaMad);
			Assert.Contains("ManaCrystals: 3 of 4 lit", play.Screen);
			play.Do("key M", "step 1");
			Assert.True(Knight.ManaMad);
			Assert.True(play.Until(() => Knight.transform.forward.x > 0.99f, 200));
			Assert.True(play.Until(() => Knight.transform.forward.z > 0.99f, 400));
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			// When the madness is over, a lane shift is as quick as before it.
			Assert.True(play.Until(() => !Knight.ManaMad, 3000));
			Assert.True(ShiftFrames(play, Knight.CurrentLane == Character.Lane.Left ? "key RightArrow" : "key LeftArrow") <= shift);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}
}
