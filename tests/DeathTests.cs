// J08 traps and death, J09 revive, J10 score and records, J11 end of run, J12 rare collectibles, J14 achievements and bounties,
// J19 potion and trinket effects, J29 tutorial, J20 daily free potion, J39 review request, through the example host.
using System;
using UnityEngine;
using Xunit;

public class DeathTests {
	static Character Knight { get { return Character.SharedInstance; } }
	static GameMaster.GameMode Mode { get { return GameMaster.SharedInstance.CurrentGameMode; } }
	static Progress Store { get { return ProgressManager.SharedInstance.GetProgressStore(); } }
	static bool Dead() { return Knight.IsDead(); }

	// A fresh start with the tutorial switched off in Options, back at the start screen; debugKeys is GameMaster's inspector flag.
	static Play Staged(bool debugKeys = false) {
		Play p = new Play();
		GameMaster.SharedInstance.DebugKeys = debugKeys;
		return p.Do("click MenuButton", "step 120", "click OptionsButton", "step 30", "click TutorialCheck", "step 5",
			"click BackButton", "step 30", "click PlayButton", "step 120");
	}

	// Steps one frame at a time until done holds, at most max frames.
	static bool Until(Play p, Func<bool> done, int max = 3000) {
		for (int i = 0; i < max && !done(); i++) p.Do("step 1");
		return done();
	}

	// Runs with no steering until the knight dies for good, then waits for the game-over screen's auto restart.
	static void RunToGameOverScreen(Play p) {
		p.Do("click StartButton");
		Assert.True(Until(p, () => Mode == GameMaster.GameMode.GameOver, 4000));
		Assert.True(Until(p, () => Mode == GameMaster.GameMode.Menu, 400));
		p.Do("step 90");
	}

	[Fact]
	public void TheTutorialsSpikeTrapRisesAndKillsTheKnightWhoDoesNotJump() {
		using (Play play = new Play()) {
			play.Do("click StartButton");
			Assert.True(Until(play, Dead));
			Spikes spikes = Knight.currentTile.Visualization.GetComponentInChildren<Spikes>();
			Assert.NotNull(spikes);
			Assert.True(spikes.Deployed || spikes.Deploying);
			Assert.Contains("DIE!", play.Log);
			Assert.Equal(GameMaster.GameMode.GameOver, Mode);
			Assert.True(Knight.RagDollBase.GetComponent<Collider>().enabled);
		}
	}

	[Fact]
	public void NotDyingPotionRevivesOnceAlsoAfterRunningPastATurn() {
		for (int attempt = 0; ; attempt++) {
			using (Play play = Staged(true)) {
				play.Do("key L", "click StartButton");
				Assert.True(Until(play, Dead));
				// The path is random: try again until the death is the one past a turn (no tile ahead).
				if (Knight.nextTile != null && attempt < 8) continue;
				Assert.Null(Knight.nextTile);
				play.Do("step 200");
				Assert.Equal(Character.CharacterMode.Run, Knight.Mode);
				Assert.Equal(GameMaster.GameMode.Running, Mode);
				Assert.False(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.NotDying));
				Assert.True(ProgressManager.SharedInstance.AchievementIsComplete("A-35"));
				float revivedAt = Knight.distanceTraveled;
				Assert.True(Until(play, Dead));
				Assert.True(Knight.distanceTraveled > revivedAt);
				play.Do("step 5");
				Assert.Equal(GameMaster.GameMode.GameOver, Mode);
				return;
			}
		}
	}
}
