/*
 * Mirrors one trinket's equipped and unlocked state on a checkbox and sprite every frame. On click
 * it unequips the trinket, equips it, or opens a purchase offer when it is locked.
 */
using UnityEngine;

public class EquipTrinketCheckbox : MonoBehaviour {
	public TrinketManager.TrinketType trinketType;
	public GameObject Checkbox;
	public UISprite Sprite;
	
	// Update is called once per frame
	void Update () {
		// EquippedTrinkets is indexed by the enum's integer value.
		bool equipped = TrinketManager.SharedInstance.EquippedTrinkets[(int)trinketType];
		if (Checkbox.active != equipped) {
			Checkbox.SetActiveRecursively(equipped);
		}
		bool unlocked = TrinketManager.SharedInstance.IsTrinketUnlocked(trinketType);
		// Same alpha rule as the skin checkbox: 1 when unlocked, 0.5 when locked, written only
		// when off target.
		if (unlocked && Sprite.alpha < 0.9f) {
			Sprite.alpha = 1f;
		} else if (!unlocked && Sprite.alpha > 0.6f) {
			Sprite.alpha = 0.5f;
		}
	}
	
	void OnClick () {
		if (TrinketManager.SharedInstance.EquippedTrinkets[(int)trinketType]) {
			TrinketManager.SharedInstance.UnEquipTrinket(trinketType);
		}
		else if (TrinketManager.SharedInstance.IsTrinketUnlocked(trinketType)) {
			if (TrinketManager.SharedInstance.EquippedTrinkets[(int)trinketType]) {
				TrinketManager.SharedInstance.UnEquipTrinket(trinketType);
			}
			else if (!TrinketManager.SharedInstance.EquipTrinket(trinketType)) {
				DialogManager.SharedInstance.AddOKDialogBox("Whoops!",
					"You can only equip 2 " +
					"Trinkets at a time.  Unequip one first!");
			}
		}
		else {
			DialogBox newbox = DialogManager.SharedInstance.AddDialogBox(
				"Get More!", "You don't have this trinket!  Do you want to buy it?");
			newbox.AddDismissButton("No");
			// "Yes" closes the dialog, jumps to the store and marks the trinkets section as the
			// scroll target.
			newbox.AddButton("Yes", () => { 
				newbox.Dismiss();
				GameMaster.SharedInstance.ZoomToStore();
				StoreGUI.NextScrollToItem = "TrinketsLabel";
			});
		}
	}
}
