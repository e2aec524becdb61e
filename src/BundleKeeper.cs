/*
 * Keeps one object holding the voiceover asset bundle across scene loads.
 */
using UnityEngine;

public class BundleKeeper : MonoBehaviour {
    internal AssetBundle VoiceoverBundle;

    public static BundleKeeper Instance;

    void Awake() {
        BundleKeeper.Instance = this;
        UnityEngine.Object.DontDestroyOnLoad(this);
    }
}
