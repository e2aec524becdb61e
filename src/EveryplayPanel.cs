/*
 * Slides a panel out or back with two tweens, and lets callers turn clicks on its button on or
 * off.
 */
using UnityEngine;

public class EveryplayPanel : MonoBehaviour {
	public iTweenEvent extendTween;
	public iTweenEvent retractTween;
	public EveryplayButton EveryplayButton;
	
	private bool isShown = false;
	
	public void SetShown(bool show) {
		// Skips repeated requests so a tween is not replayed for a state already reached.
		if (show == isShown) {
			return;
		}
		
		if (show) {
			this.extendTween.Play();
		} else {
			this.retractTween.Play();
		}
		
		this.isShown = show;
	}
	
	public void EnableButton() {
		this.EveryplayButton.SetClickable(true);
	}
	
	public void DisableButton() {
		this.EveryplayButton.SetClickable(false);
	}
}
