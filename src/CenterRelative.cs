/*
 * Each frame sets local x to half the width of the widget bounds under this transform, minus 11.
 */
using UnityEngine;

public class CenterRelative : MonoBehaviour
{	
	// Update is called once per frame
	void Update ()
	{
		Bounds TotalSize = NGUIMath.CalculateRelativeWidgetBounds(transform);

		Vector3 CenterPoint = transform.localPosition;
		CenterPoint.x = TotalSize.size.x / 2f - 11f;
		transform.localPosition = CenterPoint;
	}
}
