/*
 * Shows whether one potion type is equipped and how many are held, polling PotionManager every
 * fifth frame. On click it toggles equipping, or offers a trip to the store when none are held.
 */
using UnityEngine;

public class EquipPotionButton : MonoBehaviour {
	public PotionManager.PotionTypes PotionType;
	public GameObject Checkbox;
	public UILabel QuantityLabel;
	private bool Equipped;
	/// <summary>
	/// -1 matches no real quantity, so the first polled update always rewrites the label.
	/// </summary>
	private int lastQuantity = -1;

	// Use this for initialization
	void Start () {
		Checkbox.SetActiveRecursively(false);
		int potionQty = PotionManager.SharedInstance.GetPotionQuantity(PotionType);
		if (potionQty > 0) {
			QuantityLabel.text = potionQty.ToString();
		} else {
			// A plus sign replaces a zero count.
			QuantityLabel.text = "+";
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Polling only every fifth frame means the checkbox and label can lag by up to four
		// frames.
		if (Time.frameCount % 5 != 0) {
			return;
		}
		
		Equipped = PotionManager.SharedInstance.IsPotionEquipped(PotionType);
		if (Checkbox.active != Equipped) {
			Checkbox.SetActiveRecursively(Equipped);
		}
		int potionQty = PotionManager.SharedInstance.GetPotionQuantity(PotionType);
		if (lastQuantity != potionQty) {
			lastQuantity = potionQty;
			if (potionQty > 0) {
				QuantityLabel.text = potionQty.ToString();
			} else {
				QuantityLabel.text = "+";
			}
		}
	}
	
	private void OnClick () {
		// Equipping needs at least one potion; the local flag flips first and PotionManager is
		// told to match it.
		if (PotionManager.SharedInstance.GetPotionQuantity(PotionType) > 0) {
			Equipped = !Equipped;
			Checkbox.SetActiveRecursively(Equipped);
			if (Equipped) {
				PotionManager.SharedInstance.EquipPotion(PotionType);
			} else {
				PotionManager.SharedInstance.UnequipPotion(PotionType);
			}
		} else {
			
			string potName = PotionManager.PotionName(PotionType);
			
			DialogBox newbox = DialogManager.SharedInstance.AddDialogBox("Get More!", "You don't have a "+ potName + "!  Do you want to get one?");
			newbox.AddDismissButton("No");
			// "Yes" closes the dialog, moves to the store and sets the section it should scroll
			// to.
			newbox.AddButton("Yes", () => { 
				newbox.Dismiss();
				GameMaster.SharedInstance.ZoomToStore();
				StoreGUI.NextScrollToItem = "PotionsLabel";
			});
		}
	}
}
