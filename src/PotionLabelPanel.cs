/*
 * Plays a short floating label for drinking or losing a potion. The label appears at its starting
 * position, rises and fades over one second, and then hides itself.
 */
using UnityEngine;

public class PotionLabelPanel : MonoBehaviour {
	public UILabel PotionLabel;
	
	private float animTime = 1f;
	private float currentTime;
	private bool isAnimating = false;
	
	private Vector3 originalPosition;
	private Vector3 animationPositionOffset = new Vector3(0,1,0);

	// Use this for initialization
	void Start () {
		// Hidden until played; the starting position is kept so each play restarts from it.
		this.gameObject.active = false;
		this.originalPosition = this.gameObject.transform.localPosition;
	}
	
	public void PlayPotionDrink (string potionName) {
		PlayPotionLabel("+"+potionName, Color.green);
	}
	
	public void PlayPotionUnDrink (string potionName) {
		PlayPotionLabel("-"+potionName, Color.red);
	}
	
	/// <summary>
	/// Restarts from the start position and full alpha even if a previous label is still animating.
	/// </summary>
	public void PlayPotionLabel(string potionName, Color col) {
		this.gameObject.active = true;
		this.PotionLabel.color = col;
		this.PotionLabel.text = potionName;
		this.gameObject.transform.localPosition = originalPosition;
		this.currentTime = 0;
		this.isAnimating = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (this.isAnimating) {
			this.currentTime += Time.deltaTime;
			
			if (this.currentTime > this.animTime) {
				this.isAnimating = false;
				// Deactivating stops Update calls until the next play.
				this.gameObject.active = false;
				this.gameObject.transform.localPosition = originalPosition;
				this.currentTime = 0;
			} else {
				// At 0.25 s into the 1 s run, alpha is 0.75 and the panel sits 0.25 units above
				// its start.
				float ratio = this.currentTime / this.animTime;
				
				this.PotionLabel.color = new Color(this.PotionLabel.color.r, 
					this.PotionLabel.color.g, this.PotionLabel.color.b, 
					1 - ratio);
					
				this.gameObject.transform.localPosition = originalPosition + 
					(ratio * this.animationPositionOffset);
			}
		}
	}
}
