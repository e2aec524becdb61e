/*
 * Holds the name, description, icon and background widgets of one collectable entry.
 */
using UnityEngine;

public class CollectablePanel : MonoBehaviour {
	public UILabel NameLabel; 
	public UILabel DescriptionLabel; 
	public UISprite CollectableIcon;
	public UISprite BackgroundSprite;
}
