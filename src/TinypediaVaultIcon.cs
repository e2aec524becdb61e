/*
 * A vault icon whose child scale tween is switched on in each OnEnable only if adSupported is
 * true, which it is not by default.
 */
using UnityEngine;

public class TinypediaVaultIcon : VaultIcon {
	
	bool adSupported = false;
	
	void Awake () {
	}
	
	void OnEnable () {
		TweenScale tween = GetComponentInChildren<TweenScale>();
		if( tween ) {
			tween.enabled = adSupported;
		}
	}

	void OnClick () {
		if( Icon.gameObject.active && adSupported ) {
		}
	}
	
}
