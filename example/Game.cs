// The host's loop: starts the game at its loader scene and runs the player loop in fixed 1/60 s frames on typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Example {
	internal static class Game {
		internal const string Help =
			"step [N]            advance N frames of 1/60 s (default 1)\n" +
			"key NAME            press a key for one frame (Escape, Return, LeftArrow, Space, A, ...)\n" +
			"swipe DIR           swipe left, right, up or down (a touch moving over a few frames)\n" +
			"click NAME          tap NAME (a name, a path end like 'Row/BuyButton', or a button's text) where a touch reaches it\n" +
			"press NAME          press and release NAME\n" +
			"slider NAME VALUE   move a slider to VALUE (0 to 1)\n" +
			"pause | resume      the application goes to the background / comes back\n" +
			"quit                quit the application\n" +
			"show                the screen: the shown panels, their texts and the buttons a touch reaches (with their\n" +
			"                    state); during a run the knight and the tiles ahead, lane by lane\n" +
			"credits [ID]        (--facebook) list the Credits products, or buy one as the page does (BuyItem ID)\n" +
			"help                this list";

		// Builds the scenes and loads the loader scene, as the player's start does.
		internal static void Start(bool debugKeys = false, float abTestSeconds = 0f, bool facebook = false, bool collectibleSpam = false) {
			Scenes.DebugKeys = debugKeys;
			Scenes.CollectibleSpam = collectibleSpam;
			Scenes.FacebookBuild = facebook;
			if (facebook) { FacebookServer.Start(); FacebookWebPage.Install(); }
			Scenes.ABTestSeconds = abTestSeconds;
			Scenes.Register();
			Application.LoadLevel(Scenes.LoaderScene);
		}

		// Runs commands, one a line, until the end of input or until the game quits; at the end of input the
		// application is closed (OnApplicationQuit), as a player closing it.
		internal static void Run(TextReader input, TextWriter output) {
			string line;
			while (!Host.QuitRequested && (line = input.ReadLine()) != null) {
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				output.WriteLine("> " + line.Trim());
				if (!Command(line, output)) return;
			}
			if (!Host.QuitRequested) Host.Quit();
		}

		// Runs one command; false once the game has quit.
		internal static bool Command(string line, TextWriter output) {
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "", arg = words.Length > 1 ? words[1].Trim() : "";
			try {
				switch (verb) {
				case "step": Steps(arg.Length > 0 ? int.Parse(arg) : 1); break;
				case "key":
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
					Host.SetKey(key, true);
					Steps(1);
					Host.SetKey(key, false);
					break;
				case "swipe": Swipe(arg.ToLowerInvariant()); break;
				case "click":
				case "press":
					GameObject target = Find(arg);
					if (target == null) { output.WriteLine("Nothing to touch named '" + arg + "'."); break; }
					if (verb == "click") UICamera.Click(target);
					else { UICamera.Press(target, true); Steps(1); UICamera.Press(target, false); }
					Steps(1);
					break;
				case "slider":
					int space = arg.LastIndexOf(' ');
					GameObject go = space > 0 ? Find(arg.Substring(0, space)) : null;
					UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
					if (slider == null) { output.WriteLine("No slider to touch named '" + arg + "'."); break; }
					slider.sliderValue = float.Parse(arg.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture);
					Steps(1);
					break;
				case "pause": Host.Pause(true); break;
				case "resume": Host.Pause(false); break;
				case "quit": Host.Quit(); return false;
				case "show": output.Write(Screen()); break;
				case "credits":
					// The page's part: it lists the products the game read from the server and sends BuyItem into the player.
					if (!Scenes.FacebookBuild) { output.WriteLine("Credits are sold only on the Facebook page (start with --facebook)."); break; }
					if (FacebookProducts.instance == null) { output.WriteLine("No Credits products yet: the game has not loaded (step first)."); break; }
					if (arg.Length > 0) { FacebookProducts.instance.gameObject.SendMessage("BuyItem", int.Parse(arg)); break; }
					foreach (Prime31.FBProduct p in FacebookProducts.instance.products) output.WriteLine(p.id + " " + p.name + " " + p.gamecoins + " coins");
					break;
				case "help": output.WriteLine(Help); break;
				default: output.WriteLine("Unknown command '" + verb + "'; type help."); break;
				}
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException) {
				output.WriteLine("Bad argument '" + arg + "' for " + verb + ".");
			}
			return !Host.QuitRequested;
		}

		// In the Facebook build a frame also takes its 1/60 s of real time, as in the player, since the page's and the
		// server's answers arrive in real time.
		static void Steps(int n) {
			for (int i = 0; i < n && !Host.QuitRequested; i++) { Host.Step(); if (Scenes.FacebookBuild) System.Threading.Thread.Sleep(16); }
		}

		// A touch that starts mid-screen and moves 180 pixels over three frames, then lifts.
		static void Swipe(string dir) {
			Vector2 d = dir == "left" ? new Vector2(-1f, 0f) : dir == "right" ? new Vector2(1f, 0f) : dir == "up" ? new Vector2(0f, 1f)
				: dir == "down" ? new Vector2(0f, -1f) : throw new ArgumentException(dir);
			Touch(d, 0f, TouchPhase.Began);
			for (int i = 1; i <= 3; i++) Touch(d, 60f * i, TouchPhase.Moved);
			Touch(d, 180f, TouchPhase.Ended);
		}
		static void Touch(Vector2 dir, float distance, TouchPhase phase) {
			Host.SetTouches(new Touch(new Vector2(400f + dir.x * distance, 300f + dir.y * distance), phase));
			Steps(1);
		}

		// The object a touch could reach (UICamera.Touchable) with that name, or whose path ends with it ("Row/BuyButton"), or a
		// button showing that text.
		internal static GameObject Find(string name) {
			List<GameObject> all = new List<GameObject>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) if (UICamera.Touchable(t.gameObject)) all.Add(t.gameObject);
			foreach (GameObject go in all) if (go.name == name) return go;
			foreach (GameObject go in all) if (Path(go).EndsWith("/" + name, StringComparison.Ordinal)) return go;
			foreach (GameObject go in all) if (string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase)) return go;
			foreach (GameObject go in all) if (Labels(go.transform).Exists(l => string.Equals(l, name, StringComparison.OrdinalIgnoreCase))) return go;
			return null;
		}
		static string Path(GameObject go) {
			string p = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
			return "/" + p;
		}

		// What the player would see: the mode, the frame counter when shown, during a run what the game camera shows of it, then
		// each screen an enabled camera shows (outermost active panel, or a top object of the UI or of the starting area) with its
		// texts and the buttons a touch can reach, with their state.
		internal static string Screen() {
			StringBuilder sb = new StringBuilder();
			GameMaster gm = GameMaster.SharedInstance;
			MenuGUICamera menu = (MenuGUICamera)UnityEngine.Object.FindObjectOfType(typeof(MenuGUICamera));
			bool menuOn = menu != null && menu.GetComponent<Camera>().enabled, gameOn = menu == null || menu.MainGameCamera.GetComponent<Camera>().enabled;
			if (gm != null)
				sb.AppendLine("mode: " + gm.CurrentGameMode + (gm.Paused ? " (paused)" : "") + ", knight: " + gm.TheCharacter.Mode +
					", camera: " + (menuOn ? "menu" + (menu.IsZoomedIn ? " (zoomed in)" : "") : "game"));
			else sb.AppendLine("scene: " + Application.s_LoadedLevelName);
			if (HUDFPS.SharedInstance != null && HUDFPS.SharedInstance.text.Length > 0) sb.AppendLine("frame counter: " + HUDFPS.SharedInstance.text);
			if (gm != null && gameOn && gm.TheCharacter.Mode != Character.CharacterMode.Hold) sb.Append(RunView.Show(gm.TheCharacter));
			int seen = 0;
			foreach (Camera cam in UnityEngine.Object.FindObjectsOfType(typeof(Camera))) if (cam.enabled) seen |= cam.cullingMask;
			List<Transform> groups = new List<Transform>();
			Dictionary<Transform, List<string>> texts = new Dictionary<Transform, List<string>>();
			Dictionary<Transform, List<Transform>> buttons = new Dictionary<Transform, List<Transform>>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
				Transform screen = null;
				for (Transform p = t; p != null; p = p.parent) if (p.GetComponent<UIPanel>() != null) screen = p;
				if (screen == null && (t.root.name == "UI Root" || t.root.name == "StartingArea")) for (Transform p = t; p.parent != null; p = p.parent) screen = p;
				if (screen == null) continue;
				bool shown = (seen & 1 << screen.gameObject.layer) != 0;
				UILabel label = t.GetComponent<UILabel>();
				CrystalIndiators crystals = t.GetComponent<CrystalIndiators>();
				// The HUD's mana crystals tell how many are lit.
				string text = crystals != null ? crystals.Crystals.FindAll(c => c.spriteName == "mana_collected").Count + " of " + crystals.Crystals.Count + " lit"
					: label != null && label.enabled ? label.text : "";
				// A panel's own collider (the click shield behind a dialog) is no button.
				bool isButton = UICamera.Touchable(t.gameObject) && t.GetComponent<UIPanel>() == null, caption = t.parent != null && t.parent.GetComponent<BoxCollider>() != null;
				if (!shown || (text.Trim().Length == 0 || caption) && !isButton) continue;
				if (!texts.ContainsKey(screen)) { groups.Add(screen); texts[screen] = new List<string>(); buttons[screen] = new List<Transform>(); }
				if (isButton) buttons[screen].Add(t);
				else texts[screen].Add((t.name == "Label" ? "" : t.name + ": ") + text.Replace("\n", " / "));
			}
			foreach (Transform screen in groups) {
				sb.AppendLine("[" + screen.name + "]");
				foreach (string s in texts[screen]) sb.AppendLine("  " + s);
				// A button is named as the click command finds it: by its name, or with its parent's when the name repeats.
				List<Transform> bs = buttons[screen];
				if (bs.Count > 0) sb.AppendLine("  buttons: " + string.Join(", ", bs.ConvertAll(b =>
					(bs.FindAll(o => o.name == b.name).Count > 1 ? b.parent.name + "/" : "") + b.name + Caption(b) + State(b))));
			}
			return sb.ToString();
		}
		// A checkbox's tick (the options' checkbox, or the equip bar's Checkbox mark), a slider's value, or what a vault icon shows:
		// its treasure, or an empty slot.
		static string State(Transform button) {
			UIPreMultAlphaCheckbox check = button.GetComponent<UIPreMultAlphaCheckbox>();
			UISlider slider = button.GetComponent<UISlider>();
			VaultIcon icon = button.GetComponent<VaultIcon>();
			if (icon != null) return icon.Icon.gameObject.active ? " (" + icon.Icon.spriteName + ")" : " (empty)";
			Transform mark = button.Find("Checkbox");
			if (check != null || mark != null) return check != null && check.isChecked || mark != null && mark.gameObject.active ? " [x]" : " [ ]";
			return slider != null ? " " + slider.sliderValue.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "";
		}
		// The texts of a button's labels, as a player reads them (a news row: its headline, date and body).
		static string Caption(Transform button) {
			List<string> lines = Labels(button).FindAll(l => l.Length > 0).ConvertAll(l => l.Replace("\n", " / "));
			return lines.Count > 0 ? " '" + string.Join(" / ", lines) + "'" : "";
		}
		// The texts of the labels shown on a button, which a click finds it by and its caption shows.
		static List<string> Labels(Transform button) {
			List<string> texts = new List<string>();
			foreach (Transform c in button) {
				UILabel l = c.GetComponent<UILabel>();
				if (l != null && c.gameObject.active) texts.Add(l.text);
			}
			return texts;
		}
	}
}
