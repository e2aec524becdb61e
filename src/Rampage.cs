/*
 * A rampage pickup: collecting it calls the character's StartRampage. OkayForPosition rejects the
 * eighteen Near, Mid and Far slots at floor and mid height and accepts every other PickUpPosition,
 * so rampages appear only outside those slots.
 */
using UnityEngine;

public class Rampage : AbstractPickupable {
    protected override void HandleBeingPickedUp(Character character)
    {
        character.StartRampage();
    }

    public static bool OkayForPosition(PickUp.PickUpPosition pos)
    {
        // The default branch accepts any value not named in the cases.
        switch(pos) {
        case PickUp.PickUpPosition.NearLeftFloor:
        case PickUp.PickUpPosition.NearMiddleFloor:
        case PickUp.PickUpPosition.NearRightFloor:
        case PickUp.PickUpPosition.NearLeftMid:
        case PickUp.PickUpPosition.NearMiddleMid:
        case PickUp.PickUpPosition.NearRightMid:
        case PickUp.PickUpPosition.MidLeftFloor:
        case PickUp.PickUpPosition.MidMiddleFloor:
        case PickUp.PickUpPosition.MidRightFloor:
        case PickUp.PickUpPosition.MidLeftMid:
        case PickUp.PickUpPosition.MidMiddleMid:
        case PickUp.PickUpPosition.MidRightMid:
        case PickUp.PickUpPosition.FarLeftFloor:
        case PickUp.PickUpPosition.FarMiddleFloor:
        case PickUp.PickUpPosition.FarRightFloor:
        case PickUp.PickUpPosition.FarLeftMid:
        case PickUp.PickUpPosition.FarMiddleMid:
        case PickUp.PickUpPosition.FarRightMid:
            return false;

        default:
            return true;
        }
    }
}
