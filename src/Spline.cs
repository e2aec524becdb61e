/*
 * Keeps an ordered list of child node objects and samples a Catmull-Rom curve through them into
 * Mapping, a list of local-space points spaced at least MappingPointIntervals apart. Adding,
 * inserting or reversing nodes remaps at once, and SplineNode also remaps when a node moves in the
 * editor. A static list collects each spline in Start and drops it in OnDestroy, and
 * RefreshSplineList rebuilds that list from the scene. Gizmos draw the curve in world space along
 * with the mapped points.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode] 
public class Spline : MonoBehaviour 
{
	/// <summary>
	/// List order is curve order; the first entry is where Mapping begins.
	/// </summary>
	public List<GameObject> nodes = new List<GameObject>();
	
	public GameObject SplineNodePrefab;
    
    /// <summary>
    /// Positions are relative to this transform; the WorldSpace methods convert them.
    /// </summary>
    public List<Vector3> Mapping = new List<Vector3>();
	/// <summary>
	/// Minimum distance between consecutive kept points, in local units.
	/// </summary>
	public float MappingPointIntervals = 2;

    public static List<Spline> allSplines = new List<Spline>();

	public bool Reversed = false;
	
	public void Reverse () 
	{
		nodes.Reverse();
		RemapSpline();
	}

	public static void RefreshSplineList()
	{
		allSplines.Clear();
		GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach(GameObject go in allObjects)
		{
			Spline s = go.GetComponent<Spline>();
			if (s != null)
			{
				allSplines.Add(s);
			}
		}
	}

    public void RemapSpline()
    {
		// The curve is sampled at t = 0, 1/256, ..., 255/256.
		int remapCount = 256;

		if(nodes.Count < 2)
        {
            return;
        }

        //Remap the Spline to regular points
        Mapping.Clear();


        //The Spline Map Points

		int crc = 1;
		// Two extra slots repeat the end nodes as control points; with 3 nodes the array is [n0,
		// n0, n1, n2, n2]. Slots from 1 onward are filled only by nodes that carry a SplineNode.
		Vector3[] crPoints = new Vector3[nodes.Count+2];

		foreach(GameObject go in nodes)
		{
			SplineNode sn = go.GetComponent<SplineNode>();
			if (sn != null)
			{
				// The first node is tinted red and later ones blue, both half transparent.
				if (crc == 1)
				{
					sn.color = new Color(1,0,0,.5f);
				}
				else
				{
					sn.color = new Color(0,0,1,.5f);
				}

				crPoints[crc++] = go.transform.localPosition;
			}
		}

		crPoints[0] = nodes[0].transform.localPosition;
		Mapping.Add(crPoints[0]);
		crPoints[nodes.Count+1] = nodes[nodes.Count-1].transform.localPosition;

		float interval = 1f / remapCount;
		float inter = 0;

		Vector3 lastPoint = nodes[0].transform.localPosition;

 		for(int i = 0; i < remapCount; i++)
		{
			Vector3 CRVec = crPoints.CatmullRom(inter);

			float dist = Vector3.Distance(CRVec,lastPoint);
			// Samples nearer than the interval to the last kept point are dropped; with interval 2
			// and samples 0.5 apart, about one in four is kept.
			if (dist >= MappingPointIntervals)
			{
				Mapping.Add (CRVec);
				lastPoint = CRVec;
			}


			inter += interval;
		}
    }

    // Use this for initialization
    void Start () 
	{
		Spline.allSplines.Add (this);
	}


	public GameObject CreateNode()
	{
		// Spawned at this spline's origin and parented to it, but not added to nodes; callers do
		// that.
		GameObject go = Instantiate(SplineNodePrefab, transform.position, transform.rotation) as GameObject;
		go.transform.parent = transform;

		return go;
	}

	public GameObject AddNode()
	{
		// A null anchor appends the node, which stays at the spline's origin.
		return AddNodeAfter(null);
	}

    public Vector3 WorldSpacePositionForMapping(int mapIndex)
    {
        return transform.TransformPoint(this.Mapping[mapIndex]);
    }

    public List<Vector3> AllWorldSpaceMapPoints()
    {
        List<Vector3> outList = new List<Vector3>();

        foreach(Vector3 v in Mapping)
        {
            outList.Add(transform.TransformPoint(v));
        }
        
        return outList;
    }

	public GameObject AddNodeAfter(GameObject anchor)
	{
		GameObject node = CreateNode ();
		
		if (anchor == null)
		{
			//Just add at the end
			nodes.Add(node);
		}
		else
		{
			int index = nodes.IndexOf(anchor);
			// When the anchor is the last node, the new node is appended and placed on top of it.
			if (index >= nodes.Count-1)
			{
				nodes.Add(node);
				node.transform.position = nodes[nodes.Count-2].transform.position;
			}
			else
			{
				Vector3 pos1 = anchor.transform.position;
				Vector3 pos2 = nodes[index+1].transform.position;
				// Otherwise the node goes halfway to the next node: anchors at x=0 and x=4 give
				// x=2.
				Vector3 mid = (pos1+pos2)/2;
				
				nodes.Insert(index + 1, node);
				node.transform.position = mid;
			}
		}

		RemapSpline();

	    return node;
	}

	public GameObject AddNodeBefore(GameObject anchor)
	{
		GameObject node = CreateNode ();
		
		if (anchor == null)
		{
			//Just add at the end
			nodes.Add(node);
		}
		else
		{
			int index = nodes.IndexOf(anchor);
			// An anchor that is first or absent (index -1) puts the new node at the front, on top
			// of the old first node.
			if (index < 1)
			{
				nodes.Insert(0, node);
				node.transform.position = nodes[1].transform.position;
			}
			else
			{
				Vector3 pos1 = anchor.transform.position;
				Vector3 pos2 = nodes[index-1].transform.position;
				Vector3 mid = (pos1+pos2)/2;
				
				nodes.Insert(index, node);
				// The node is placed halfway between the anchor and its predecessor and inserted
				// just before the anchor.
				node.transform.position = mid;
			}
		}

		RemapSpline();

	    return node;
	}
	
	public void RemoveNode (GameObject node)
	{
		// Only the list entry goes; Mapping is left as it was until the next remap.
		nodes.Remove(node);
	}

	void OnDestroy()
	{
		Spline.allSplines.Remove (this);
		foreach (GameObject go in this.nodes)
		{
			// Nodes are detached first so that SplineNode.OnDestroy, which returns early without a
			// parent, leaves nodes alone while this loop walks it.
			go.transform.parent = null;
			DestroyImmediate(go, false);
		}

		nodes.Clear();
	}

	void OnDrawGizmos()
	{
		if (nodes.Count > 0)
		{
			GameObject firstNode = nodes[0];

			Gizmos.color = Color.grey;
			// A grey line links the spline origin to its first node.
			Gizmos.DrawLine(transform.position,firstNode.transform.position);
		}

		if (nodes.Count < 2)
		{
			return;
		}


		Gizmos.color = Color.blue;		
		int loopCount = 0;


		// Uses the nodes' world positions directly, without the repeated end points that
		// RemapSpline adds.
		Vector3[] crPoints = new Vector3[nodes.Count];

		foreach(GameObject go in nodes)
		{
			crPoints[loopCount++] = go.transform.position;
		}

		Vector3 lastPoint = crPoints[0];

		var points = Interpolate.NewCatmullRom(crPoints, 25, false);
		
		foreach(var p in points)
		{
			Gizmos.DrawLine(lastPoint,p);
			
			lastPoint = p;
		}

        Gizmos.color = new Color(0.0f, 0.75f, 1.0f, 0.5f);

        foreach (Vector3 p in this.AllWorldSpaceMapPoints())
        {
            Gizmos.DrawCube(p, new Vector3(0.2f, 0.2f, 0.2f));
        }

	}		


}
