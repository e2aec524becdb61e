/*
 * On click, hides MyPanel, shows SubPanel and plays the button tap sound.
 */
using UnityEngine;

public class EnableSubGUI : MonoBehaviour {
	public UIPanel MyPanel;
	public UIPanel SubPanel;

	private void OnClick () {
		GameMaster.SetGameGUI(MyPanel,false);
		GameMaster.SetGameGUI(SubPanel,true);
		AudioManager.Play("general_button_tap");
	}
}
