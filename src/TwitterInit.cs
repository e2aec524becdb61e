/*
 * Connects the game to Twitter and, when FacebookEnabled is set, to Facebook through the Prime31
 * Android plugins, and shows share dialogs. Start registers event handlers and initializes the
 * plugins; OnDestroy removes the same handlers. The static tappedBug flag records that a share was
 * tapped while logged out, so the login or reauthorization callback opens the share dialog
 * afterwards. Scores and achievements are posted under FBUserID, which is fetched once a session
 * is found or granted, or is set through SetFBUserID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class TwitterInit : MonoBehaviour {

	public static TwitterInit SharedInstance;
	public bool FacebookEnabled = false;

	private string ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
	private string ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";

	private static string FBAppID = "YOUR_FACEBOOK_APP_ID";
	private static string FBAppSecretID = "YOUR_FACEBOOK_APP_SECRET";
	
	private static string FBMobileAppID = "YOUR_FACEBOOK_MOBILE_APP_ID";
	private static string FBMobileAppSecretID = "YOUR_FACEBOOK_MOBILE_APP_SECRET";
	
	/// <summary>
	/// Static and null until Start's request, the request after reauthorization, or SetFBUserID
	/// fills it.
	/// </summary>
	private static string FBUserID;

	/// <summary>
	/// Remembers the open tweet dialog so that TwitterPosted can dismiss it.
	/// </summary>
	private static DialogBox twitterBox = null;

    /// <summary>
    /// Requested in the reauthorization that follows a Facebook login.
    /// </summary>
    private static string[] permissions = new string[] { "publish_actions" };
	/// <summary>
	/// Set only by the Twitter initialized event, and ShowTweetDialog does nothing until then.
	/// </summary>
	private bool twitterReady = false;

    /// <summary>
    /// Shared by both services: it is set when a share tap first needs a login and cleared once the
    /// matching callback has opened the dialog.
    /// </summary>
    private static bool tappedBug = false;

    void Awake()
    {
        // Set in Awake, before any Start call in the scene, because the static methods read their
        // flags through this instance.
        SharedInstance = this;
	}

	// Use this for initialization
	void Start () {
		// Four handlers are static; TwitterInitialized is an instance method, so that subscription
		// is tied to this object.
		TwitterAndroidManager.loginDidSucceedEvent += TwitterLoggedIn;
		TwitterAndroidManager.loginDidFailEvent += TwitterLoginFailed;
		TwitterAndroidManager.requestSucceededEvent += TwitterPosted;
		TwitterAndroidManager.requestFailedEvent += TwitterPostFailed;
		TwitterAndroidManager.twitterInitializedEvent += TwitterInitialized;
		// Because the handlers are subscribed first, an initialized event raised during init still
		// reaches TwitterInitialized.
		TwitterAndroid.init(ConsumerKey, ConsumerSecret);

        if (FacebookEnabled == true)
        {
            Debug.Log("Facebook Enabled.");
            FacebookAndroid.init();
            Debug.Log("Facebook init complete.");
        }

        // Handlers are subscribed after init and only when Facebook is enabled; OnDestroy removes
        // them under the same flag.
        if (FacebookEnabled == true)
        {
            FacebookManager.sessionOpenedEvent += FacebookLoggedIn;
            FacebookManager.reauthorizationSucceededEvent += FacebookReauthorizationSucceeded;
            FacebookManager.loginFailedEvent += FacebookLoginFailed;

            // If a session is already open, the app token is fetched at once, and the user id is
            // then requested only when the network is reachable.
            if (FacebookAndroid.isSessionValid())
            {
                Debug.Log("FB Session Valid");
                Facebook.instance.getAppAccessToken(FBMobileAppID, FBMobileAppSecretID, (accessToken) =>
                {
                    //here you can do something with the access token if needed
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        string requestString = "me";

                        Facebook.instance.graphRequest(requestString, (error, user) =>
                        {
                            if (error != null)
                            {
                                Debug.Log("Graph Request Error: " + error);
                                return;
                            }

                            Debug.Log("Graph Request Success!");

                            // The graph result is cast to a Hashtable, and its id entry is read as
                            // a string.
                            Hashtable userHashtable = (Hashtable)user;

                            FBUserID = (string)userHashtable["id"];
                        });
                    }
                });
            }
        }
	}

	void OnDestroy()
	{
		// remove all the event handlers Start added
		TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoggedIn;
		TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
		TwitterAndroidManager.requestSucceededEvent -= TwitterPosted;
		TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;
		TwitterAndroidManager.twitterInitializedEvent -= TwitterInitialized;


        if (FacebookEnabled == true)
        {
            FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
            FacebookManager.reauthorizationSucceededEvent -= FacebookReauthorizationSucceeded;
            FacebookManager.loginFailedEvent -= FacebookLoginFailed;
        }
	}

	/// <summary>
	/// The default argument allows a call without a value; the string is not used.
	/// </summary>
	private static void TwitterLoggedIn(string s = "") {
		Debug.Log("Twitter Logged In.");
		if (tappedBug) {
			ShowTweetDialog();
			tappedBug = false;
		}
	}
	
	private static void TwitterLoginFailed(string s)
	{
        DialogManager.SharedInstance.AddOKDialogBox("Fail!", "Your Twitter login was unsuccessful.");
    }
	
	private static void TwitterPosted(object o = null)
	{
        // A tweet dialog is dismissed only if one was shown; the confirmation appears either way.
        if (twitterBox != null)
        {
            DialogManager.SharedInstance.DismissDialogBox(twitterBox);
        }

        DialogManager.SharedInstance.AddOKDialogBox("Success!", "Message posted!");
    }
	
	private static void TwitterPostFailed(string s)
	{
        DialogManager.SharedInstance.AddOKDialogBox("Fail!", "Your message was not posted.");
    }
	
	void TwitterInitialized()
	{
		twitterReady = true;
		Debug.Log("Twitter Initialized.");
	}
	
	public static void ShowTweetDialog()
	{
		// Until initialization is reported, taps are ignored and no login is started.
		if (SharedInstance.twitterReady == false)
		{
			return;
		}
		
		// When logged in, the dialog shows random tweet text with Cancel and a Tweet button that
		// calls EditDialogBox.postTweet. Otherwise tappedBug is set and login opens, and
		// TwitterLoggedIn reopens this path on success.
		if (TwitterAndroid.isLoggedIn())
		{
			
			twitterBox = DialogManager.SharedInstance.AddDialogBox(string.Empty, TweetPile.SharedInstance.GetRandomTwitterMessage(), true);
            twitterBox.AddDismissButton("Cancel");
            twitterBox.AddButton("Tweet!", EditDialogBox.postTweet);
        }
		else 
		{
			tappedBug = true;
			TwitterAndroid.showLoginDialog();
		}

	}

	private static void FacebookLoggedIn()
	{
		Debug.Log("Reauthorizing with Publish Permissions");
		// Each login leads to a reauthorization asking for publish_actions with the friends
		// audience, and only its success opens a pending share.
		FacebookAndroid.reauthorizeWithPublishPermissions(permissions, FacebookSessionDefaultAudience.Friends);
	}
	
	private static void FacebookLoginFailed(string s)
	{
		// Logs out before telling the player, so the next attempt starts with no session.
		FacebookAndroid.logout ();
        DialogManager.SharedInstance.AddOKDialogBox("Fail!", "Your Facebook login was unsuccessful.");
    }
	
	private static void FacebookReauthorizationSucceeded()
	{
		Debug.Log("Getting FB App Access Token");
		// The token is fetched for later graph posts; after a login in this run the user id, which Start
		// only fetches for a session already open, is fetched here too.
		Facebook.instance.getAppAccessToken(FBMobileAppID, FBMobileAppSecretID, (accessToken) =>
		{
			Facebook.instance.graphRequest("me", (error, user) =>
			{
				if (error == null) FBUserID = (string)((Hashtable)user)["id"];
			});
		});
		
		if (tappedBug) {
			ShowFacebookDialog();
			tappedBug = false;
		}
	}
	
	private static void FacebookPosted()
	{
        DialogManager.SharedInstance.AddOKDialogBox("Success!", "Message posted!");
    }
	
	public static void ShowFacebookDialog()
	{
		// With Facebook disabled, taps do nothing.
		if (SharedInstance.FacebookEnabled == false)
		{
			return;
		}


		Debug.Log("Checking Validity of FB Session.");
		if (FacebookAndroid.isSessionValid())
		{

			Debug.Log("FB Session is Valid.");
			// The link goes in its own parameter, so the Facebook text is built without the URL.
			Dictionary<string,string> parameters = new Dictionary<string,string>()
			{
				{ "picture", "https://assets.example/images/knight_small_fb.png" },
				{ "name", "One Epic Knight" },
				{ "link", TweetPile.SharedInstance.TweetURL },
				{ "description", TweetPile.SharedInstance.GetRandomFacebookMessage(false) }
			};
			
			FacebookAndroid.showDialog("stream.publish", parameters);

			
		}
		else
		{
			Debug.Log("Session invalid, trying to log in.");
			// After login, FacebookLoggedIn and then FacebookReauthorizationSucceeded lead back
			// here.
			tappedBug = true;
			FacebookAndroid.login();
		}
			
	}

	public static void PostFacebookScore (int score)
	{
		if (SharedInstance.FacebookEnabled == false)
		{
			return;
		}

		// Offline, or without a valid session, the score is dropped without a retry.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		
		if (FacebookAndroid.isSessionValid())
		{
			
			// Relies on FBUserID from the startup or after-login graph request or SetFBUserID; the path is built
			// even when it is still null.
			string gameRequestQuery = FBUserID + "/scores";
			
			Dictionary<string,object> parameters = new Dictionary<string,object>()
            {
				{ "score", score.ToString() },
				{ "access_token", Facebook.instance.appAccessToken }
            };
			
			Facebook.instance.graphRequest(gameRequestQuery, HTTPVerb.POST, parameters, (postError, postObj) =>
			                               {
				// Success needs an error that is null or empty and a response whose text equals
				// "True"; only then is the local high Facebook score updated.
				if (postError == null || postError == string.Empty)
				{
					Debug.Log ("Score POST success!");
					if (postObj.ToString () == bool.TrueString){
						Debug.Log ("Score write to Facebook success!");
						ProgressManager.SharedInstance.UpdateHighFBScore(score);
					}
					else {
						Debug.Log("Score write to Facebook failure.");
						return;
					}
					
				}
				else
				{
					Debug.Log ("Score POST error: " + postError);
					return;
				}
				
			});
		}
	}

	public static void PostFacebookAchievement (Achievement ach)
	{
		if (SharedInstance.FacebookEnabled == false)
		{
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		
		if (FacebookAndroid.isSessionValid())
		{
			
			string gameRequestQuery = FBUserID + "/achievements";
			
			Dictionary<string,object> parameters = new Dictionary<string,object>()
            {
				{ "achievement", ach.FacebookFileURL(true) },
				{ "access_token", Facebook.instance.appAccessToken }
            };
			
			Facebook.instance.graphRequest(gameRequestQuery, HTTPVerb.POST, parameters, (postError, postObj) =>
			                               {
				// Only a null error counts as success, and the response is not inspected.
				if (postError == null)
				{
					Debug.Log ("Achievement write to Facebook success!");
				}
				else
				{
					Debug.Log ("Achievement write error: " + postError);
					return;
				}

			});
		}
	}

    public void RequestFBUserID()
    {
        // Calls the JavaScript function GetUserID in the page that hosts a web player build; no
        // value comes back to this method.
        Application.ExternalCall("GetUserID");
    }

    public void SetFBUserID(string id)
    {
        // Stores the id in the static field that the score and achievement posts build their paths
        // from.
        FBUserID = id;
    }

}
