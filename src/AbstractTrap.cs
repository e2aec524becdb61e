/*
 * Responds to rampage, shield and lightning much as the obstacle base does, but destruction spawns
 * a smash effect and physics debris instead of swapping the tile. Each response counts
 * ObstaclesSmashed. All but the sword one also check obstacle achievements. Shield hits add
 * LootValue and use ShieldScoreMultiplier. Rampage hits add rampage loot only while rampaging.
 * OnSpawned reloads the store-driven values on every pool spawn.
 */
using System;
using UnityEngine;

public class AbstractTrap : AbstractDestroyable
{
	/// <summary>
	/// Vertical lift of the debris spawn point above the trap.
	/// </summary>
	public float LocalDebrisYOffset;
	
	protected override void ProcessDestructionEffects()
	{
		AddFX(Character.SharedInstance);
		AddDebris();
	}
	
	private void AddFX(Character c)
	{
		if (DestructionEffect != null)
		{
			GameObject destructionEffect = Instantiate(DestructionEffect) as GameObject;
			Transform t = c.CenterPoint;
			destructionEffect.transform.position = t.position + c.transform.forward*2;
			destructionEffect.transform.rotation = c.transform.rotation;
			Destroy(destructionEffect, 2);
			AudioManager.Play("obstacle_smash");
		}
	}
	
	private void AddDebris()
	{
		if (DebrisEffect != null)
		{
			GameObject debrisEffect = Instantiate(DebrisEffect) as GameObject;
			// Trap position plus the vertical offset, plus one unit along the runner
			// visualization's forward.
			debrisEffect.transform.position = transform.position + new Vector3(0, LocalDebrisYOffset, 0) + Character.SharedInstance.CharacterVisualization.transform.forward;
			debrisEffect.transform.rotation = transform.rotation;
			// Debris is removed after 5 seconds.
			Destroy(debrisEffect, 5);
			Rigidbody[] bChildren = debrisEffect.GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody r in bChildren)
			{
				// Each piece starts moving with the runner. The explosion then pushes it from a
				// point one unit up and one unit behind the runner, with force 600 to 900 and
				// radius 5.
				r.velocity = Character.SharedInstance.RunSpeed * Character.SharedInstance.transform.forward;
				Vector3 explosionCenter = Character.SharedInstance.CharacterVisualization.transform.position + Character.SharedInstance.transform.up - Character.SharedInstance.CharacterVisualization.transform.forward;
				r.AddExplosionForce(UnityEngine.Random.Range(600f, 900f), explosionCenter, 5);
			}
		}
	}
	
	protected override bool RespondsToRampage()
	{
		return true;
	}

	protected override bool RespondsToShield()
	{		
		return true;
	}

	protected override bool RespondsToLightning()
	{
		return true;
	}

	protected override void RampageResponse()
	{
		Character character = Character.SharedInstance;
		CharacterCollision collider = character.GetComponent<CharacterCollision>();
		collider.CollisionHandled = true;
		DestroyObjects();
		character.AddDestructionScore(ScoreValue);
		if (character.IsRampaging())
		{
			character.HitRampage();
			character.AddLoot(RampageLootValue);	
		}
		else if (character.ManaMad)
			character.HitMana();
		character.AddScoreMultiplier(ScoreMultiplier);	
		character.ObstaclesSmashed++;
		ProgressManager.SharedInstance.CheckObstacleAchievements(1);
	}
	
	protected override void ShieldResponse()
	{
		Character character = Character.SharedInstance;
		CharacterCollision cc = character.GetComponent<CharacterCollision>();
		cc.CollisionHandled = true;
		character.HitShield();
		DestroyObjects();
		character.AddDestructionScore(ScoreValue);
		// Unlike the obstacle version, no knight phrase plays on a shield hit.
		character.AddLoot(LootValue); 
		character.AddScoreMultiplier(ShieldScoreMultiplier);
		character.ObstaclesSmashed++;
		ProgressManager.SharedInstance.CheckObstacleAchievements(1);
	}

	protected override void LightningResponse()
	{
		Character character = Character.SharedInstance;
		character.HitLightning();
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		DestroyObjects();
		character.ObstaclesSmashed++;
		character.AddDestructionScore(ScoreValue);
		character.AddScoreMultiplier(2);
		ProgressManager.SharedInstance.CheckObstacleAchievements(1);
	}
	
	protected override void SwordResponse()
	{
		// Counts the smash but, unlike the other responses, does not check achievements.
		base.SwordResponse();
		Character.SharedInstance.ObstaclesSmashed++;
	}
	
	protected override void OnSpawned ()
	{
		ShieldScoreMultiplier = StoreManager.GetShieldMultiplier();
		RampageLootValue = StoreManager.GetRampageLoot();
	}
}
