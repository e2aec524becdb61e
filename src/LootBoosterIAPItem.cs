/*
 * Store item for the one-time Loot Booster. It is shown only while the booster is still locked,
 * and a purchase unlocks it, refreshes the loot screen and confirms with a dialog.
 */
using UnityEngine;

public class LootBoosterIAPItem : IAPItem {

    public override void OnPurchased() {
        // When the booster is already unlocked, a repeated purchase callback does nothing and
        // shows no second dialog.
        if (ShouldBeDisplayed()) {
            StoreManager.SharedInstance.UnlockLootBooster();
            GetLootGUI.SharedInstance.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
            DialogManager.SharedInstance.AddOKDialogBox("Success!", "You purchased the Loot Booster!");
        }
    }

    public override bool ShouldBeDisplayed() {
        return ShouldBoosterBeDisplayed();
    }

    public static bool ShouldBoosterBeDisplayed() {
        return !ProgressManager.SharedInstance.GetProgressStore().LootBoosterUnlocked;
    }

    public override string GetTitleText() {
        return "Loot Booster";
    }

    public override string GetSpriteName() {
        return "loot_booster";
    }

    public override string GetDescriptionText() {
        return "+50% Loot gain on all runs.  Forever!";
    }
}
