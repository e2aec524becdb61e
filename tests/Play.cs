// Starts the game as the example host does, on a fresh data folder, and drives it with the host's typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

sealed class Play : IDisposable {
	internal readonly string Data;
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stdout = Console.Out;

	// A start of the game with the host's options; a second start on the same data folder finds what the first saved.
	internal Play(string data = null, bool debugKeys = false, float abTest = 0f, bool facebook = false, bool collectibleSpam = false) {
		Data = data ?? Directory.CreateTempSubdirectory("game").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Data);
		Console.SetOut(log);
		Host.Reset();
		GoogleIAB.ResetState();
		UnityEngine.Random.InitState(1);	// the same path each time
		Example.Game.Start(debugKeys, abTest, facebook, collectibleSpam);
		Do("step 150");
	}

	// Runs the host's commands, one a line; the log and the command output are in Log.
	internal Play Do(params string[] commands) {
		foreach (string c in commands) Example.Game.Command(c, log);
		return this;
	}

	// The player turns the tutorial off in the options, which lays a new path (after seeding the random numbers, when a seed
	// is given), and goes back to the start screen. With a wish, the option is turned on and off again on seeds 1, 2, ...
	// until the first tiles hold what the test needs.
	internal Play WithoutTutorial(int seed = 0, Func<List<PathTile>, bool> wish = null) {
		Do("click MenuButton", "step 120", "click OptionsButton", "step 30");
		if (seed != 0) UnityEngine.Random.InitState(seed);
		Do("click TutorialCheck", "step 5");
		for (int s = 1; wish != null && !wish(PathMaster.SharedInstance.AllTiles); s++) {
			Assert.True(s < 300, "no path fits");
			Do("click TutorialCheck");
			UnityEngine.Random.InitState(s);
			Do("click TutorialCheck");
		}
		Do("click BackButton", "step 30", "click PlayButton", "step 120");
		Assert.False(TutorialManager.SharedInstance.TutorialMode);
		return this;
	}

	// Steps one frame at a time until done holds, at most max frames.
	internal bool Until(Func<bool> done, int max = 3000) {
		for (int i = 0; i < max && !done(); i++) Do("step 1");
		return done();
	}

	internal string Log { get { return log.ToString(); } }
	internal string Screen { get { return Example.Game.Screen(); } }

	public void Dispose() {
		Console.SetOut(stdout);
	}
}
