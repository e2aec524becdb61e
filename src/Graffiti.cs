/*
 * On first call, gives the object its own copy of its child mesh's material so changes stay local.
 * It then sets a random entry of GraffitiTextures as the main texture, or deactivates the object
 * in tutorial mode or when the list is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class Graffiti : MonoBehaviour {
	
	public List<Texture> GraffitiTextures = new List<Texture>();
	internal Material mymaterial;
	internal Material currentmat;
	public void SetTexture () {
		if(mymaterial == null)
		{
			currentmat = GetComponentInChildren<MeshRenderer>().sharedMaterial;
			mymaterial = (Material) Instantiate(currentmat);
			GetComponentInChildren<MeshRenderer>().material = mymaterial;
		}
		if(Random.Range (0f, 1f) <= 1f && GraffitiTextures != null && !TutorialManager.SharedInstance.TutorialMode)
		{
			Texture newmat = GraffitiTextures[Random.Range(0, GraffitiTextures.Count)];
			GetComponentInChildren<MeshRenderer>().material.SetTexture("_MainTex", newmat);
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
