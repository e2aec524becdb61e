/*
 * Tries to buy the configured skin when clicked and marks the skin item as purchased on success.
 * Otherwise it opens a dialog that can move the player from the store to the loot screen.
 */
using UnityEngine;

public class BuySkinButton : MonoBehaviour {

	public SkinManager.SkinTypes skinType;
	public StoreGUI storeGUI;
	public SkinStoreItem skinGUI;

	
	void OnClick() {
		Debug.Log("CLICK!");
		// Only a true result updates the item, so a failed purchase leaves it looking unbought.
		bool purchased = SkinManager.SharedInstance.PurchaseSkin (skinType);
		if(purchased) {
			skinGUI.UpdateForPurchased();
		} else {
			DialogBox box = DialogManager.SharedInstance.AddDialogBox("Get More Coins!", "You don't have enough loot.\nDo you want to get more?", false);
			box.AddDismissButton("No");
			box.AddButton("Yes", () => {
				// Store and loot panels are swapped, and then the dialog closes itself.
				GameMaster.SetGameGUI(GameMaster.SharedInstance.StoreGUI, false);
				GameMaster.SetGameGUI(GameMaster.SharedInstance.GetLootGUI.GetComponent<UIPanel>(), true);
				box.Dismiss();
			});
			
		}
	}
}
