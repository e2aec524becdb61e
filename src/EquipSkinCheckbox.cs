/*
 * Keeps one skin's checkbox and sprite in step with the equipped skin and its unlock state every
 * frame. Clicking equips an unlocked skin or offers to buy a locked one.
 */
using UnityEngine;

public class EquipSkinCheckbox : MonoBehaviour {
	public SkinManager.SkinTypes SkinType;
	public GameObject Checkbox;
	public UISprite Sprite;
	
	// Update is called once per frame
	void Update () {
		bool equipped = SkinManager.SharedInstance.CurrentSkin == SkinType;
		
		if (Checkbox.active != equipped) {
			Checkbox.SetActiveRecursively(equipped);
		}
		bool unlocked = ProgressManager.SharedInstance.IsSkinUnlocked(SkinType);
		// The thresholds write alpha only when it is off its target, so a settled sprite is left
		// alone; unlocked shows at 1, locked at 0.5.
		if (unlocked && Sprite.alpha < 0.9f) {
			Sprite.alpha = 1f;
		} else if (!unlocked && Sprite.alpha > 0.6f) {
			Sprite.alpha = 0.5f;
		}
		
	}
	
	private void OnClick () {
		// Clicking the skin already worn does nothing.
		if (SkinManager.SharedInstance.CurrentSkin != SkinType) {
			if (ProgressManager.SharedInstance.IsSkinUnlocked(SkinType)) {
				SkinManager.SharedInstance.EquipSkin(SkinType);
			}
			else {
				DialogBox newbox = DialogManager.SharedInstance.AddDialogBox("Get More!", "You don't have this outfit!  Do you want to buy it?");
				newbox.AddDismissButton("No");
				newbox.AddButton("Yes", () => { 
					newbox.Dismiss();
					StoreGUI.NextScrollToItem = "SkinsLabel";
					GameMaster.SharedInstance.ZoomToStore();
				});
			}
		}
	}
}
