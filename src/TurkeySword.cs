/*
 * Shows a leg model at a fixed spot under this object, and on each Bite swaps in the next model
 * from Legs, for up to four bites.
 */
using UnityEngine;

public class TurkeySword : MonoBehaviour
{
	public GameObject BaseLeg;

	internal int Bites;
	public System.Collections.Generic.List<GameObject> Legs = new System.Collections.Generic.List<GameObject>();
	internal GameObject oldleg;
	internal GameObject newleg;

	internal Vector3 baseangles;
	internal Vector3 baseposition;
	
	void Start ()
	{
		Bites = 0;
		oldleg = (GameObject)Instantiate(BaseLeg);
        oldleg.transform.parent = transform;
		baseangles = BaseLeg.transform.localEulerAngles;
		// The copy sits 0.1 along BaseLeg's up from BaseLeg's local position and keeps its angles;
		// each later leg reuses this pose.
		baseposition = BaseLeg.transform.localPosition + 0.1f*BaseLeg.transform.up;
		
		oldleg.transform.localPosition = baseposition;
		oldleg.transform.localEulerAngles = baseangles;
	}

	public void Bite() {
		//switch to the new mesh
		if(Bites < 4){
			Bites++;
			newleg = (GameObject)Instantiate(Legs[Bites-1]);
			newleg.transform.parent = transform;
			newleg.transform.localEulerAngles = baseangles;
			newleg.transform.localPosition = baseposition;
			Destroy(oldleg);
			oldleg = newleg;
		}
	}
}
