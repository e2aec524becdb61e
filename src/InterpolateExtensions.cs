/*
 * Evaluates a Catmull-Rom spline through an array of control points. t runs from 0 to 1 over all
 * Length−3 sections. For example, 6 points give 3 sections, and t=0.5 gives section 1 with u=0.5,
 * blending points 1 to 4.
 */
using UnityEngine;  

public static class InterpolateExtensions {
	
	public static Vector3 CatmullRom( this Vector3[] pts, float t )
	{
	    int numSections = pts.Length - 3;
	    // The clamp keeps t=1 in the last section with u=1 instead of stepping past the array.
	    int currPt = Mathf.Min(Mathf.FloorToInt(t * (float) numSections), numSections - 1);
	    float u = t * (float) numSections - (float) currPt;
		
	    int zero = currPt;
	    if (zero < 0) 
	    {
	      zero = 0;
	    }
	    int one = currPt + 1;
	    int two = currPt + 2;
	    int three = currPt + 3;
		if (three >= pts.Length) // should only really happen with 4 tile end...
		{
			three = currPt + 2;
		}
		
	    Vector3 p0 = pts[ zero ];
	    Vector3 p1 = pts[ one ];
	    Vector3 p2 = pts[ two ];
		Vector3 p3 = pts[three];
	    return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u) + 
				   (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + 
				   (-p0 + p2) * u + 
				   2f * p1);
	}
}
