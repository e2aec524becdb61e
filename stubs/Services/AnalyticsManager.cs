// Stand-in for the game's analytics facade (a Flurry-style event logger): each event and its parameters go to the log.
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsManager {
	public static void logEvent(string eventName) {
		logEvent(eventName, null, false);
	}

	public static void logEvent(string eventName, bool isTimed) {
		logEvent(eventName, null, isTimed);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters) {
		logEvent(eventName, parameters, false);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) {
		List<string> items = new List<string>();
		if (parameters != null)
			foreach (KeyValuePair<string, string> p in parameters)
				items.Add(p.Key + "=" + p.Value);
		Debug.Log("Analytics: " + eventName + (isTimed ? " (timed)" : string.Empty) + (items.Count > 0 ? " {" + string.Join(", ", items) + "}" : string.Empty));
	}
}
