/*
 * Store item that grants a fixed amount of loot. Buying it asks Google Play to consume the
 * product, and the loot is granted in OnConsumed once consumption is confirmed.
 */
using UnityEngine;

public class LootIAPItem : IAPItem {

    public int LootAmount;

    public override void OnPurchased() {
        GoogleIAB.consumeProduct(Identifier);
    }

    public override void OnConsumed() {
        // Loot IAPs come with specified amount of loot.
        ProgressManager.SharedInstance.AddLoot(LootAmount, false, true);
        DialogManager.SharedInstance.AddOKDialogBox("Success!", "You purchased " + LootAmount.ToString("##,0") + " Loot!");
    }

    public override string GetTitleText() {
        return LootAmount.ToString("##,0") + " Loot Pack";
    }

    public override string GetSpriteName() {
        // The sprite name follows the sort order, so SortOrder 2 gives loot_icon_02.
        return "loot_icon_0" + SortOrder.ToString();
    }

    public override string GetDescriptionText() {
        return string.Empty;
    }

}
