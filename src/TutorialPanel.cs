/*
 * Holds references to each tutorial GUI sub-panel. TutorialManager turns these panels on one at a
 * time through ShowGui and ShowSwipeHint.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour
{
	public GameObject SwipeRight;
	public GameObject SwipeLeft;
	public GameObject SwipeUp;
	public GameObject SwipeDown;
	
	public GameObject ChangeLanes;
	public GameObject Loot;
	public GameObject Jump;
	public GameObject Slide;
	public GameObject Sword;
	public GameObject Shield;
	public GameObject Luck;
	public GameObject Turn;
	public GameObject AvoidTraps;
	
	public GameObject WebChangeLanes;
	public GameObject WebSlide;
	public GameObject WebJump;
	public GameObject WebTurn;
	
	void Awake()
	{
		// The whole panel starts hidden until Activate is called.
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Shows the root but hides every sub-panel, including the Web ones, which are only hidden
	/// here. Because TutorialManager's ShowGui plays only panels that were inactive, this also lets
	/// each panel replay its intro on the next run.
	/// </summary>
	public void Activate()
	{
		gameObject.SetActiveRecursively(true);
		
		SwipeDown.SetActiveRecursively(false);
		SwipeLeft.SetActiveRecursively(false);
		SwipeRight.SetActiveRecursively(false);
		SwipeUp.SetActiveRecursively(false);
		
		ChangeLanes.SetActiveRecursively(false);
		Loot.SetActiveRecursively(false);
		Jump.SetActiveRecursively(false);
		Slide.SetActiveRecursively(false);
		Sword.SetActiveRecursively(false);
		Shield.SetActiveRecursively(false);
		Turn.SetActiveRecursively(false);
		AvoidTraps.SetActiveRecursively(false);
		Luck.SetActiveRecursively(false);
		
		WebChangeLanes.SetActiveRecursively(false);
		WebSlide.SetActiveRecursively(false);
		WebJump.SetActiveRecursively(false);
		WebTurn.SetActiveRecursively(false);
	}
}
