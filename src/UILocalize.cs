using UnityEngine;


/// <summary>
/// Localize widget to display the specified value on the target widget.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize")]
public class UILocalize : MonoBehaviour
{
    /// <summary>
    /// Translation key.
    /// </summary>
    
    public string key;
    string mLanguage;
    bool mStarted;
    
    void OnLocalize (Localization loc)
    {
        // Reapplies only when the language differs from the one last applied, so repeated calls
        // cost nothing.
        if (mLanguage != loc.currentLanguage)
        {
            UIWidget wd = GetComponent<UIWidget>();
            UILabel lbl = wd as UILabel;
            UISprite sp = wd as UISprite;

            // If no localization key has been specified, set the text of the label to the key
            if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

            // If we still don't have a key, use the widget's name instead
            string val = string.IsNullOrEmpty(key) ? loc.Get(wd.name) : loc.Get(key);
            if (lbl != null) lbl.text = val;
			else if (sp != null) 
			{
				sp.spriteName = val;
				// The sprite is resized to the new sprite's size, since each language's sprite may
				// differ.
				sp.MakePixelPerfect();
			}
            mLanguage = loc.currentLanguage;
        }
    }

    /// <summary>
    /// OnEnable also runs before Start; the flag leaves the first pass to Start, and later
    /// re-enables pick up a language change made while disabled.
    /// </summary>
    void OnEnable() { if (mStarted && Localization.instance != null) OnLocalize(Localization.instance); }
    void Start() { mStarted = true; if (Localization.instance != null) OnLocalize(Localization.instance); }
}
