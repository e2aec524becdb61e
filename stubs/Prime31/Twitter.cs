// Stand-in for Prime31's Twitter Android plug-in (TwitterAndroid, TwitterAndroidManager): the login dialog signs in at
// once and a posted update completes; updates are kept for inspection, nothing leaves the machine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

namespace Prime31 {
	public class TwitterAndroidManager {
		public static event Action<string> loginDidSucceedEvent;
		public static event Action<string> loginDidFailEvent;
		public static event Action<object> requestSucceededEvent;
		public static event Action<string> requestFailedEvent;
		public static event Action twitterInitializedEvent;

		internal static void LoginDidSucceed(string user) { ServiceCallbacks.Post(() => { if (loginDidSucceedEvent != null) loginDidSucceedEvent(user); }); }
		internal static void LoginDidFail(string error) { ServiceCallbacks.Post(() => { if (loginDidFailEvent != null) loginDidFailEvent(error); }); }
		internal static void RequestSucceeded(object response) { ServiceCallbacks.Post(() => { if (requestSucceededEvent != null) requestSucceededEvent(response); }); }
		internal static void RequestFailed(string error) { ServiceCallbacks.Post(() => { if (requestFailedEvent != null) requestFailedEvent(error); }); }
		internal static void TwitterInitialized() { ServiceCallbacks.Post(() => { if (twitterInitializedEvent != null) twitterInitializedEvent(); }); }
	}
}

public class TwitterAndroid {
	internal const string userName = "standin_player";
	internal static bool initialized, loggedIn;
	internal static readonly List<string> updates = new List<string>();

	internal static void ResetState() {
		initialized = loggedIn = false;
		updates.Clear();
	}

	/// <summary>
	/// The consumer key and secret are ignored here, while the plug-in needs them for OAuth.
	/// </summary>
	public static void init(string consumerKey, string consumerSecret) {
		initialized = true;
		TwitterAndroidManager.TwitterInitialized();
	}

	public static bool isLoggedIn() {
		return loggedIn;
	}

	/// <summary>
	/// The plug-in opens Twitter's sign-in page; here the fixed user signs in at once.
	/// </summary>
	public static void showLoginDialog() {
		if (!initialized) {
			TwitterAndroidManager.LoginDidFail("Twitter is not initialized.");
			return;
		}
		loggedIn = true;
		Debug.Log("TwitterAndroid stand-in: logged in as " + userName);
		TwitterAndroidManager.LoginDidSucceed(userName);
	}

	public static void postUpdate(string update) {
		if (!loggedIn) {
			TwitterAndroidManager.RequestFailed("Not logged in.");
			return;
		}
		updates.Add(update);
		Debug.Log("TwitterAndroid stand-in: posted \"" + update + "\"");
		Hashtable status = new Hashtable();
		status["text"] = update;
		status["user"] = userName;
		TwitterAndroidManager.RequestSucceeded(status);
	}
}
