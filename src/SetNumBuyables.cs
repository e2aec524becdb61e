/*
 * Shows how many store items can be bought, and hides its child objects when the number is zero or
 * there is no store. BounceLabel sets the count, resets the scale and restarts any animation
 * components by broadcast. It checks again 0.1 s later.
 */
using UnityEngine;

public class SetNumBuyables : MonoBehaviour {
	
	public UILabel label;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable()
	{
		// Without a StoreManager the count can't be read, so the label is hidden.
		if(StoreManager.SharedInstance == null) {
			HideLabel();
			return;
		}
		
		BounceLabel();
	}
	
	public void BounceLabel() {
		int numBuyable = StoreManager.SharedInstance.NumberOfBuyables();
		if(numBuyable > 0) {
			label.text = numBuyable.ToString();
			ShowLabel();
		} else {
			HideLabel();
			return;
		}
		
		// The running tween is stopped and the scale set back to 1 before the animation is
		// restarted, so bounces don't stack.
		iTween.Stop(gameObject);
		
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		BroadcastMessage("Play", SendMessageOptions.DontRequireReceiver);
		Invoke("CheckScale", 0.1f);
	}
	
	public void HideLabel() {
		// Only the child objects are switched, so this object stays active and still gets OnEnable
		// and the calls to BounceLabel.
		foreach(Transform tran in transform)
		{
			tran.gameObject.SetActiveRecursively(false);
		}
	}
	public void ShowLabel() {
		foreach(Transform tran in transform)
		{
			tran.gameObject.SetActiveRecursively(true);
		}
	}
	
	public void CheckScale() {
		// A scale still below 0.21 after 0.1 s counts as a stuck animation, which is reset and
		// played again.
		if(transform.localScale.x < 0.21f) {
			iTween.Stop(gameObject);
			
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			BroadcastMessage("Play", SendMessageOptions.DontRequireReceiver);
		}
	}
}
