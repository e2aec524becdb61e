/*
 * Shows a collectible slot as filled or empty. Initialize, a message target, asks ProgressManager
 * whether MyType is owned, and SetDisplay turns on one of Icon and EmptyIcon.
 */
using UnityEngine;

public class VaultIcon : MonoBehaviour {
	
	public UISprite Label;
	public UISprite Icon;
	public UISprite EmptyIcon;
	public Collectible.CollectibleType MyType;
	
	public void SetDisplay(bool state) {
		Icon.gameObject.active = state;
		EmptyIcon.gameObject.active = !state;
	}
	
	void Initialize() {
		if( ProgressManager.SharedInstance != null ) {
			SetDisplay(ProgressManager.SharedInstance.HasCollectible(MyType));
		}
	}
	
}
