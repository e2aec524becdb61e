/*
 * Shows a sword or shield pickup indicator, with its sprite and label, while the character holds
 * that item. The state is polled on every frame.
 */
using UnityEngine;

public class PickupIndicator : MonoBehaviour {
	
	public enum IndicatorType {
		Sword,
		Shield
	}
	
	public GameMaster Master;
	public Character Char;
	public IndicatorType Type;
	
	public UISprite IndicatorSprite;
	public UILabel IndicatorLabel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// The shield check is the default, and the sword check replaces it only for the Sword
		// type.
		bool condition = Char.HasShield();
		if(Type == IndicatorType.Sword) {
			condition = Char.HasSword();
		}
		
		// The sprite's enabled state acts as the cached value, so the sprite and label are written
		// only when the state changes.
		if(IndicatorSprite.enabled == condition) {
			return;
		} else {
			IndicatorSprite.enabled = condition;
			IndicatorLabel.enabled = condition;
		}
	}
}
