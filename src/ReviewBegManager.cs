/*
 * Asks the player for a store review through EtceteraAndroid, passing the session count, hour
 * delays and text set on the component. Only the GooglePlay and Amazon settings make a call, and
 * those two differ only in the final flag; None and iOS do nothing.
 */
using UnityEngine;

public class ReviewBegManager : MonoBehaviour
{
	public enum ReviewBegPlatform
	{
		None,
		iOS,
		GooglePlay,
		Amazon,
	}
	public ReviewBegPlatform platform;
    public static ReviewBegManager SharedInstance;

    public int SessionsUntilBeg = 3;
    public int HoursUntilFirstPrompt = 1;
    public int HoursBetweenBegs = 24;
    public string BegTitle = "Tell Us What You Think!";
    public string BegMessage = "Please Rate One Epic Knight!";
    public string iTunesURL = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8&id=YOUR_APP_ID";

    void Start()
    {
        // This is set in Start, so SharedInstance is still null for code that runs before this
        // component starts.
        SharedInstance = this;
    }
	
    // call me from the main game class of the game
    public void AskForReview()
    {
        if (platform == ReviewBegPlatform.GooglePlay) 
		{
			EtceteraAndroid.askForReview(SessionsUntilBeg, HoursUntilFirstPrompt, HoursBetweenBegs, BegTitle, BegMessage, false);
		}
		
		if (platform == ReviewBegPlatform.Amazon) 
		{
			EtceteraAndroid.askForReview(SessionsUntilBeg, HoursUntilFirstPrompt, HoursBetweenBegs, BegTitle, BegMessage, true);
		}
    }

}
