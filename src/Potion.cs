/*
 * Inspector data for one potion: its type, display name, description and price.
 */
using UnityEngine;

public class Potion : MonoBehaviour {
    public PotionManager.PotionTypes Type;
    public string PotionName;
    public string PotionDescription;
    public int Cost;
}
