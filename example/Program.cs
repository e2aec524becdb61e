// The example host program: `dotnet run --project example [--debug-keys] [--collectible-spam] [--ab-test SECONDS] [--facebook]`,
// then commands on standard input (--facebook runs the Facebook web build against the server stand-in at GAME_PAGE_URL).
using System;
using System.Globalization;

namespace Example {
	internal static class Program {
		static int Main(string[] args) {
			bool debugKeys = Array.IndexOf(args, "--debug-keys") >= 0;
			int ab = Array.IndexOf(args, "--ab-test");
			float abSeconds = ab >= 0 && ab + 1 < args.Length ? float.Parse(args[ab + 1], CultureInfo.InvariantCulture) : 0f;
			if (!Console.IsInputRedirected) Console.WriteLine("Example host. Type help for the commands.");
			Game.Start(debugKeys, abSeconds, Array.IndexOf(args, "--facebook") >= 0, Array.IndexOf(args, "--collectible-spam") >= 0);
			Game.Run(Console.In, Console.Out);
			return 0;
		}
	}
}
