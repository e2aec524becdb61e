/*
 * A click on this object asks the store manager to restore purchases.
 */
using UnityEngine;

public class RestorePurchasesButton : MonoBehaviour {
	
	void OnClick()
	{
		StoreManager.SharedInstance.RestorePurchases();
	}

}
