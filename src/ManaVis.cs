/*
 * PlayEndVisualization starts the ending particles and pulse sound only when they aren't already
 * playing.
 */
using UnityEngine;

public class ManaVis : MonoBehaviour 
{

	public ParticleSystem MainVisualization;
	
	public ParticleSystem EndingVisualization;
	
	public void PlayEndVisualization()
	{
		if(!EndingVisualization.isPlaying)
		{
			EndingVisualization.Play();
			AudioManager.Play ("mana_madness_pulse");
		}
		
		
	}
}
