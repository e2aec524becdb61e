// Stand-in for Prime31's Facebook Android plug-in (Facebook graph client, FacebookAndroid, FacebookManager): login opens
// a session at once and keeps it across starts (in PlayerPrefs, read at init) until logout, as the plug-in does; dialogs
// and graph posts complete and are kept for inspection; nothing leaves the machine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public enum FacebookSessionDefaultAudience {
		Friends
	}

	public enum HTTPVerb {
		GET,
		POST
	}

	public class FacebookManager {
		public static event Action sessionOpenedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<string> loginFailedEvent;

		internal static void SessionOpened() { ServiceCallbacks.Post(() => { if (sessionOpenedEvent != null) sessionOpenedEvent(); }); }
		internal static void ReauthorizationSucceeded() { ServiceCallbacks.Post(() => { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }); }
		internal static void LoginFailed(string error) { ServiceCallbacks.Post(() => { if (loginFailedEvent != null) loginFailedEvent(error); }); }
	}

	public class FacebookAndroid {
		internal static bool session;
		const string SessionKey = "FacebookAndroid stand-in session";
		internal static string[] permissions = new string[0];
		// Dialogs shown, in order: type and parameters.
		internal static readonly List<KeyValuePair<string, Dictionary<string, string>>> dialogs = new List<KeyValuePair<string, Dictionary<string, string>>>();

		internal static void ResetState() {
			session = false;
			permissions = new string[0];
			dialogs.Clear();
			Facebook.instance.appAccessToken = null;
			Facebook.posts.Clear();
		}

		public static void init() {
			Debug.Log("FacebookAndroid stand-in: init");
			session = PlayerPrefs.HasKey(SessionKey);
		}

		public static bool isSessionValid() {
			return session;
		}

		/// <summary>
		/// The plug-in opens Facebook's login screen and waits for the player; this stub opens the
		/// session at once as the fixed user, with no way to fail or cancel.
		/// </summary>
		public static void login() {
			session = true;
			PlayerPrefs.SetString(SessionKey, Facebook.userId);
			Debug.Log("FacebookAndroid stand-in: logged in as " + Facebook.userId);
			FacebookManager.SessionOpened();
		}

		public static void logout() {
			session = false;
			permissions = new string[0];
			PlayerPrefs.DeleteKey(SessionKey);
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience) {
			if (!session) {
				FacebookManager.LoginFailed("No open session.");
				return;
			}
			FacebookAndroid.permissions = permissions;
			FacebookManager.ReauthorizationSucceeded();
		}

		/// <summary>
		/// The plug-in shows a native dialog to the player; this stub only records and logs the
		/// parameters and raises no completion event.
		/// </summary>
		public static void showDialog(string dialogType, Dictionary<string, string> parameters) {
			Dictionary<string, string> copy = new Dictionary<string, string>(parameters);
			dialogs.Add(new KeyValuePair<string, Dictionary<string, string>>(dialogType, copy));
			List<string> shown = new List<string>();
			foreach (KeyValuePair<string, string> p in copy)
				shown.Add(p.Key + "=" + p.Value);
			Debug.Log("FacebookAndroid stand-in: " + dialogType + " dialog posted {" + string.Join(", ", shown) + "}");
		}
	}

	public class Facebook {
		internal const string userId = "100000000000001";
		internal const string userName = "Stand-in Player";
		// Graph posts made, in order: path and parameters.
		internal static readonly List<KeyValuePair<string, Dictionary<string, object>>> posts = new List<KeyValuePair<string, Dictionary<string, object>>>();
		static Facebook _instance;

		public static Facebook instance {
			get {
				if (_instance == null)
					_instance = new Facebook();
				return _instance;
			}
		}

		public string appAccessToken;

		public void getAppAccessToken(string appId, string appSecret, Action<string> completionHandler) {
			// An app access token has the form "app id|app secret".
			appAccessToken = appId + "|" + appSecret;
			string token = appAccessToken;
			ServiceCallbacks.Post(() => { if (completionHandler != null) completionHandler(token); });
		}

		public void graphRequest(string path, Action<string, object> completionHandler) {
			graphRequest(path, HTTPVerb.GET, null, completionHandler);
		}

		/// <summary>
		/// The plug-in sends the request to the Graph API; this stub answers locally, handling only
		/// a GET of "me" or any POST, and fails every other path.
		/// </summary>
		public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler) {
			string error = null;
			object result = null;
			if (!FacebookAndroid.session) {
				error = "No open session.";
			} else if (verb == HTTPVerb.POST) {
				posts.Add(new KeyValuePair<string, Dictionary<string, object>>(path, parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters)));
				Debug.Log("Facebook stand-in: POST " + path);
				result = true;
			} else if (path == "me") {
				Hashtable user = new Hashtable();
				user["id"] = userId;
				user["name"] = userName;
				result = user;
			} else {
				error = "Unsupported graph path: " + path;
			}
			ServiceCallbacks.Post(() => { if (completionHandler != null) completionHandler(error, result); });
		}
	}
}
