// J08 traps and death, J09 revive, J10 score and records, J11 end of run, J12 rare collectibles, J14 achievements and bounties,
// J19 potion and trinket effects, J29 tutorial, J20 daily free potion, J39 review request, through the example host.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DeathTests {
	static Character Knight { get { return Character.SharedInstance; } }
	static GameMaster.GameMode Mode { get { return GameMaster.SharedInstance.CurrentGameMode; } }
	static Progress Store { get { return ProgressManager.SharedInstance.GetProgressStore(); } }
	static bool Dead() { return Knight.IsDead(); }

	// Runs with no steering until the knight dies for good, then waits for the game-over screen's auto restart.
	static void RunToGameOverScreen(Play p) {
		p.Do("click StartButton");
		Assert.True(p.Until(() => Mode == GameMaster.GameMode.GameOver, 4000));
		Assert.True(p.Until(() => Mode == GameMaster.GameMode.Menu, 400));
		p.Do("step 90");
	}

	[Fact]
	public void TheTutorialsSpikeTrapRisesAndKillsTheKnightWhoDoesNotJump() {
		using (Play play = new Play()) {
			play.Do("click StartButton");
			Assert.True(play.Until(Dead));
			Spikes spikes = Knight.currentTile.Visualization.GetComponentInChildren<Spikes>();
			Assert.NotNull(spikes);
			Assert.True(spikes.Deployed || spikes.Deploying);
			Assert.Contains("DIE!", play.Log);
			Assert.Equal(GameMaster.GameMode.GameOver, Mode);
			Assert.True(Knight.RagDollBase.GetComponent<Collider>().enabled);
		}
	}

	// The sixth tile of a seeded path is the lava pit (middle lane), or the portcullis across all lanes.
	static bool Lava(List<PathTile> t) { return t.Count == 6 && t[5].Visualization.name.Contains("lava"); }
	static bool Portcullis(List<PathTile> t) { return t.Count == 6 && t[5].Visualization.VizTrapType == PathTile.GeneralTrapType.Portcullis; }

	[Fact]
	public void AKnightRunningIntoTheLavaPitFallsIntoTheLavaAndDiesWhileAJumpClearsIt() {
		foreach (bool jump in new[] { true, false }) {
			using (Play play = new Play().WithoutTutorial(wish: Lava)) {
				TileVisualization pit = PathMaster.SharedInstance.AllTiles[5].Visualization;
				float z = pit.transform.position.z;
				play.Do("click StartButton");
				Assert.True(play.Until(() => Knight.transform.position.z > z - 7f, 1200));
				if (jump) {
					play.Do("key UpArrow");
					Assert.True(play.Until(() => Knight.transform.position.z > z + 20f, 120));
					Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
					Assert.Equal(0f, Knight.transform.position.y, 1);
					continue;
				}
				Assert.True(play.Until(Dead, 120));
				Assert.True(Knight.transform.position.y < -11f);
				Assert.True(pit.GetComponentInChildren<LavaTrigger>().Exploded);
				Assert.Contains("DIE!", play.Log);
				Assert.Equal(GameMaster.GameMode.GameOver, Mode);
			}
		}
	}

	[Fact]
	public void TheDroppedPortcullisKillsTheKnightWhoRunsUnderItUnlessHeSlidesOrAShieldSmashesIt() {
		foreach (string way in new[] { "shield", "slide", "run" }) {
			using (Play play = new Play(debugKeys: true).WithoutTutorial(wish: Portcullis)) {
				PortcullisMove gate = PathMaster.SharedInstance.AllTiles[5].Visualization.GetComponentInChildren<PortcullisMove>();
				float z = gate.transform.position.z;
				play.Do("click StartButton", way == "shield" ? "key T" : "step 1");	// T: the debug key's shield
				// The gate's fall is timed for a knight at full speed; from the start he reaches it only after some 200 m.
				Knight.CurrentRunSpeed = Knight.RunSpeed;
				if (way == "slide") {
					Assert.True(play.Until(() => Knight.transform.position.z > z - 9f, 1200));
					play.Do("key DownArrow");
				}
				Assert.True(play.Until(() => Dead() || Knight.transform.position.z > z + 5f, 1200));
				Assert.True(gate.transform.localPosition.y < 8f);
				Assert.Equal(way == "run", Dead());
				Assert.Equal(way == "shield", !gate.gameObject.active);
				if (way != "run") continue;
				Assert.True(Knight.transform.position.z > z - 3f);
				Assert.Contains("DIE!", play.Log);
				Assert.Equal(GameMaster.GameMode.GameOver, Mode);
			}
		}
	}

	[Fact]
	public void ADeathPastATurnWithTheNotDyingPotionRevivesTheKnightOnce() {
		for (int seed = 30; ; seed++) {
			using (Play play = new Play(debugKeys: true).WithoutTutorial(seed)) {
				play.Do("key L", "click StartButton");	// Not Dying equipped
				Assert.True(play.Until(Dead));
				// The seeded paths differ: one where the knight gets past the first hazard and runs off a turn (no tile ahead) is wanted
				// (on the seeds below 30 it dies before any turn).
				if (Knight.nextTile != null && seed < 40) continue;
				Assert.Null(Knight.nextTile);
				play.Do("step 200");
				Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
				Assert.Equal(GameMaster.GameMode.Running, Mode);
				Assert.False(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.NotDying));
				Assert.True(ProgressManager.SharedInstance.AchievementIsComplete("A-35"));
				// The potion was the one source: the next death ends the run.
				float revivedAt = Knight.distanceTraveled;
				Assert.True(play.Until(() => Mode == GameMaster.GameMode.GameOver, 4000));
				Assert.True(Knight.distanceTraveled > revivedAt);
				Assert.Equal(Character.CharacterMode.Dead, Knight.Mode);
				return;
			}
		}
	}

	[Fact]
	public void BeatingTheStoredRecordsShowsBannersAndTheEndOfRunSavesTheNewRecords() {
		string data;
		int score;
		using (Play play = new Play(debugKeys: true).WithoutTutorial()) {
			data = play.Data;
			Store.HighScore = 1501; Store.HighestDistance = 201;	// an earlier run's records
			// Insane Speed starts the run in Mana Madness; Not Dying brings the knight back once.
			play.Do("key J", "click EquipInsaneSpeed", "key L", "click StartButton");
			UILabel banner = MidRunAchievement.SharedInstance.mypanel.NameLabel;
			Assert.True(play.Until(() => banner.text == "NEW BEST DISTANCE!", 2000));
			Assert.Contains("You beat your best distance of 201!", play.Screen);
			Assert.True(play.Until(() => banner.text == "NEW HIGH SCORE!", 2000));
			Assert.Contains("You beat your high score of 1501!", play.Screen);
			Assert.True(Knight.Score >= 2.5f * Knight.distanceTraveled);
			Assert.True(play.Until(() => Mode == GameMaster.GameMode.GameOver, 3000));
			score = Knight.Score;
			int distance = (int)Knight.distanceTraveled;
			play.Do("step 130", "key Return", "step 5");
			Assert.Equal(score, Store.HighScore);
			Assert.Equal(distance, Store.HighestDistance);
		}
		using (new Play(data)) Assert.Equal(score, Store.HighScore);
	}

	[Fact]
	public void ReturnAfterDeathShowsTheRunsResultsAndRunAgainStartsAnother() {
		using (Play play = new Play().WithoutTutorial()) {
			play.Do("click StartButton");
			Assert.True(play.Until(() => Mode == GameMaster.GameMode.GameOver));
			play.Do("key Return", "step 5");	// too soon: a restart is allowed after 2 s
			Assert.Equal(GameMaster.GameMode.GameOver, Mode);
			play.Do("step 120", "key Return", "step 150");
			Assert.Equal(GameMaster.GameMode.Menu, Mode);
			Assert.Contains("RunScore: " + Store.HighScore.ToString("#,0"), play.Screen);
			Assert.Contains("RunLoot: " + Store.CurrentLoot, play.Screen);
			play.Do("click RunAgainButton", "step 120");
			Assert.Equal(GameMaster.GameMode.Staging, Mode);
			Assert.Equal(Character.CharacterMode.Hold, Knight.Mode);
			// The second run's end shows its own results, not the first's.
			play.Do("click Woohoo!", "click StartButton");	// the first run of the day's free potion
			Assert.True(play.Until(() => Mode == GameMaster.GameMode.GameOver));
			int score = Knight.Score, distance = (int)Knight.distanceTraveled, loot = Knight.lootCollected;
			play.Do("step 130", "key Return", "step 150");
			Assert.Contains("RunScore: " + score.ToString("#,0"), play.Screen);
			Assert.Contains("RunDistance: " + distance.ToString("#,0") + "m", play.Screen);
			Assert.Contains("RunLoot: " + loot.ToString("#,0"), play.Screen);
		}
	}

	[Fact]
	public void AfterARunWithNoPromotionTheReviewPromptIsAsked() {
		using (Play play = new Play().WithoutTutorial()) {
			Assert.DoesNotContain("review request", play.Log);
			RunToGameOverScreen(play);
			Assert.Contains("review request \"Tell Us What You Think!\"", play.Log);
		}
	}

	[Fact]
	public void TheFirstRunOfTheDayGivesAFreePotionOnce() {
		using (Play play = new Play().WithoutTutorial()) {
			Assert.DoesNotContain("First run of the day!", play.Screen);
			RunToGameOverScreen(play);
			play.Do("click RunAgainButton", "step 120");
			Assert.Contains("First run of the day!", play.Screen);
			int before = 0;
			foreach (PotionManager.PotionTypes t in Enum.GetValues(typeof(PotionManager.PotionTypes))) before += PotionManager.SharedInstance.GetPotionQuantity(t);
			play.Do("click Woohoo!", "step 5");
			int after = 0;
			foreach (PotionManager.PotionTypes t in Enum.GetValues(typeof(PotionManager.PotionTypes))) after += PotionManager.SharedInstance.GetPotionQuantity(t);
			Assert.Equal(before + 1, after);
			Assert.DoesNotContain("First run of the day!", play.Screen);
			RunToGameOverScreen(play);
			play.Do("click RunAgainButton", "step 120");
			Assert.DoesNotContain("First run of the day!", play.Screen);
		}
	}

	// A collectible floats over its slot and bobs; the knight running in its lane takes it even at the top of the bob, above his head.
	[Fact]
	public void ACollectibleInTheKnightsLaneIsTakenAtTheTopOfItsBob() {
		Func<List<PathTile>, GameObject> middle = t => t.GetRange(1, 4).Find(p => p.collectible != null && Math.Abs(p.collectible.transform.position.x) < 1f)?.collectible;
		using (Play play = new Play(collectibleSpam: true).WithoutTutorial(wish: t => t.Count == 6 && middle(t) != null)) {
			GameObject collectible = middle(PathMaster.SharedInstance.AllTiles);
			float z = collectible.transform.position.z, height = 0f;
			play.Do("click StartButton");
			Assert.True(play.Until(() => {
				if (collectible.active) height = collectible.transform.position.y;
				return Knight.transform.position.z > z + 1f;
			}, 1500));
			Assert.False(collectible.active);
			Assert.Single(Knight.CollectablesThisRun);
			Assert.True(height > 1.75f, "taken at " + height);	// near the top, where a floor pickup's box would pass over the knight
		}
	}

	[Fact]
	public void ARareCollectibleIsPickedUpSavedAndShownAfterTheRun() {
		for (int attempt = 0; ; attempt++) {
			// The host's option sets the rule manager's own debug switch: a collectible wherever a pickup may go (one in 1,000 tiles otherwise).
			using (Play play = new Play(debugKeys: true, collectibleSpam: true).WithoutTutorial()) {
				// Mana Madness (Insane Speed) and a revival (Not Dying) carry the knight further down the random path.
				play.Do("key J", "click EquipInsaneSpeed", "key L", "click StartButton", "step 60");
				Assert.Matches("(left|middle|right): .*collectible [A-Za-z]+ [0-9]+ m", play.Screen);
				// The knight keeps to the middle lane: try again when no collectible lay in it before the run ended.
				play.Until(() => Knight.CollectablesThisRun.Count > 0 || Mode == GameMaster.GameMode.GameOver, 4000);
				if (Knight.CollectablesThisRun.Count == 0 && attempt < 7) continue;
				Assert.NotEmpty(Knight.CollectablesThisRun);
				Collectible.CollectibleType type = Knight.CollectablesThisRun[0];
				Assert.Contains(type, Store.Collectibles);
				Assert.True(CollectibleFanfare.SharedInstance.gameObject.active);
				Assert.True(play.Until(() => Mode == GameMaster.GameMode.GameOver, 4000));
				play.Do("step 130", "key Return", "step 150");
				Assert.Contains("[PostRunFeatsGUI]", play.Screen);
				Assert.DoesNotContain("[GameOverGUI]", play.Screen);
				play.Do("click ContinueButton", "step 30", "click MainMenuButton", "step 30", "click VaultButton", "step 30");
				Assert.Contains("You have found " + Store.Collectibles.Count + " of 12 treasures!", play.Screen);
				return;
			}
		}
	}

	[Fact]
	public void EarnedAchievementsShowMidRunAndTheOfferedBountyPaysItsLoot() {
		// The last bounty left is offered too.
		using (Play play = new Play().WithoutTutorial()) {
			foreach (Achievement a in ObjectiveManager.SharedInstance.AchievementsToSuggest)
				if (a.Identifier != "A-35") ProgressManager.SharedInstance.AddProgressToAchievement(a.Identifier, a.NumberToComplete, false);
			play.Do("click StartButton", "step 1");
			Assert.Equal("A-35", ObjectivePanel.SharedInstance.Objective.Identifier);
		}
		using (Play play = new Play(debugKeys: true).WithoutTutorial()) {
			// A seasoned profile: every bounty done but Mana Madness and Back from the Dead.
			foreach (Achievement a in ObjectiveManager.SharedInstance.AchievementsToSuggest)
				if (a.Identifier != "A-21" && a.Identifier != "A-35") ProgressManager.SharedInstance.AddProgressToAchievement(a.Identifier, a.NumberToComplete, false);
			play.Do("key J", "click EquipInsaneSpeed", "key L", "click StartButton", "step 1");
			Achievement bounty = ObjectivePanel.SharedInstance.Objective;
			Assert.Contains(bounty.Identifier, new[] { "A-21", "A-35" });
			Assert.Contains("Bounty: 100 Loot!", play.Screen);
			UILabel banner = MidRunAchievement.SharedInstance.mypanel.NameLabel;
			// Mana Madness comes at the start, Back from the Dead on the revival; the bounty's banner tells of its reward.
			foreach (string name in new[] { "Mana Madness", "Back from the Dead" }) {
				Assert.True(play.Until(() => banner.text == name, 3000));
				Assert.Equal(name == bounty.Name, play.Screen.Contains("You earned 100 bonus loot!"));
			}
			Assert.True(ProgressManager.SharedInstance.AchievementIsComplete("A-21"));
			Assert.True(ProgressManager.SharedInstance.AchievementIsComplete("A-35"));
			Assert.True(Knight.lootCollected >= 100);
		}
	}

	[Fact]
	public void EquippedPotionsAndThePotionPouchActDuringTheRun() {
		using (Play play = new Play(debugKeys: true).WithoutTutorial()) {
			TrinketManager.SharedInstance.UnlockTrinket(TrinketManager.TrinketType.PouchOPotions);	// bought earlier
			play.Do("key J", "click EquipInsaneSpeed", "click EquipPouchOPotions", "step 2", "click StartButton", "step 60");
			Assert.True(Knight.ManaMad);
			Assert.Equal(0, PotionManager.SharedInstance.GetPotionQuantity(PotionManager.PotionTypes.InsaneSpeed));
			// Every 100 m the pouch has the knight drink one more potion, told on the proc panel.
			Assert.True(play.Until(() => Knight.distanceTraveled >= 100, 2000));
			play.Do("step 2");
			Assert.Matches("Potion of .* Chugged!", play.Screen);
			// The chugged potion joins the equipped one among the potions this run used.
			Assert.Equal(2, TrinketManager.SharedInstance.PotionsUsed.Count);
		}
	}

	static float Distance(PathTile t) {
		Vector3 d = Knight.transform.position - t.transform.position;
		return new Vector2(d.x, d.z).magnitude;
	}

	[Fact]
	public void TheFirstRunIsTheTutorialAndFinishingItIsSaved() {
		string data;
		using (Play play = new Play()) {
			data = play.Data;
			Assert.True(TutorialManager.SharedInstance.TutorialMode);
			play.Do("click StartButton");
			// The player follows the hints: turn at each corner, jump the spikes and the critters met without a sword.
			PathTile turned = null, jumped = null;
			string hintAtTurn = null;
			for (int f = 0; f < 6000 && !ProgressManager.SharedInstance.TutorialComplete(); f++) {
				PathTile cur = Knight.currentTile, next = Knight.nextTile;
				bool left = cur != null && cur.TileClass == PathTile.TileClassification.LTurn, right = cur != null && cur.TileClass == PathTile.TileClassification.RTurn;
				if ((left || right) && cur != turned && Distance(cur) < 4f) {
					turned = cur;
					hintAtTurn = hintAtTurn ?? play.Screen;
					play.Do(left ? "key LeftArrow" : "key RightArrow");
				} else if (next != null && next != cur && next != jumped && Distance(next) < 11f && (next.TileClass == PathTile.TileClassification.Trap ||
						next.TileClass == PathTile.TileClassification.Critter && Knight.SwordBlocks == 0)) {
					jumped = next;
					play.Do("key UpArrow");
				} else play.Do("step 1");
				Assert.False(Knight.IsDead());
			}
			Assert.Contains("Swipe to turn at corners!", hintAtTurn);
			Assert.Contains("playing tutorial phrase", play.Log);
			Assert.Contains("Tutorial complete!", play.Log);
			Assert.False(TutorialManager.SharedInstance.TutorialMode);
		}
		using (new Play(data)) Assert.False(TutorialManager.SharedInstance.TutorialMode);
	}
}
