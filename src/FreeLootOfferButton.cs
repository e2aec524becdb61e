using UnityEngine;

public class FreeLootOfferButton : MonoBehaviour {
	private void OnClick() {
		PromotionManager.Instance.W3IShowOfferWall();
	}
	
	/// <summary>
	/// Hides itself on every enable while the offer wall is off. If the manager doesn't exist yet,
	/// the button stays shown.
	/// </summary>
	private void OnEnable() {
		if (null != PromotionManager.Instance && !PromotionManager.Instance.W3IEnable) {
			// Just deactivating local object goes off, deactivates parent as well?
			gameObject.SetActiveRecursively(false);
		}
	}

	public void SetClickable(bool clickable) {
		collider.enabled = clickable;
	}
}
