// Starts the game as the example host does, on a fresh data folder, and drives it with the host's typed commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

sealed class Play : IDisposable {
	internal readonly string Data;
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stdout = Console.Out;

	// A start of the game; a second start on the same data folder finds what the first saved.
	internal Play(string data = null) {
		Data = data ?? Directory.CreateTempSubdirectory("game").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Data);
		Console.SetOut(log);
		Host.Reset();
		GoogleIAB.ResetState();
		UnityEngine.Random.InitState(1);	// the same path each time
		Example.Game.Start();
		Do("step 150");
	}

	// Runs the host's commands, one a line; the log and the command output are in Log.
	internal Play Do(params string[] commands) {
		foreach (string c in commands) Example.Game.Command(c, log);
		return this;
	}

	internal string Log { get { return log.ToString(); } }
	internal string Screen { get { return Example.Game.Screen(); } }

	public void Dispose() {
		Console.SetOut(stdout);
	}
}
