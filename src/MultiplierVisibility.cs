using UnityEngine;

public class MultiplierVisibility : MonoBehaviour {
	
	public UILabel IndicatorLabel;
	public Character MainCharacter;
	
	bool vis = false;
	
	public bool Flash = false;
	internal Vector3 BaseScale;
	internal float Magnifier = 2.0f;
	internal float FlashScale = 2.0f;
	
	// Use this for initialization
	void Awake () 
	{
		BaseScale = IndicatorLabel.transform.localScale;
	}

	
	// Update is called once per frame
	void Update () 
	{
		if(MainCharacter.ScoreMultiplier > 1) {
			vis = true;
		} else {
			vis = false;
		}
		
		// Nothing below runs unless visibility changes this frame or a flash is shrinking.
		if(vis == IndicatorLabel.enabled && !Flash) {
			return;
		}
		
		IndicatorLabel.enabled = vis;
		
		if(Flash) {
			// Shrinks at 2 units per second; from the default 2.0 it would reach 1.0 after half a
			// second, then resets to Magnifier.
			FlashScale -= Time.deltaTime * 2.0f;
			FlashScale = Mathf.Max(FlashScale, 1.0f);
			IndicatorLabel.transform.localScale = BaseScale * FlashScale;
			if(FlashScale <= 1.0f) {
				Flash = false;
				FlashScale = Magnifier;
			}
		}
	}
}
