using UnityEngine;

public class ManaSparkle : MonoBehaviour 
{	
	// Use this for initialization
	void Start () 
	{
		// Lives two seconds, following the character and spinning 1000 degrees per second about
		// its local z axis.
		Destroy(gameObject, 2f);
	}
	
	void Update()
	{
		transform.Rotate(0, 0, 1000 * Time.deltaTime);
		transform.position = Character.SharedInstance.CharacterVisualization.transform.position;
	}
}
