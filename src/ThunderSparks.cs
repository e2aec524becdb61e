/*
 * Lightning flicker: every 0.03 seconds, each pivot gets a random rotation and a random texture
 * from LightningTextures on its child mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThunderSparks : MonoBehaviour {
	public List<Texture> LightningTextures = new List<Texture> ();
	public List<GameObject> Pivots = new List<GameObject> ();
	
	private List<float> ChangeCooldowns = new List<float> ();
	
	// Use this for initialization
	void Awake () {
		for (int i = 0; i < Pivots.Count; ++i) {
			// Random starting timers keep the pivots from changing in step; there is one timer per
			// pivot from Awake, so Pivots must not grow afterwards.
			ChangeCooldowns.Add(Random.Range(0f, 0.03f));
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < Pivots.Count; ++i) {
			ChangeCooldowns[i] += Time.deltaTime;
		
			if (ChangeCooldowns[i] >= 0.03f) {
				ChangeCooldowns[i] = 0f;
			
				Pivots[i].transform.localEulerAngles = 
					new Vector3(Random.Range(0f, 360f),
					            Random.Range(0f, 360f),
					            Random.Range(0f, 360f));
			
				Pivots[i].GetComponentInChildren<MeshRenderer>().material.mainTexture = 
					LightningTextures[Random.Range(0, LightningTextures.Count)];
			}
		}
	}
}
