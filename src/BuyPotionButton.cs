/*
 * Tries to buy one potion of the configured type when clicked. On success the linked potion item
 * is redrawn with the new quantity from PotionManager. On failure a dialog offers to switch from
 * the store to the loot screen.
 */
using UnityEngine;

public class BuyPotionButton : MonoBehaviour {

	public PotionManager.PotionTypes potionType;
	public StoreGUI storeGUI;
	public PotionItem potionGUI;

	
	void OnClick() {
		Debug.Log("CLICK!");
		// PurchasePotion returns false when the purchase does not go through, and the dialog below
		// only appears in that case.
		bool purchased = StoreManager.SharedInstance.PurchasePotion (potionType, 1);
		if(purchased) {
			potionGUI.UpdateForQuantity(PotionManager.SharedInstance.GetPotionQuantity(potionType));
		} else {
			DialogBox box = DialogManager.SharedInstance.AddDialogBox("Get More Coins!", "You don't have enough loot.\nDo you want to get more?", false);
			box.AddDismissButton("No");
			box.AddButton("Yes", () => {
				// Yes hides the store panel before showing the loot panel, then closes this
				// dialog.
				GameMaster.SetGameGUI(GameMaster.SharedInstance.StoreGUI, false);
				GameMaster.SetGameGUI(GameMaster.SharedInstance.GetLootGUI.GetComponent<UIPanel>(), true);
				box.Dismiss();
			});
			
		}
	}
}
