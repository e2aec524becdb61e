/*
 * Deactivates this object and its children on enable whenever IAPBundleItem says its bundle type
 * should not be displayed.
 */
using UnityEngine;

public class CalloutHider : MonoBehaviour {

	public IAPBundleItem.IAPBundleType myType;	
	void OnEnable() {
		bool shouldshow = IAPBundleItem.ShouldTypeBeDisplayed(myType);
		if(!shouldshow) {
			gameObject.SetActiveRecursively(false);
		}
	}
}
