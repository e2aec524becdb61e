using UnityEngine;

public class ShowMultiplier : MonoBehaviour {
	
	public Character MainCharacter;
	
	UILabel Label;
	int currentMult = 0;
	
	// Use this for initialization
	void Start () {
		Label = GetComponent<UILabel>();
		currentMult = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(MainCharacter.Mode != Character.CharacterMode.Run) {
			return;
		}
		
		// Checks every fifth frame to cut per-frame text work.
		if(Time.frameCount % 5 != 0) {
			return;
		}
		
		if(Label != null) 
		{
			if(MainCharacter.ScoreMultiplier > 1)
			{
				// The label is rewritten only when the multiplier has changed since the last check.
				if(currentMult != MainCharacter.ScoreMultiplier) {
					currentMult = MainCharacter.ScoreMultiplier;
					Label.text = "x" + MainCharacter.ScoreMultiplier.ToString("##,0");
				}
			} else if(!Label.text.Equals(string.Empty)) {
				
				currentMult = 0;
				Label.text = string.Empty;
			}
		}
	}
}
