/*
 * Clicking this vault icon adds an ad dialog through AddTempleRunAd, and does so only while its
 * filled Icon is active.
 */
using UnityEngine;

public class TempleIdolVaultIcon : VaultIcon {

	void OnClick () {
		if( Icon.gameObject.active ) {
			DialogManager.SharedInstance.AddTempleRunAd();
		}
	}
	
}
