/*
 * A serializable record of one potion type and its quantity. Quantity starts at zero in either
 * constructor, and ToString prints both.
 */
using UnityEngine;

[System.Serializable]
public class PotionInventory {

    public int Quantity;
    public PotionManager.PotionTypes potionType;
    
    public PotionInventory()
    {
    }

	public PotionInventory(PotionManager.PotionTypes type)
    {
        potionType = type;
    }

    public override string ToString()
    {

        return "Potion Type: " + potionType + " Quantity: " + Quantity;
    }

}
