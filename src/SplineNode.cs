using UnityEngine;

[ExecuteInEditMode] 
public class SplineNode : MonoBehaviour {
	public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private Vector3 LastPosition;

	void OnDrawGizmos () {
		Gizmos.color = color;
		Gizmos.DrawSphere(transform.position, 0.25f);

		//While we are in editor, check to see if we have been positioned to trigger a refresh to the spline
		if (LastPosition != transform.position)
		{
			LastPosition = transform.position;
			// Moving a node in the editor rebuilds the parent's mapping; a node without a Spline
			// parent throws here.
			Spline s = transform.parent.GetComponent<Spline>();
			s.RemapSpline();
		}
	}

	void AddNodeAfter() {
		Spline s = transform.parent.GetComponent<Spline>();
		s.AddNodeAfter(gameObject);
	}


	void OnDestroy()
	{
        // Parent is null when the spline itself is tearing the node down.
        if (transform.parent == null)
        {
            return;
        }

        Spline s = transform.parent.GetComponent<Spline>();
		if (s != null)
		{
			s.RemoveNode(gameObject);
		}
	}
}
