/*
 * On the first trigger entry after each spawn, throws a random number of randomly chosen rigidbody
 * prefabs out from the character's visualization in a cone and blasts them outward. The Scattered
 * flag blocks repeats until OnSpawned clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scatter : MonoBehaviour
{
	public List<Rigidbody> ScatterPrefabs;
	public Transform EmitPoint;
	public float MinExplosionMagnitude;
	public float MaxExplosionMagnitude;
	
	public int MinAmount = 1;
	public int MaxAmount = 20;
	
	public float MinConeAngle;
	public float MaxConeAngle;
	
	internal bool Scattered = false;

	void OnSpawned()
	{
		Scattered = false;
	}
	
	void OnTriggerEnter()
	{
		if (ScatterPrefabs.Count == 0)
		{
			return;
		}
		
		if (!Scattered) //block flying multiple time
		{
			// The int overload of Random.Range excludes its upper bound, so adding 1 makes
			// MaxAmount reachable; the defaults give 1 to 20 pieces.
			int amount = Random.Range(MinAmount, MaxAmount + 1);
			for (int i = 0; i < amount; i++)
			{

				int index = UnityEngine.Random.Range(0, ScatterPrefabs.Count);
				Rigidbody emit = Instantiate(ScatterPrefabs[index]) as Rigidbody;
				
				Transform character = Character.SharedInstance.CharacterVisualization.transform;
				
				emit.transform.position = character.position;
				emit.transform.eulerAngles = new Vector3(Random.Range(0f,360f),Random.Range(0f,360f),Random.Range(0f,360f));
				
				float angle = Random.Range(MinConeAngle, MaxConeAngle);
				
				float distance = 0.5f;
				// Degrees are converted to radians. For angle 30, the piece moves 0.43 forward,
				// then 0.25 up, and RotateAround v3 swings it to a random spot on a 0.25-radius
				// ring around the forward axis.
				emit.transform.position += distance * Mathf.Cos(angle * Mathf.PI/180) * character.forward;
				Vector3 v3 = emit.transform.position;
				emit.transform.position += distance * Mathf.Sin(angle * Mathf.PI/180) * character.up;
				
				// rotatearound
				emit.transform.RotateAround(v3,character.forward,Random.Range(0f,360f));	
				
				emit.AddExplosionForce(Random.Range(MinExplosionMagnitude, MaxExplosionMagnitude), character.position, 10f);
		
				Destroy(emit.gameObject, 8f);
			}
			Scattered = true; //Block scattering multiple times
		}

	}
}
