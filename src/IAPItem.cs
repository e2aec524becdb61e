using UnityEngine;

// This class lets us cohesively create a list of IAP items, or non-IAP items, all within the editor.
// For example, instead of holding a list of LootIAPItems and a list of LikeFacebookItems and a list of IAPBundles, we can hold just one list of IAPItems that can contain all of them.
// This allows us to sort them and arrange them as we see fit.
public class IAPItem : MonoBehaviour {

    public enum IAPType {
        iOS,
        Android,
        FollowTwitter,
        LikeFacebook,
        Amazon,
        Facebook,
        OfferWall
    }

    /// <summary>
    /// This is matched against the store product id in IAPShim. Items that share an identifier
    /// collide there.
    /// </summary>
    public string Identifier;
    public int SortOrder;
    /// <summary>
    /// This is the platform or action kind for every item, not only loot items.
    /// </summary>
    public IAPType LootItemType;
    public string Name;

    public virtual void OnPurchased() {} 		// Platform purchase confirmed (all items)
    public virtual void OnConsumed() {}			// Platform purchase consumed (consumables only)

    /// <summary>
    /// Base items are always shown. Subclasses hide themselves once everything they grant is owned.
    /// </summary>
    public virtual bool ShouldBeDisplayed() {
        return true;
    }

    public virtual string GetTitleText() {
        return string.Empty;
    }

    public virtual string GetSpriteName() {
        return string.Empty;
    }

    public virtual string GetDescriptionText() {
        return string.Empty;
    }

}
