/*
 * Buys the next step of the configured upgrade chain through StoreManager when clicked. On success
 * the upgrade item redraws for its new step; otherwise a dialog offers to leave the store for the
 * loot screen.
 */
using UnityEngine;

public class BuyUpgradeButton : MonoBehaviour {

	public UpgradeChain.UpgradeType UpgradeType;
	public StoreGUI storeGUI;
	public UpgradeItem upgradeGUI;
	
	void OnClick() {
		Debug.Log("CLICK!");
		// On success the item re-reads its step, so no step value is passed to it here.
		bool purchased = StoreManager.SharedInstance.PurchaseUpgrade(UpgradeType);
		if(purchased) {
			upgradeGUI.UpdateForStep();
		} else {
			DialogBox box = DialogManager.SharedInstance.AddDialogBox("Get More Coins!", "You don't have enough loot.\nDo you want to get more?", false);
			box.AddDismissButton("No");
			box.AddButton("Yes", () => {
				// The same store-to-loot switch as the other buy buttons, followed by closing the
				// dialog.
				GameMaster.SetGameGUI(GameMaster.SharedInstance.StoreGUI, false);
				GameMaster.SetGameGUI(GameMaster.SharedInstance.GetLootGUI.GetComponent<UIPanel>(), true);
				box.Dismiss();
			});
			
		}
	}
}
