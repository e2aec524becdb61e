using UnityEngine;

public class LootSparkle : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Faces the same way as the character, tilted 15 degrees, and destroys itself after 0.75
		// seconds.
		transform.rotation = Character.SharedInstance.CharacterVisualization.transform.rotation;
		transform.localEulerAngles += new Vector3(-15,0,0);
		Destroy(gameObject, 0.75f);
	}	
}
