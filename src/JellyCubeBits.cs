/*
 * Plays the jellycube_bits sound at most once per bit, on its first collision after a random 0.3
 * to 1.6 second delay.
 */
using UnityEngine;

public class JellyCubeBits : MonoBehaviour {

	internal bool HasPlayed;
	internal float BitPlayCooldown = Random.Range(0.3f, 1.6f);
	void Update()
	{
		if (BitPlayCooldown > 0)
		{
			BitPlayCooldown -= Time.deltaTime;
		}
	}
	
	void OnCollisionEnter(  Collision collider ) 
	{
		if (BitPlayCooldown <= 0)
		{
			if (!HasPlayed)
			{
				AudioManager.Play("jellycube_bits");
				HasPlayed = true;
			}
		}
	}
}
