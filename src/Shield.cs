/*
 * A shield pickup that gives the character a shield worth ShieldBlocks, read from StoreManager on
 * spawn. It may sit only on the nine floor-height slots. While the trinket feature is on and
 * CrystalBaller is equipped, each physics step calls the inherited CheckForManaMadPickup.
 */
using UnityEngine;

public class Shield : AbstractPickupable {
    internal int ShieldBlocks;
    internal GameObject gloweffect;

    /// <summary>
    /// Runs on each spawn from the pool, so the block count refreshes on every reuse; the glow
    /// child is made only once, because gloweffect stays set on a reused instance.
    /// </summary>
    void OnSpawned() {
        ShieldBlocks = StoreManager.GetShieldBlocks();
        if(gloweffect == null && IndicatorGlow != null) {
            gloweffect = (GameObject)Instantiate(IndicatorGlow);
            gloweffect.transform.parent = this.transform;
            gloweffect.transform.localPosition = Vector3.zero;
        }
    }

    void FixedUpdate() {
        if(TrinketManager.SharedInstance.TrinketFeatureEnabled && TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.CrystalBaller)) {
            CheckForManaMadPickup();
        }
    }

    protected override void HandleBeingPickedUp(Character character)
    {
        character.GetShield(ShieldBlocks);
    }

    public static bool OkayForPosition(PickUp.PickUpPosition pos)
    {
        switch(pos) {
        case PickUp.PickUpPosition.NearLeftFloor:
        case PickUp.PickUpPosition.NearMiddleFloor:
        case PickUp.PickUpPosition.NearRightFloor:
        case PickUp.PickUpPosition.MidLeftFloor:
        case PickUp.PickUpPosition.MidMiddleFloor:
        case PickUp.PickUpPosition.MidRightFloor:
        case PickUp.PickUpPosition.FarLeftFloor:
        case PickUp.PickUpPosition.FarMiddleFloor:
        case PickUp.PickUpPosition.FarRightFloor:
            return true;
        default:
            return false;
        }
    }
}
