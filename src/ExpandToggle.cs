/*
 * Forwards a click as an Expand or Collapse message, chosen by the Expand flag, up through this
 * object and its parents.
 */
using UnityEngine;

public class ExpandToggle : MonoBehaviour
{
    public bool Expand;
    public UpgradeItem parentUpgrade;
    public PotionItem parentPotion;
    public SkinStoreItem parentSkin;

    void OnClick()
    {

        string method = "Collapse";
        if (Expand)
            method = "Expand";

        // DontRequireReceiver lets the click pass quietly when no ancestor handles the message.
        gameObject.SendMessageUpwards(method, SendMessageOptions.DontRequireReceiver);
    }
}
