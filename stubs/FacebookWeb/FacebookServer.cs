// Stand-in for the game's PHP server behind the Facebook web build (index.php?q=products/list, item/balance,
// progress/save, progress/load), on loopback only at GAME_PAGE_URL (default http://localhost:8765/). Products come from
// products.json beside this file; booked orders and the saved progress are kept in fb_server.json under
// persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using UnityEngine;

internal static class FacebookServer {
	class State {
		public string progress;
		public List<int[]> transactions = new List<int[]>();	// {transaction id, coins}
	}

	static readonly object gate = new object();
	// Plain characters in replies (a PHP json_encode with unescaped slashes/unicode), escapes only where JSON needs them.
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static HttpListener listener;

	internal static bool Start() {
		Uri page = new Uri(WWW.PageUrl);
		if (!page.IsLoopback) {
			Debug.LogError("Server stand-in: " + page + " is not a loopback address; not started");
			return false;
		}
		Stop();
		listener = new HttpListener();
		listener.Prefixes.Add(page.Scheme + "://" + page.Host + ":" + page.Port + "/");
		listener.Start();
		HttpListener own = listener;
		new Thread(() => Serve(own)) { IsBackground = true, Name = "FacebookServer" }.Start();
		Debug.Log("Server stand-in: listening at " + page);
		return true;
	}

	internal static void Stop() {
		if (listener == null)
			return;
		listener.Close();
		listener = null;
	}

	static void Serve(HttpListener own) {
		while (own.IsListening) {
			HttpListenerContext context;
			try {
				context = own.GetContext();
			} catch (Exception) {
				return;	// stopped
			}
			int status = 200;
			string body;
			try {
				Dictionary<string, string> form = new Dictionary<string, string>();
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					ParseForm(reader.ReadToEnd(), form);
				body = Answer(context.Request.QueryString["q"] ?? string.Empty, form);
				if (body == null) {
					status = 404;
					body = "{\"error\":\"unknown command\"}";
				}
			} catch (Exception e) {
				status = 500;
				body = JsonSerializer.Serialize(new Dictionary<string, string> { { "error", e.Message } }, json);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static void ParseForm(string text, Dictionary<string, string> form) {
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
	}

	// The reply to one command, or null for an unknown one. Values are strings, as the game parses them.
	static string Answer(string command, Dictionary<string, string> form) {
		lock (gate) {
			switch (command) {
			case "products/list":
				return File.ReadAllText(ProductsFile);
			case "item/balance": {
				// Coins of the transactions booked after the player's last one, and the newest transaction id.
				string last;
				int lastId = form.TryGetValue("lastTransactionID", out last) ? int.Parse(last) : 0;
				int coins = 0, newest = 0;
				foreach (int[] t in Load().transactions) {
					if (t[0] > lastId) {
						coins += t[1];
						newest = Math.Max(newest, t[0]);
					}
				}
				return JsonSerializer.Serialize(new Dictionary<string, string> {
					{ "coins", newest > 0 ? coins.ToString() : "null" },
					{ "transactionID", newest > 0 ? newest.ToString() : "null" } }, json);
			}
			case "progress/save": {
				string progress;
				if (!form.TryGetValue("progress", out progress))
					return JsonSerializer.Serialize(new Dictionary<string, string> { { "error", "no progress" } }, json);
				State state = Load();
				state.progress = progress;
				Save(state);
				return JsonSerializer.Serialize(new Dictionary<string, string> { { "result", "saved" } }, json);
			}
			case "progress/load":
				return JsonSerializer.Serialize(new Dictionary<string, string> { { "progress", Load().progress } }, json);
			}
			return null;
		}
	}

	// Books a paid order of a listed product as a new transaction; false if the product is not listed.
	internal static bool BookOrder(int productId) {
		lock (gate) {
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(ProductsFile))) {
				foreach (JsonElement p in doc.RootElement.GetProperty("products").EnumerateArray()) {
					if (p.GetProperty("id").GetString() != productId.ToString())
						continue;
					State state = Load();
					state.transactions.Add(new int[] { state.transactions.Count + 1, int.Parse(p.GetProperty("gamecoins").GetString()) });
					Save(state);
					return true;
				}
			}
			return false;
		}
	}

	static string StateFile { get { return Path.Combine(Application.persistentDataPath, "fb_server.json"); } }

	static State Load() {
		if (!File.Exists(StateFile))
			return new State();
		return JsonSerializer.Deserialize<State>(File.ReadAllText(StateFile), json) ?? new State();
	}

	static void Save(State state) {
		File.WriteAllText(StateFile, JsonSerializer.Serialize(state, json));
	}

	// products.json, which the build copies beside the assemblies (FacebookWeb/).
	static string ProductsFile { get { return Path.Combine(AppContext.BaseDirectory, "FacebookWeb", "products.json"); } }
}
