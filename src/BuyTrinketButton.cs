/*
 * Tries to buy the configured trinket when clicked. On success the trinket item shows as
 * purchased; on failure a dialog offers to leave the store for the loot screen.
 */
using UnityEngine;

public class BuyTrinketButton : MonoBehaviour {

	public TrinketManager.TrinketType trinketType;
	public StoreGUI storeGUI;
	public TrinketItem trinketGUI;

	
	void OnClick() {
		Debug.Log("CLICK!");
		// A false return is treated as not enough loot, which is the only failure message this
		// button shows.
		bool purchased = TrinketManager.SharedInstance.PurchaseTrinket(trinketType);
		if(purchased) {
			trinketGUI.UpdateForPurchased();
		} else {
			DialogBox box = DialogManager.SharedInstance.AddDialogBox("Get More Coins!", "You don't have enough loot.\nDo you want to get more?", false);
			box.AddDismissButton("No");
			box.AddButton("Yes", () => {
				// Yes turns off the store GUI, turns on the loot panel, then dismisses the dialog.
				GameMaster.SetGameGUI(GameMaster.SharedInstance.StoreGUI, false);
				GameMaster.SetGameGUI(GameMaster.SharedInstance.GetLootGUI.GetComponent<UIPanel>(), true);
				box.Dismiss();
			});
			
		}
	}
}
