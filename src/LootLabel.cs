/*
 * Keeps a UILabel showing the current loot total with group separators, checking every tenth frame
 * and rewriting the text only when the value has changed.
 */
using UnityEngine;

public class LootLabel : MonoBehaviour {

	private UILabel theLabel;

    /// <summary>
    /// A value of -1 means nothing has been shown yet.
    /// </summary>
    private int lastLoot = -1;
    void OnEnable () {
		theLabel = gameObject.GetComponent<UILabel>();
	   	
	}

    void Update()
    {
        if (Time.frameCount % 10 == 0)
        {
            UpdateLootAmount();
        }
    }

	void UpdateLootAmount () {
        if (ProgressManager.SharedInstance != null)
        {
            int currentLoot = ProgressManager.SharedInstance.GetCurrentLoot();
            if (lastLoot == -1 || lastLoot != currentLoot)
            {
                lastLoot = currentLoot;
                theLabel.text = ProgressManager.SharedInstance.GetCurrentLoot ().ToString ("##,0");
            }
        }
		
	}
}
