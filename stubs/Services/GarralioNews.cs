// Stand-in for the studio's news feed client (GarralioNewsManager, GarralioNewsItem): the items come from a local JSON
// feed file named by GAME_NEWS_FEED (an array of objects with the GarralioNewsItem field names); which were read is kept
// in PlayerPrefs (a JSON list of date|headline keys).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class GarralioNewsItem {
	public string NewsHeadline;
	public string NewsBody;
	public string NewsDate;
	public string NewsLinkURL;

	internal string Key { get { return NewsDate + "|" + NewsHeadline; } }
}

public class GarralioNewsManager : MonoBehaviour {
	const string ReadKey = "GarralioNewsRead";
	public static GarralioNewsManager SharedInstance;
	public static event Action newsReadyEvent;
	List<GarralioNewsItem> items;

	void Awake() {
		SharedInstance = this;
	}

	// Read after every Awake, so the listeners subscribed there hear newsReadyEvent.
	void Start() {
		items = ReadFeed(Environment.GetEnvironmentVariable("GAME_NEWS_FEED"));
		Debug.Log("News: " + items.Count + " item(s)");
		if (newsReadyEvent != null)
			newsReadyEvent();
	}

	static List<GarralioNewsItem> ReadFeed(string path) {
		List<GarralioNewsItem> list = new List<GarralioNewsItem>();
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return list;
		try {
			List<GarralioNewsItem> read = JsonSerializer.Deserialize<List<GarralioNewsItem>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
			if (read != null)
				list.AddRange(read.FindAll(i => i != null));
		} catch (Exception e) {
			Debug.LogError("News feed " + path + " unreadable: " + e.Message);
		}
		return list;
	}

	// Null until the feed has been read.
	public List<GarralioNewsItem> GetNewsItems() {
		return items;
	}

	HashSet<string> ReadKeys() {
		HashSet<string> keys = new HashSet<string>();
		if (PlayerPrefs.HasKey(ReadKey)) {
			try {
				keys.UnionWith(JsonSerializer.Deserialize<List<string>>(PlayerPrefs.GetString(ReadKey)));
			} catch (Exception) {
				// An unreadable record counts as nothing read.
			}
		}
		return keys;
	}

	public bool IsUnreadNews() {
		if (items == null)
			return false;
		HashSet<string> read = ReadKeys();
		return items.Exists(i => !read.Contains(i.Key));
	}

	public void SetNewsRead() {
		if (items == null)
			return;
		HashSet<string> read = ReadKeys();
		foreach (GarralioNewsItem item in items)
			read.Add(item.Key);
		PlayerPrefs.SetString(ReadKey, JsonSerializer.Serialize(new List<string>(read)));
	}
}
