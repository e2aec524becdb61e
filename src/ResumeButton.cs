using UnityEngine;

public class ResumeButton : MonoBehaviour {
	
	public UIPanel PausePanel;
	
	void OnClick() {
		// Pause is called here to resume, so it presumably toggles the paused state.
		GameMaster.SharedInstance.Pause();
		PausePanel.gameObject.SetActiveRecursively(false);
	}
	
}
