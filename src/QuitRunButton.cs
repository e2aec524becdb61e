/*
 * Asks the player to confirm before quitting a run. On Yes it stops the music, hides the pause
 * panel, and ends either the game or the tutorial, depending on tutorial progress.
 */
using UnityEngine;

public class QuitRunButton : MonoBehaviour
{
    public UIPanel PausePanel;

    void OnClick()
    {
        DialogBox box = DialogManager.SharedInstance.AddDialogBox("Quit Run", "Are you sure you want to quit running?", false);
        // The dialog's scale is set to one so it shows at normal size over the pause panel.
        box.transform.localScale = Vector3.one;
        box.AddDismissButton("No");
        box.AddButton("Yes", () => {
            box.Dismiss();

            AudioManager.Instance.StopMusic();
            PausePanel.gameObject.SetActiveRecursively(false);
            // Ending the game is used only once the tutorial is complete; before that the tutorial
            // is ended instead.
            if (ProgressManager.SharedInstance.TutorialComplete())
            {
                GameMaster.SharedInstance.EndGameImmediately();
            }
            else
            {
                GameMaster.SharedInstance.EndTutorialImmediately();
            }
        });
    }
}
