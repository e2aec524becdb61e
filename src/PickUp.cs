/*
 * Defines the pickup kinds and a 3 by 3 by 3 grid of placement slots, and maps each slot to a
 * local offset. Collectible and ManaCrystal check slots with their OkayForPosition helpers, and
 * VectorPositionForPickUpPosition turns a chosen slot into coordinates.
 */
using UnityEngine;


public class PickUp : MonoBehaviour {

	public enum PickUpType
	{
		None =0,
		Rampage =1,
		Shield =2,
		Sword =3,
		ManaCrystal =4,
		/// <summary>
		/// PickUpTypeCount is one past the last real type.
		/// </summary>
		PickUpTypeCount =5
	}

	/// <summary>
	/// Values run by distance, then height, then side: value = 1 + 9 times distance + 3 times
	/// height + side, each index 0 to 2, so MidRightHigh is 1 + 9 + 6 + 2 = 18. PickUpPositionCount
	/// is one past the last slot.
	/// </summary>
	public enum PickUpPosition
	{
		None =0,
		
		NearLeftFloor =1,
		NearMiddleFloor =2,
		NearRightFloor =3,
		
		NearLeftMid =4,
		NearMiddleMid =5,
		NearRightMid =6,
		
		NearLeftHigh =7,
		NearMiddleHigh =8,
		NearRightHigh =9,
		
		MidLeftFloor =10,
		MidMiddleFloor =11,
		MidRightFloor =12,
		
		MidLeftMid =13,
		MidMiddleMid =14,
		MidRightMid =15,
		
		MidLeftHigh =16,
		MidMiddleHigh =17,
		MidRightHigh =18,

		FarLeftFloor =19,
		FarMiddleFloor =20,
		FarRightFloor =21,
		
		FarLeftMid =22,
		FarMiddleMid =23,
		FarRightMid =24,
		
		FarLeftHigh =25,
		FarMiddleHigh =26,
		FarRightHigh =27,
		
		PickUpPositionCount =28		
	}
	
	/// <summary>
	/// Side sets x (-3, 0, 3), height sets y (0.5, 2.5, 4) and distance sets z (-5, 0, 5); for
	/// example FarLeftHigh gives (-3, 4, 5).
	/// </summary>
	public static Vector3  VectorPositionForPickUpPosition(PickUpPosition p)
	{
		float floor = 0.5f;
		float high = 4f;
		float mid = 2.5f;
		
		float near = -5f;
		float mids = 0f;
		float far = 5f;
		
		float left = -3f;
		float midh = 0f;
		float right = 3f;
		
		float allm = 0f;
		
		Vector3 ret = new Vector3();
		
		// None, PickUpPositionCount and any other unlisted value match no case and return the zero
		// vector.
		switch(p)
		{
			case PickUpPosition.FarLeftFloor: ret = new Vector3(left,floor,far);break;
			case PickUpPosition.FarLeftMid: ret = new Vector3(left,mid,far);break;
			case PickUpPosition.FarLeftHigh: ret = new Vector3(left,high,far);break;
	
			case PickUpPosition.FarMiddleFloor: ret = new Vector3(allm,floor,far);break;
			case PickUpPosition.FarMiddleMid: ret = new Vector3(allm,mid,far);break;
			case PickUpPosition.FarMiddleHigh: ret = new Vector3(allm,high,far);break;
	
			case PickUpPosition.FarRightFloor: ret = new Vector3(right,floor,far);break;
			case PickUpPosition.FarRightMid: ret = new Vector3(right,mid,far);break;
			case PickUpPosition.FarRightHigh: ret = new Vector3(right,high,far);break;
	
			case PickUpPosition.NearLeftFloor: ret = new Vector3(left,floor,near);break;
			case PickUpPosition.NearLeftMid: ret = new Vector3(left,mid,near);break;
			case PickUpPosition.NearLeftHigh: ret = new Vector3(left,high,near);break;
	
			case PickUpPosition.NearMiddleFloor: ret = new Vector3(allm,floor,near);break;
			case PickUpPosition.NearMiddleMid: ret = new Vector3(allm,mid,near);break;
			case PickUpPosition.NearMiddleHigh: ret = new Vector3(allm,high,near);break;
	
			case PickUpPosition.NearRightFloor: ret = new Vector3(right,floor,near);break;
			case PickUpPosition.NearRightMid: ret = new Vector3(right,mid,near);break;
			case PickUpPosition.NearRightHigh: ret = new Vector3(right,high,near);break;
	
			case PickUpPosition.MidLeftFloor: ret = new Vector3(left,floor,mids);break;
			case PickUpPosition.MidLeftMid: ret = new Vector3(left,mid,mids);break;
			case PickUpPosition.MidLeftHigh: ret = new Vector3(left,high,mids);break;
	
			case PickUpPosition.MidMiddleFloor: ret = new Vector3(allm,floor,mids);break;
			case PickUpPosition.MidMiddleMid: ret = new Vector3(allm,mid,mids);break;
			case PickUpPosition.MidMiddleHigh: ret = new Vector3(allm,high,mids);break;
	
			case PickUpPosition.MidRightFloor: ret = new Vector3(right,floor,mids);break;
			case PickUpPosition.MidRightMid: ret = new Vector3(right,mid,mids);break;
			case PickUpPosition.MidRightHigh: ret = new Vector3(right,high,mids);break;
		}
		
		return ret;
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
