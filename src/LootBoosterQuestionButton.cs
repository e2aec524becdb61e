/*
 * A button that removes itself once the loot booster is unlocked; otherwise a click opens a dialog
 * whose accept button swaps the game-over panel for the loot panel.
 */
using UnityEngine;

public class LootBoosterQuestionButton : MonoBehaviour {

	// Use this for initialization
	void OnEnable () 
	{
        // With no store instance yet, the unlock check is skipped and the button stays until a
        // later enable.
        if (StoreManager.SharedInstance == null)
        {
            return;
        }

	    if (ProgressManager.SharedInstance.GetProgressStore().LootBoosterUnlocked)
        {
            Destroy(this.gameObject);
        }
	}
	
	void OnClick()
    {
        DialogBox db = DialogManager.SharedInstance.AddDialogBox("Boost Your Loot!", "You can get a Loot Booster from the Store to increase your Loot gains!", false);
        db.AddDismissButton("Nah");
        db.AddButton("Okay!", delegate
        {
            // Dismisses first, then hides the game-over panel and shows the loot panel.
            db.Dismiss();
            GameMaster.SetGameGUI(GameMaster.SharedInstance.GameOverGUI, false);
            GameMaster.SetGameGUI(GameMaster.SharedInstance.GetLootGUI.GetComponent<UIPanel>(), true);
            AudioManager.Play("general_button_tap");
        });
    }
}
