/*
 * Shows the pause button's parent object only while the game is unpaused and the character is
 * running, checking on every frame. Pressing the button pauses the game and hides the parent
 * object at once.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	
	public GameMaster GameController;
	private GameObject parentGO;
	
	public Character Char;
	
	#region Unity Events
	void Start () {
		// The parent object is the one shown and hidden, so the button hides together with its
		// parent.
		parentGO = transform.parent.gameObject;	
	}
	
	void Update () {
		UpdateVisibility();
	}
	#endregion
	
	public void UpdateVisibility() 
	{
		if(GameController.Paused || Char.Mode != Character.CharacterMode.Run)
		{
			if(parentGO) {
				parentGO.SetActiveRecursively(false);
			}
		} 
		else if(!parentGO.active && parentGO) {
			parentGO.SetActiveRecursively(true);
		}
	}
	
	void OnPress(bool pressed)
	{
		// Only the press-down event pauses the game; the release is ignored.
		if(!pressed)
			return;
		
		GameController.Pause();
		parentGO.SetActiveRecursively(false);
	}
	
}
