/*
 * Returns a random opaque color whose red, green and blue each differ from the other two by at
 * least 0.1, so it can never be a near-gray.
 */
using UnityEngine;

public class ColorUtils : MonoBehaviour
{
	
	public enum ColorName
	{
		None,
		ColorNameLength
	}
	
	// Bias: Saturation Down
	public static Color RandomNonGray() 
	{
		float
		red = Random.Range(0.2f,0.95f);
		float
		green = Random.Range(0.2f,1.0f);
		float
		blue = Random.Range(0.2f,1.0f);
		
		while ( Mathf.Abs(red-green) < 0.1f )
		{
			green = Random.Range(0.2f,0.95f);
		}
		// Only green and blue are redrawn, and then from 0.2 to 0.95. Blue must clear both red and
		// green, so it is settled last.
		while ( Mathf.Abs(red-blue) < 0.1f || Mathf.Abs(green-blue) < 0.1f )
		{
			blue = Random.Range(0.2f,0.95f);
		}
		
		return new Color(red,green,blue,1);
	}
	
}
