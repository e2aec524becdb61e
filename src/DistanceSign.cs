/*
 * Holds only a label reference for a sign and has no behaviour.
 */
using UnityEngine;

public class DistanceSign : MonoBehaviour {
	

    public UILabel Label;

}
