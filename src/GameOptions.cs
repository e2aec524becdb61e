/*
 * Drives the options screen, where sliders and a tutorial checkbox read and write settings through
 * ProgressManager, and volume changes also go to AudioManager. The same component sits on buttons
 * whose object names start with FPS, Secret or userId. Those copies skip registration and only
 * react to clicks. Initialize fills the controls and needs ProgressManager to exist. The Secret
 * button relies on SharedInstance having been set by the options panel's own copy.
 */
using System;
using UnityEngine;

public class GameOptions : MonoBehaviour {

    public UIPreMultAlphaCheckbox TutorialCheck;
    public UISlider SoundSlider;
    public UISlider MusicSlider;
    public UISlider SensitivitySlider;
    public UILabel UserID;

    public static GameOptions SharedInstance;

    void Start() {
        // Button copies return here, so only the options panel becomes SharedInstance, which the
        // Secret branch of OnClick later reads.
        if (name.StartsWith ("FPS") || name.StartsWith("Secret") || name.StartsWith("userId")) // Sorta hacky, but whatever.
            return;

        SharedInstance = this;
    }

    public void Initialize() {
        if (name.StartsWith("FPS") || name.StartsWith("Secret") || name.StartsWith("userId"))
            return;

        // Without ProgressManager there are no stored settings to show, so the controls keep
        // whatever state they had.
        if (ProgressManager.SharedInstance == null)
            return;

        // The checkbox means "show tutorial", so it starts checked while the tutorial is not yet
        // complete.
        TutorialCheck.SetStartState(!ProgressManager.SharedInstance.TutorialComplete());
        SoundSlider.sliderValue = GetSoundVolume();
        MusicSlider.sliderValue = GetMusicVolume();

        UserID.text = ProgressManager.SharedInstance.GetProgressStore().UserID().ToUpper();
        // The user ID is filled in but stays hidden until the Secret button reveals it.
        UserID.gameObject.SetActiveRecursively(false);
    }

    public static void SetSoundVolume(float volume) {
        // The value is stored first, then AudioManager's volume is set and reapplied so sounds
        // that are already playing change at once.
        ProgressManager.SharedInstance.SetSoundVolume(volume);
        AudioManager.Instance.SoundVolume = volume;
        AudioManager.Instance.UpdateSoundVolumes();
    }

    public static float GetSoundVolume() {
        return ProgressManager.SharedInstance.GetSoundVolume();
    }

    public static void SetMusicVolume(float volume) {
        ProgressManager.SharedInstance.SetMusicVolume(volume);
        AudioManager.Instance.MusicVolume = volume;
        AudioManager.Instance.UpdateSoundVolumes();
    }

    public static float GetMusicVolume() {
        return ProgressManager.SharedInstance.GetMusicVolume();
    }

    public static void SetSensitivity(float sensitivity) {
        ProgressManager.SharedInstance.SetSensitivity(sensitivity);
    }

    public static float GetSensitivity() {
        return ProgressManager.SharedInstance.GetSensitivity();
    }

    private void OnMusicSliderChange(float vol) {
        GameOptions.SetMusicVolume(vol);
    }

    private void OnSoundSliderChange(float vol) {
        GameOptions.SetSoundVolume(vol);
    }

    private void OnSensitivitySliderChange(float s) {
    }

    /// <summary>
    /// Checking resets tutorial progress and restarts the tutorial, while unchecking ends tutorial
    /// mode; both branches then reset the path.
    /// </summary>
    private void OnTutorialActivate(bool showTutorial) {
        if (showTutorial) {
            Debug.Log ("resetting tutorial!");
            ProgressManager.SharedInstance.ResetTutorialProgress();
            TutorialManager.SharedInstance.FullReset();
            PathMaster.SharedInstance.ResetPathOnly();
        }
        else {
            Debug.Log ("ending tutorial!");
            TutorialManager.SharedInstance.EndTutorialMode();
            PathMaster.SharedInstance.ResetPathOnly();
        }
    }

    /// <summary>
    /// Each name prefix is tested on its own, so one name matching several prefixes would trigger
    /// every matching branch.
    /// </summary>
    void OnClick() {
        if (name.StartsWith ("FPS")) {
            HUDFPS.SharedInstance.Shown = !HUDFPS.SharedInstance.Shown;
        }

        if (name.StartsWith("Secret")) {
            SharedInstance.UserID.gameObject.SetActiveRecursively(true);
        }

        if (name.StartsWith ("userId")) {
            Debug.Log ("want to open email");
            string tempEmailSubject = "One Epic Knight Support Request ";
            tempEmailSubject += "UserID: " + ProgressManager.SharedInstance.GetProgressStore().UserID().ToUpper();
            string emailBody = "Please Describe Your Problem: ";
            // Only spaces are encoded, by hand as %20, before building the mailto URL; other
            // characters pass through unchanged.
            Application.OpenURL("mailto:support@helpdesk.example?subject=" + tempEmailSubject.Replace(" ", "%20") + "&body=" + emailBody.Replace(" ", "%20"));            
        }
    }
}
