/*
 * Escape sends OnClick to this object and children, only in menu mode.
 */
using UnityEngine;

public class UIEscapeAsClick : MonoBehaviour
{

	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && GameMaster.SharedInstance.CurrentGameMode == GameMaster.GameMode.Menu)
		{
			BroadcastMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
