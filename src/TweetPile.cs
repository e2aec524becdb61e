/*
 * Holds message templates for Twitter and Facebook and fills a random one with the last run's
 * loot, distance and score through the placeholders {0}, {1} and {2}. A TweetURL stored in
 * PlayerPrefs replaces the inspector value in Start, which also publishes the shared instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweetPile : MonoBehaviour {

	public static TweetPile SharedInstance;
	public List<string> Tweets = new List<string>();
	public List<string> Posts = new List<string>();
	public string TweetURL;

	/// <summary>
	/// The #,# format groups thousands, so 12345 shows as 12,345, and zero gives an empty string.
	/// </summary>
	public string ExampleString = "Loot Collected: {0:#,#} Run Distance: {1:#,#} Score {2:#,#}";

	// Use this for initialization
	void Start () {
		SharedInstance = this;

		if (PlayerPrefs.HasKey ("TweetURL"))
		{
			TweetURL = PlayerPrefs.GetString("TweetURL");
		}

	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public string GetRandomTwitterMessage(bool addURL = true)
	{
		string outString = "Default Twitter Message!";

		// With no templates, the default text is returned without formatting or a URL.
		if (Tweets != null && Tweets.Count > 0)
		{
			outString = Tweets[Random.Range(0, Tweets.Count)];
			outString = string.Format(outString, Character.SharedInstance.LastRunLoot, Character.SharedInstance.LastRunDistance, Character.SharedInstance.LastRunScore);
			if (addURL)
			{
				outString = outString + " " + TweetURL;
			}
		}

		return outString;
	}
	
	
	public string GetRandomFacebookMessage(bool addURL = true)
	{
		string outString = "Default Facebook Message!";
		
		if (Posts != null && Posts.Count > 0)
		{
			outString = Posts[Random.Range(0, Posts.Count)];
			outString = string.Format(outString, Character.SharedInstance.LastRunLoot, Character.SharedInstance.LastRunDistance,Character.SharedInstance.LastRunScore);
			if (addURL)
                                {
                                   // The same TweetURL is appended here.
                                   outString = outString + " " + TweetURL;
                                }
		}
		
		return outString;
	}

	
}
