/*
 * Starts the news button's animation when there is unread news and resets it otherwise, checking
 * on Initialize and whenever the news manager raises its ready event.
 */
using UnityEngine;

public class MainMenuGUI : MonoBehaviour {
	
	public GameObject NewsButton;

	void Awake()
	{
		GarralioNewsManager.newsReadyEvent += NewsReady;
	}

	void OnDestroy()
	{
		GarralioNewsManager.newsReadyEvent -= NewsReady;
	}

	void NewsReady() {
		InitializeNews();
	}
	
	void Initialize()
	{
		InitializeNews();
	}

	void InitializeNews() {
		if(GarralioNewsManager.SharedInstance.IsUnreadNews())
		{
			NewsButton.BroadcastMessage("Play", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			NewsButton.BroadcastMessage("ResetMe", SendMessageOptions.DontRequireReceiver);
		}
	}
}
