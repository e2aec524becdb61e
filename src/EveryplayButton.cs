/*
 * Sends a click to the Everyplay instance, either opening its service view or replaying the last
 * recording, depending on the chosen type.
 */
using UnityEngine;

public class EveryplayButton : MonoBehaviour {
	public EveryplayType type;
	
	public enum EveryplayType {
		ShowEveryplayService,
		PlayLastRecording,
	}
	
	private void OnClick () {
		Debug.Log("Got clicked!");
		
		switch (type) {
			case EveryplayType.ShowEveryplayService:
				Everyplay.SharedInstance.Show();
				break;
			case EveryplayType.PlayLastRecording:
				Everyplay.SharedInstance.PlayLastRecording();
				break;
		}
	}
	
	/// <summary>
	/// Hides the whole button when the game has Everyplay turned off; with no GameMaster instance
	/// yet it stays visible.
	/// </summary>
	private void OnEnable () {
		if (GameMaster.SharedInstance != null 
			&& !GameMaster.SharedInstance.EveryplayEnabled) {
			this.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void SetClickable(bool clickable) {
		// Turning off the collider stops clicks without hiding the button.
		this.collider.enabled = clickable;
	}
}
