using UnityEngine;

public class AutoAdjustForLabel : MonoBehaviour
{

	public UILabel Label;

	public float Extra;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void
    Update ()
	{
        // Each frame this sets local x to a third of the label's scaled width. For example, a
        // relative width of 2 at scale 30 gives 60, so x becomes 20.
        float v1 = Label.relativeSize.x;

        float v2 = v1 * Label.cachedTransform.localScale.x;

        Debug.Log("V1: " + v1 + " V2: " + v2);

		float Origin = v2;
		Vector3 ChildPos = transform.localPosition;
		ChildPos.x = (Origin) / 3;
		transform.localPosition = ChildPos;
	}
}
