using UnityEngine;

public class ResumeButton : MonoBehaviour {
	
	public UIPanel PausePanel;
	
	void OnClick() {
		// Pause toggles the paused state, so calling it here resumes.
		GameMaster.SharedInstance.Pause();
		PausePanel.gameObject.SetActiveRecursively(false);
	}
	
}
