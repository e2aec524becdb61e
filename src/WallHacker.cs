/*
 * Each time a collider with a CharTrigger in its hierarchy enters, A-22 gains one progress. A-42
 * also gains one when CrystalBaller and ArmoryKey are both equipped and the character's ManaMad
 * flag is set.
 */
using UnityEngine;

public class WallHacker : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentsInChildren<CharTrigger>().Length > 0)
        {
            ProgressManager.SharedInstance.AddProgressToAchievement("A-22", 1, true);

            if (TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.CrystalBaller))
            {
                if (TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.ArmoryKey))
                {
                    if (Character.SharedInstance.ManaMad)
                    {
                        ProgressManager.SharedInstance.AddProgressToAchievement("A-42", 1, true);
                    }
                }
            }
        }
    }
}
