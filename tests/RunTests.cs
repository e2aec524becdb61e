// J02 start a run, J03 run and steer, J04 the path, J05 loot, J06 power-ups, J07 smashing, through the example host.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests {
	static Character Knight { get { return Character.SharedInstance; } }

	// A player who turned the tutorial off in the options, back at the start. With a wish, the option is turned on and off
	// again (each turn-off lays a new path) on seeds 1, 2, ... until the first tiles hold what the test needs.
	static Play Veteran(Func<List<PathTile>, bool> wish = null) {
		Play play = new Play();
		play.Do("click MenuButton", "step 120", "click OptionsButton", "step 30", "click TutorialCheck", "step 5");
		for (int seed = 1; wish != null && !wish(PathMaster.SharedInstance.AllTiles); seed++) {
			Assert.True(seed < 300, "no path fits");
			play.Do("click TutorialCheck");
			UnityEngine.Random.InitState(seed);
			play.Do("click TutorialCheck");
		}
		play.Do("click BackButton", "step 30", "click PlayButton", "step 120");
		Assert.False(TutorialManager.SharedInstance.TutorialMode);
		return play;
	}

	// Steps until done holds (true) or max frames pass (false).
	static bool RunUntil(Play play, Func<bool> done, int max) {
		for (int i = 0; i < max; i++) {
			if (done()) return true;
			play.Do("step 1");
		}
		return done();
	}

	// Shifts lane by lane with the arrow keys.
	static void Steer(Play play, Character.Lane lane) {
		while (Knight.CurrentLane != lane) {
			play.Do(lane < Knight.CurrentLane ? "key LeftArrow" : "key RightArrow", "step 1");
			Assert.True(RunUntil(play, () => !Knight.isChangingLanes, 120));
		}
	}

	// The lane of a point on the straight start (the path runs along +z there).
	static Character.Lane LaneAt(Vector3 p) {
		return p.x < -1.6f ? Character.Lane.Left : p.x > 1.6f ? Character.Lane.Right : Character.Lane.Middle;
	}

	[Fact]
	public void StartingARunOpensTheDoorsDrinksEquippedPotionsAndLocksInputTwoSeconds() {
		string data;
		using (Play play = Veteran()) {
			data = play.Data;
			PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.Valor, 2);
			play.Do("click EquipValor", "step 5");
			Assert.True(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Valor));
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
		}
		// The drunk potion stays drunk on the next start.
		using (Play again = new Play(data))
			Assert.Equal(1, PotionManager.SharedInstance.GetPotionQuantity(PotionManager.PotionTypes.Valor));
	}

	[Fact]
	public void KeysAndSwipesShiftLanesJumpAndSlide() {
		using (Play play = Veteran()) {
			play.Do("click StartButton", "step 125", "key LeftArrow", "step 1");
			Assert.True(RunUntil(play, () => !Knight.isChangingLanes, 120));
			Assert.Equal(Character.Lane.Left, Knight.CurrentLane);
			Assert.True(Knight.CharacterStage.transform.position.x < -3f);
			play.Do("swipe right", "step 1");
			Assert.True(RunUntil(play, () => !Knight.isChangingLanes, 120));
			Assert.Equal(Character.Lane.Middle, Knight.CurrentLane);
			Assert.Equal(0f, Knight.CharacterStage.transform.position.x, 2);
			// A jump rises off the floor and lands; a slide lasts its second.
			play.Do("key UpArrow", "step 20");
			Assert.True(Knight.IsJumping());
			Assert.True(Knight.HeightAboveGround > 2f);
			Assert.True(RunUntil(play, () => !Knight.IsJumping(), 60));
			play.Do("swipe down", "step 1");
			Assert.True(Knight.isSliding());
			Assert.True(RunUntil(play, () => !Knight.isSliding(), 70));
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
			Assert.Equal(0, Debug.s_ErrorCount);
		}
	}

	// Issue 5: on the first run's right turn the turn key, pressed on arrival, turns the knight only where its step passes
	// the tile's first row of lane nodes; the row picks the lane it comes out in.
	[Fact]
	public void ATurnIsTakenOnlyWhereTheStepPassesATurnTilesNodes() {
		using (Play play = new Play()) {
			play.Do("click StartButton");
			Assert.True(RunUntil(play, () => Knight.transform.position.z >= 329f, 2000));
			play.Do("key UpArrow");	// over the spikes
			Assert.True(RunUntil(play, () => Knight.currentTile != null && Knight.currentTile.TileClass == PathTile.TileClassification.RTurn, 600));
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
			Assert.True(RunUntil(play, () => Knight.currentTile != null && Knight.currentTile.TileClass == PathTile.TileClassification.LTurn, 400));
			play.Do("swipe left");
			Assert.True(RunUntil(play, () => Knight.transform.forward.z > 0.99f, 60));
			Assert.Equal(Character.Lane.Left, Knight.CurrentLane);
			Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
		}
	}
}
