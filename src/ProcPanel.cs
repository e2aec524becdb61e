/*
 * Shows a short text that rises and fades out through one shared instance. TriggerProc restarts
 * the effect, and Update moves the container up and fades the label until its alpha reaches zero,
 * then hides the container.
 */
using UnityEngine;

public class ProcPanel : MonoBehaviour {
	
	public static ProcPanel SharedInstance;
	
	public UILabel Label;
	public GameObject Container;
	
	Vector3 container_start;
	
	#region Unity Events
	void Awake() {
		// The last ProcPanel to wake becomes the static instance.
		SharedInstance = this;
	}
	
	void Start () {
		// The start position is stored before the container is hidden, so each trigger can put the
		// container back there.
		container_start = Container.transform.localPosition;
		Container.SetActiveRecursively(false);
	}
	
	void Update () {
		if(Label.color.a > 0) {
			MoveAndFadeLabel();
		} else {
			Container.SetActiveRecursively(false);
		}
	}
	#endregion
	
	
	public void TriggerProc(string triggertext)
	{
		Container.SetActiveRecursively(true);
		Label.text = triggertext;
		Container.transform.localPosition = container_start;
		// Full alpha restarts the fade in Update.
		Label.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	void MoveAndFadeLabel() {
		Container.transform.localPosition += Vector3.up * Time.deltaTime * 60.0f;
		// Moving up 60 units per second and fading 0.5 alpha per second, the text disappears after
		// about 2 seconds and about 120 units.
		Label.color = new Color(1.0f, 1.0f, 1.0f, Label.color.a - 0.5f * Time.deltaTime);
	}
}
