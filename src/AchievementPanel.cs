/*
 * Holds the widgets of one achievement row and the identifier it shows; FeatsGUI and
 * MidRunAchievement fill it in.
 */
using UnityEngine;

public class AchievementPanel : MonoBehaviour {
	public UILabel NameLabel; 
	public UILabel DescriptionLabel; 
	public UISprite AchievementIcon;
	public UISprite BackgroundSprite;
	public bool ColorChanged;
	public string achievementID;
}
