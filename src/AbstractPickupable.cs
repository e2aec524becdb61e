/*
 * Handles collecting a pickup. A collision with this object, or being within 8 units of the
 * character while it is ManaMad, leads to PickThisUp. PickThisUp first lets a subclass apply its
 * effect through HandleBeingPickedUp, then plays the sound and particle effects and returns the
 * object to the "PickUps" pool. DespawnRecursively does the same pool return without any effects.
 */
using UnityEngine;

public class AbstractPickupable : MonoBehaviour
{
	public GameObject ParticleEffect;
	public GameObject ParticleEffect2;
	public GameObject ManaMadPickupParticle;
	public GameObject IndicatorGlow;
	public AudioClip SoundEffect;

	/// <summary>
	/// Ignores hits on any other object. For its own GameObject, it sets the character's
	/// CollisionHandled flag before collecting.
	/// </summary>
	private void Collided(Object hitObject)
	{
		GameObject hitGameObject = hitObject as GameObject;
		if (hitGameObject == this.gameObject)
		{
			Character.SharedInstance.CharacterCollision.CollisionHandled = true;
			this.PickThisUp();
		}
	}

	private void PickThisUp()
	{
		this.HandleBeingPickedUp(Character.SharedInstance);

		if (SoundEffect != null)
		{
			AudioManager.Play(SoundEffect.name);
		}
		
		if (ParticleEffect != null)
		{
			// Each effect spawns 0.1 units along the pickup's up axis and is destroyed after 5
			// seconds, regardless of when the pickup itself returns to its pool.
			var effect = (GameObject)Instantiate(ParticleEffect);
			effect.transform.position = this.transform.position + 0.1f * this.transform.up;
			Destroy(effect, 5.0f);
		}

		if (ParticleEffect2 != null)
		{
			var effect = (GameObject)Instantiate(ParticleEffect2);
			effect.transform.position = this.transform.position + 0.1f * this.transform.up;
			Destroy(effect, 5.0f);
		}
		
		SpawnPool pickUpPool = PoolManager.Pools["PickUps"];
		pickUpPool.Despawn(this.transform);
		this.transform.parent = pickUpPool.transform;
	}
	
	public void CheckForManaMadPickup()
	{
		if (Character.SharedInstance.ManaMad && Vector3.Distance(this.transform.position, Character.SharedInstance.CharacterStage.transform.position) < 8.0f)
		{
			if (ManaMadPickupParticle != null)
			{
				var effect = (GameObject)Instantiate(ManaMadPickupParticle);
				effect.transform.position = this.transform.position + 0.1f * this.transform.up;
				Destroy(effect, 3.0f);
			}
		
			this.PickThisUp();
		}
	}

	protected virtual void HandleBeingPickedUp(Character character)
	{
	}

	public void DespawnRecursively()
	{
		SpawnPool pickUpPool = PoolManager.Pools["PickUps"];
		pickUpPool.Despawn(this.transform);
		this.transform.parent = pickUpPool.transform;
	}
}
