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
        float relativeWidth = Label.relativeSize.x;

        float scaledWidth = relativeWidth * Label.cachedTransform.localScale.x;

        Debug.Log("V1: " + relativeWidth + " V2: " + scaledWidth);

		Vector3 ChildPos = transform.localPosition;
		ChildPos.x = scaledWidth / 3;
		transform.localPosition = ChildPos;
	}
}
