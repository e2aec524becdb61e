/*
 * Publishes the last-awakened instance as a static handle to its SmallLavaBurst object.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour {
    public GameObject SmallLavaBurst;
    
    public static EffectsManager SharedInstance;

    // Use this for initialization

    void Awake () {
        SharedInstance = this;
    }
}
