/*
 * On Start, in edit mode as well as play mode, copies a captured lightmap index and tiling/offset
 * onto this object's renderer.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightmapAssignment : MonoBehaviour 
{
	public bool Captured = false;
	public bool Assigned = false;
	
	public int LMIndex = -1;
	public Vector4 LMSpec = Vector4.zero;
	
	// Use this for initialization
	void Start() 
	{
		if (Captured && !Assigned)
		{
			renderer.lightmapIndex = LMIndex;
			renderer.lightmapTilingOffset = LMSpec;
			// Assigned is only latched in play mode, so edit-mode starts keep reapplying the
			// stored values.
			if (Application.isPlaying)
			{
				Assigned = true;
			}
		}
	}
}
