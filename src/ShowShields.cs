/*
 * Shows the character's shield block count as "xN" during a run, checking on every 10th frame and
 * writing only on changes.
 */
using UnityEngine;

public class ShowShields : MonoBehaviour {
	
	public Character MainCharacter;
	
	UILabel Label;
	/// <summary>
	/// The cache starts at -1, so the first positive count is always written.
	/// </summary>
	int blocks = -1;
	
	// Use this for initialization
	void Start () {
		Label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(MainCharacter.Mode != Character.CharacterMode.Run) {
			return;
		}
		
		// Checking on one frame in ten keeps the work low, at the cost of up to ten frames of
		// delay.
		if(Time.frameCount % 10 != 0) {
			return;
		}
		
		if(Label != null) 
		{
			if(MainCharacter.ShieldBlocks > 0)
			{
				if(blocks != MainCharacter.ShieldBlocks) {
					blocks = MainCharacter.ShieldBlocks;
					Label.text = "x" + MainCharacter.ShieldBlocks.ToString("##,0");
				}
			} else if(blocks != 0){
				blocks = 0;
				Label.text = string.Empty;
			}
		}
		
	}
}
