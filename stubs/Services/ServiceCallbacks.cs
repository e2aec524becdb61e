// Stand-in plumbing for the service plug-ins (Prime31 and the web page): their native side answers later, so
// the stand-ins post each callback here and it is delivered in the next frame's Update, as the plug-ins do.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ServiceCallbacks : MonoBehaviour {
	static ServiceCallbacks runner;
	readonly List<Action> queue = new List<Action>();

	internal static void Post(Action callback) {
		// Made again after a Host.Reset or any destroy; its pending callbacks go with it.
		if (runner == null) {
			GameObject go = new GameObject("ServiceCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<ServiceCallbacks>();
		}
		runner.queue.Add(callback);
	}

	void Update() {
		if (queue.Count == 0)
			return;
		Action[] due = queue.ToArray();
		queue.Clear();
		foreach (Action callback in due) {
			try {
				callback();
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}
	}
}
