/*
 * Fetches and stores the encrypted save on a web server for the Facebook build. Save posts the
 * string as a form field named progress, Load sends a GET, and a coroutine waits on each request.
 * A successful load puts the server's string in encodedProgress, calls ProgressManager.Load to
 * decode it, and then starts the coin-purchase check. In the editor, both URLs get testServerURL
 * prepended and test parameters that carry testerID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FBProgressManager : MonoBehaviour
{
    public static FBProgressManager SharedInstance;
    public string testerID = string.Empty;
    public string testServerURL = string.Empty;
	/// <summary>
	/// Base64 text of the encrypted save, null until a load succeeds; ProgressManager.Load reads it
	/// only while isFacebook is set.
	/// </summary>
	public static string encodedProgress;

    void Awake()
    {
        SharedInstance = this;
    }

    // The Facebook build asks the server for its progress at start.
    void Start()
    {
        if (ProgressManager.SharedInstance.isFacebook)
            Load();
    }

    public void Save(string encrypted)
    {   
       string url = "index.php?q=progress/save";

       if (Application.isEditor)
       {
           url = testServerURL + url + "&test=true&fbid=" + testerID;
       }

       WWWForm form = new WWWForm();
       form.AddField("progress", encrypted);
       
       Hashtable headers = form.headers;
       byte[] rawData = form.data;
       
	   WWW www = new WWW (url, rawData, headers);
	   
       StartCoroutine(SaveRequest(www));
    }

    public void Load()
    {
        string url = "index.php?q=progress/load";

        if (Application.isEditor)
       {
           url = testServerURL + url + "&test=true&fbid=" + testerID;
       }
       WWW www = new WWW (url);
	   StartCoroutine(LoadRequest (www));
    }

    IEnumerator LoadRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
			Debug.Log ("WWW Ok!: " + www.text);
			IDictionary<string, object> data = JSON.Decode(www.text);
			
			// The `as string` cast gives null when the value is not a string, and a null
			// encodedProgress makes ProgressManager.Load fall back to the local file.
			string prog = data["progress"] as string;
			Debug.Log("prog: " + prog);
			encodedProgress = prog;
			
			ProgressManager.SharedInstance.Load();
		
			// check for any new Facebook product purchases
			// For now, we simply add any unverified purchases as is to the game
			StartCoroutine(FacebookProducts.instance.AddNewCoinPurchases());
			
        }
        else
        {
           Debug.Log("WWW Error: " + www.error);
        }
    }

    IEnumerator SaveRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            Debug.Log ("WWW Ok!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: "+ www.error);
        }
    }
}
