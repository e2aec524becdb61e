using UnityEngine;

public class CollectibleUIOffset : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}
