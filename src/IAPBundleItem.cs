using UnityEngine;

// Responsible for fulfilling the stated outcome of a bundle purchase.
// Each type of bundle must have an Identifier for purchase validation and Google Play
// and must also have an enum value in IAPBundleType so that the GUI knows what it should display.
public class IAPBundleItem : IAPItem {

    /// <summary>
    /// Max only marks the count and is not a real bundle. None and Max match no case in the
    /// switches below.
    /// </summary>
    public enum IAPBundleType {
        None,
        SkinBundle,
        PotionBundle,
        TrinketBundle,

        Max
    }

    public IAPBundleType BundleType;

    /// <summary>
    /// Potions are consumed first and granted in OnConsumed when the store confirms. Other bundles
    /// are granted now and are never consumed here, so they stay owned.
    /// </summary>
    public override void OnPurchased() {
        if (BundleType == IAPBundleType.PotionBundle) {
            // Potion purchase can immediately consume
            GoogleIAB.consumeProduct(Identifier);
        } else {
            // all other bundles complete at purchase.
            OnConsumed();
        }
    }

    public override void OnConsumed() {
        // Gives the player whatever was stated in the store as the purchase.
        if (!ShouldBeDisplayed())
            return;

        switch (BundleType) {
            case IAPBundleType.PotionBundle: {
                // Adds 20 of each of the first 8 PotionTypes, matching the description text.
                for (int i=0; i<8; ++i) {
                    PotionManager.SharedInstance.AddPotionToInventory((PotionManager.PotionTypes)i, 20);
                }
                DialogManager.SharedInstance.AddOKDialogBox("Success!", "You've purchased 20 of each Potion!");
            } break;
            case IAPBundleItem.IAPBundleType.TrinketBundle: {
                // Unlocks trinket types 0 to 6. ShouldTypeBeDisplayed checks the same 7 types, so
                // change both together.
                for (int i=0; i<7; ++i) {
                    TrinketManager.SharedInstance.UnlockTrinket((TrinketManager.TrinketType)i);
                }
                DialogManager.SharedInstance.AddOKDialogBox("Success!", "You've purchased ALL Trinkets!");
                // DontRequireReceiver lets the refresh pass silently when no child has an
                // Initialize method.
                GetLootGUI.SharedInstance.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
                ProgressManager.SharedInstance.AddProgressToAchievement("A-41", 1, true);
            } break;
            case IAPBundleItem.IAPBundleType.SkinBundle: {
                // Unlocks skin types 0 to 4, the same range that ShouldTypeBeDisplayed checks.
                for (int i=0; i<5; ++i) {
                    ProgressManager.SharedInstance.UnlockSkin((SkinManager.SkinTypes)i);
                }
                ProgressManager.SharedInstance.Save();
                DialogManager.SharedInstance.AddOKDialogBox("Success!", "You've purchased ALL Outfits!");
                GetLootGUI.SharedInstance.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
            } break;
        }
    }

    /// <summary>
    /// A bundle is shown while anything in it is still missing. A missing manager hides it. Types
    /// outside the switch, such as None and Max, are shown.
    /// </summary>
    public static bool ShouldTypeBeDisplayed(IAPBundleType type) {

        switch (type) {
            case IAPBundleItem.IAPBundleType.PotionBundle: {
                // Potion bundle always displayed
                return true;
            }
            case IAPBundleItem.IAPBundleType.TrinketBundle: {
                // Trinket bundle should only be displayed if they do not have all trinkets
                if (TrinketManager.SharedInstance == null)
                    return false;
                int numTrinkets = 7;

                for (int i=0; i<numTrinkets; ++i)
                    if (!TrinketManager.SharedInstance.IsTrinketUnlocked((TrinketManager.TrinketType)i))
                        return true;

                return false;
            }
            case IAPBundleItem.IAPBundleType.SkinBundle: {
                // Skin bundle should only be displayed if they do not have all skins.
                if (ProgressManager.SharedInstance == null)
                    return false;

                for (int i=0; i<5; ++i)
                    if (!ProgressManager.SharedInstance.IsSkinUnlocked((SkinManager.SkinTypes)i))
                        return true;
                        
                return false;
            }

        }

        return true;
    }

    public override bool ShouldBeDisplayed() {
        return ShouldTypeBeDisplayed(BundleType);
    }

    public override string GetTitleText() {
        switch (BundleType) {
            case IAPBundleType.PotionBundle: {
                return "Juice Box";
            }
            case IAPBundleType.TrinketBundle: {
                return "Trinket Bundle";
            }
            case IAPBundleType.SkinBundle: {
                return "Outfit Bundle";
            }
        }
        // None and Max get an empty title.
        return string.Empty;
    }

    public override string GetSpriteName() {
        switch (BundleType) {
            case IAPBundleType.PotionBundle: {
                return "juice_box";
            }
            case IAPBundleType.TrinketBundle: {
                return "trinket_bundle";
            }
            case IAPBundleType.SkinBundle: {
                return "skin_bundle";
            }
        }
        return string.Empty;
    }

    public override string GetDescriptionText() {
        switch (BundleType) {
            case IAPBundleType.PotionBundle: {
                return "20 each of ALL Potions!";
            }
            case IAPBundleType.TrinketBundle: {
                return "Unlock ALL Trinkets!";
            }
            case IAPBundleType.SkinBundle: {
                return "Unlock ALL Outfits!";
            }
        }
        return string.Empty;
    }

}
