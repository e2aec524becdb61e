/*
 * Return key sends OnClick to this object and its children.
 */
using UnityEngine;

public class UIEnterAsClick : MonoBehaviour
{

	void Update () {
		if (Input.GetKeyDown(KeyCode.Return))
		{
			BroadcastMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
