/*
 * A collider placed on a tile that plays one random knight phrase when the character enters it,
 * then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPhraseTrigger : MonoBehaviour 
{
	public List<string> KnightPhrases = new List<string>();

	public bool ShieldRequired = false;
	public bool SwordRequired = false;

	void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.GetComponentInChildren<CharTrigger>() != null)
		{
			// When the required item is missing, the trigger stays for a later entry. If both
			// flags are set, either item is enough.
			if ( (ShieldRequired && Character.SharedInstance.ShieldBlocks > 0) ||
			    (SwordRequired && Character.SharedInstance.SwordBlocks > 0) ||
			    (!ShieldRequired && !SwordRequired) )
			{
				Debug.Log ("playing tutorial phrase");
				// Random.Range with ints excludes the maximum, so any index from 0 to Count−1 can
				// be picked. KnightPhrases must not be empty, or the indexer throws.
				AudioManager.Play(KnightPhrases[Random.Range(0,KnightPhrases.Count)]);
				Destroy(gameObject);
			}
		}
	}
}
