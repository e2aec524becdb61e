/*
 * Shows a progress bar while the next scene loads. Start waits one frame, can load the voiceover
 * asset bundle into BundleStore, then begins the async scene load. Once DoneWaiting is set, Update
 * copies the load's progress into the sprite. The loader survives the scene change and destroys
 * its own object when loading finishes.
 */
using System;
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour {

    public UIFilledSprite ProgressSprite;
    public string LevelToLoad;
    public bool EnableBundles;

    public BundleKeeper BundleStore;

    public string VoiceoverBundleFile;

    private enum BundleType {
        Voiceover
    }

    AsyncOperation async;
    bool DoneWaiting;

    IEnumerator Start () {
        // The object must outlive the scene switch so this coroutine can run to the end and
        // destroy it.
        UnityEngine.Object.DontDestroyOnLoad(this);
        Debug.Log("Artificial Wait...");
        yield return new WaitForEndOfFrame();

        if (EnableBundles) {
            Debug.Log ("Loading Bundles...");
            yield return StartCoroutine(LoadNecessaryBundles());
        }

        DoneWaiting = true;
		Debug.Log("Started Loading...");
        async = Application.LoadLevelAsync(LevelToLoad);
        yield return async;
		Debug.Log ("Loading complete!");
        UnityEngine.Object.Destroy(this.gameObject);
	}

	IEnumerator LoadNecessaryBundles() {
		yield return StartCoroutine(GetBundleAtPath(VoiceoverBundleFile, BundleType.Voiceover));
	}

    IEnumerator GetBundleAtPath (string path, BundleType type) {
        // Points into the assets folder inside the application archive, the layout used on
        // Android; the cache version is 0.
        string bundleURL = "jar:file://" + Application.dataPath + "!/assets/" + path;
        Debug.Log("Trying to get bundle at " + bundleURL);
        WWW www = WWW.LoadFromCacheOrDownload (bundleURL, 0);

        yield return www;

        // An error is only logged; the null check on the bundle below decides whether to continue.
        if(www.error != null)
            Debug.Log (www.error);

        AssetBundle bundle = www.assetBundle;
        www.Dispose();	// the bundle outlives the download
        if (bundle == null) {
            Debug.Log("Bundle is null!");
            // A missing bundle leaves VoiceoverBundle unset, and the scene load in Start still
            // goes ahead.
            yield break; // If the bundle couldn't be acquired
        }
        if (type == BundleType.Voiceover) {
            BundleStore.VoiceoverBundle = bundle;
        }
        Debug.Log("Bundle Loaded: " + path);
    }

    void Update() {
        if (!DoneWaiting)
            return;

        if (async == null) {
            Debug.Log ("Couldn't start an async operation!");
            return;
        }

        // After the load completes the bar keeps its last filled value.
        if (async.isDone) {
            Debug.Log ("Loading Complete in Update!");
            return;
        }

        ProgressSprite.fillAmount = async.progress;
    }
}
