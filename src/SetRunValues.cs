/*
 * Writes one value from the character's last run into this object's UILabel whenever it is
 * enabled. The value shown is picked by Source.
 */
using UnityEngine;

public class SetRunValues : MonoBehaviour
{
    public enum ValueSource
    {
        Score,
        Distance,
        Loot,
        Booster
    }

    public Character Char;
    public ValueSource Source;

    void OnEnable()
    {
        // The label comes from this same GameObject.
        UILabel label = GetComponent<UILabel>();

        switch (Source)
        {
            case ValueSource.Distance:
                label.text = Char.LastRunDistance.ToString("#,##m");
                break;

            case ValueSource.Loot:
                int loot = Char.LastRunLoot;
                if (loot > 0)
                {
                    // The "#,##" format prints nothing for zero, so zero is written as "0" in the
                    // branch below. With 12345 loot the label reads "12,345".
                    label.text = loot.ToString("#,##");
                }
                else
                {
                    label.text = "0";
                }
                break;

            case ValueSource.Score:
                // The "#,##0" format keeps a 0 digit, so a score of zero shows as "0".
                label.text = Char.LastRunScore.ToString("#,##0");
                break;
            case ValueSource.Booster:
                // The boost is shown with a leading plus sign, so 5 reads "+5".
                label.text = "+" + Char.LastRunBoost.ToString();
                break;
        }
    }
}
