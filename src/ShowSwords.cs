/*
 * Shows the character's sword count as "xN" during a run, checking on every 10th frame and writing
 * the label only on changes.
 */
using UnityEngine;

public class ShowSwords : MonoBehaviour {
	
	public Character MainCharacter;
	
	UILabel Label;
	/// <summary>
	/// The -1 start value makes sure the first positive sword count is written.
	/// </summary>
	int swords = -1;
	
	// Use this for initialization
	void Start () {
		Label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(MainCharacter.Mode != Character.CharacterMode.Run) {
			return;
		}
		
		// Updates are limited to one frame in ten.
		if(Time.frameCount % 10 != 0) {
			return;
		}
		
		if(Label != null) 
		{
			if(MainCharacter.SwordBlocks > 0)
			{
				if(swords != MainCharacter.SwordBlocks) {
					swords = MainCharacter.SwordBlocks;
					Label.text = "x" + MainCharacter.SwordBlocks.ToString("##,0");
				}
			} else if(swords != 0){
				Label.text = string.Empty;
				swords = 0;
			}
		}
		
	}
}
