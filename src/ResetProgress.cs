/*
 * Reset button that asks for confirmation. Only the RESET! choice wipes progress, then it
 * refreshes the options panel so its controls show the reset values and reports success.
 */
using System;
using UnityEngine;

public class ResetProgress : MonoBehaviour {
    
    public GameObject ConfirmText;
    public GameOptions OptionsGUI;

    void OnEnable() {
        ConfirmText.SetActiveRecursively(false);
    }

    void OnClick() {
        DialogBox confirmBox = DialogManager.SharedInstance.AddDialogBox("Reset Progress","Are you sure you want to reset all game progress?", false);
        confirmBox.AddDismissButton("Cancel");
        confirmBox.AddButton("RESET!", delegate() {
            // The confirmation box is dismissed before the result dialog is added.
            confirmBox.Dismiss();
            ProgressManager.SharedInstance.ResetProgress();
            OptionsGUI.Initialize();
            DialogManager.SharedInstance.AddOKDialogBox("Reset Progress", "Your game progress has been reset.");
        });
    }
}
