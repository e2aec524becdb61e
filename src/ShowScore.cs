using UnityEngine;

public class ShowScore : MonoBehaviour {
	
	public Character MainCharacter;
	
	UILabel Label;
	
	// Use this for initialization
	void Awake () {
		Label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Rewrites the label every running frame, with no change check.
		if(MainCharacter.Mode != Character.CharacterMode.Run)
			return;
		
		Label.text = MainCharacter.Score.ToString("##,0");

	}
}
