using UnityEngine;

public class FreeLootOfferPanel : MonoBehaviour {
	public iTweenEvent extendTween;
	public iTweenEvent retractTween;

	// Keep track of state because replaying the tweens is expensive
	private bool isShown = false; // Start out retracted

	public FreeLootOfferButton freeLootButton;

	/// <summary>
	/// isShown starts false, so a SetShown(false) before any SetShown(true) plays no tween.
	/// </summary>
	public void SetShown(bool show) {
		// If already showing, disregard
		if (show == isShown) return;
		// Trigger panel reveal/conceal hide
		if (show) {
			extendTween.Play();
		}
		else {
			retractTween.Play();
		}
		// Set state
		isShown = show;
	}

	public void EnableButton() {
		freeLootButton.SetClickable(true);
	}

	public void DisableButton() {
		freeLootButton.SetClickable(false);
	}
}
