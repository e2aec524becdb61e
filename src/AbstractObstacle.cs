/*
 * Responds to rampage, shield and lightning. When destroyed it plays an effect in front of the
 * runner and replaces the tile's visualization with a straight piece from the TileVisualizations
 * pool. Each response here also counts ObstaclesSmashed. All but the sword one add loot, or check
 * obstacle achievements after a shield or lightning hit. OnSpawned reloads the shield multiplier
 * and rampage loot from StoreManager each time the pool spawns it.
 */
using System;
using UnityEngine;

public class AbstractObstacle : AbstractDestroyable
{	
	protected override void ProcessDestructionEffects()
	{
		AddFX(Character.SharedInstance);
		SwapWithStraight();
	}
	
	private void AddFX(Character c)
	{
		if (DestructionEffect != null)
		{
			GameObject destructionEffect = Instantiate(DestructionEffect) as GameObject;
			Transform t = c.CenterPoint;
			// The effect appears two units ahead of the runner's center point, facing the runner.
			// It is destroyed after 2 seconds, and the smash sound plays only when an effect
			// prefab is set.
			destructionEffect.transform.position = t.position + c.transform.forward*2;
			destructionEffect.transform.rotation = c.transform.rotation;
			Destroy(destructionEffect, 2);
			AudioManager.Play("obstacle_smash");
		}
	}
	
	private void SwapWithStraight()
	{
		//All this jazz does is spawn a straight path after erasing the currently existing path.
		PathTile tile = transform.root.gameObject.GetComponent<PathTile>();
		TileVisualization previousTileViz = tile.Visualization;
		// Kept so the straight piece takes the old visualization's orientation.
		Vector3 newTileRotation = previousTileViz.transform.localEulerAngles;
		
		// The tile's prefab reference is switched first, so the tile records the straight type.
		tile.VisualizationPrefab = PathMaster.SharedInstance.RuleManager.StraightTileViz();
		
		GameObject newTileViz = PoolManager.Pools["TileVisualizations"].Spawn(PathMaster.SharedInstance.RuleManager.StraightTileViz().transform, tile.gameObject, Vector3.zero, newTileRotation).gameObject;
		tile.Visualization = newTileViz.GetComponent<TileVisualization>();
		MeshRenderer[] viz = newTileViz.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in viz)
		{
			int index = 0;
			foreach (Material mat in renderer.materials)
			{
				// Only materials whose name starts with this prefix are retextured, using
				// LevelMaterials indexed by the tile's altitude cast to int.
				if (mat.name.StartsWith("dungeon_co"))
				{
					mat.mainTexture = PathMaster.SharedInstance.LevelMaterials[((int)tile.TileAltitude)].mainTexture;
				}
				index++;
			}	
		}
		
		SpawnPool pool = PoolManager.Pools["TileVisualizations"];
		// The old visualization is cleaned and despawned after the new one is assigned. It is then
		// reparented under the pool's transform.
		previousTileViz.Clean();
		Transform previousTransform = previousTileViz.transform;
		pool.Despawn(previousTransform);
		previousTransform.parent = pool.transform;
	}
	
	/// <summary>
	/// RespondsToSword stays false, so the SwordResponse override runs only for subclasses that
	/// enable it.
	/// </summary>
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
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		DestroyObjects();
		Character.SharedInstance.AddDestructionScore(ScoreValue);
		if (Character.SharedInstance.IsRampaging())
		{
			Character.SharedInstance.HitRampage();
			// Rampage loot is added only while rampaging, never for a ManaMad hit.
			Character.SharedInstance.AddLoot(RampageLootValue);
		}
		else if (Character.SharedInstance.ManaMad)
			Character.SharedInstance.HitMana();
		Character.SharedInstance.AddScoreMultiplier(ScoreMultiplier);
		Character.SharedInstance.ObstaclesSmashed++;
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
	
	protected override void ShieldResponse()
	{
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		Character.SharedInstance.HitShield();
		DestroyObjects();
		Character.SharedInstance.AddDestructionScore(ScoreValue);
		Character.SharedInstance.AddLoot(LootValue);
		// Shield hits use ShieldScoreMultiplier and add LootValue, unlike the base shield
		// response.
		Character.SharedInstance.AddScoreMultiplier(ShieldScoreMultiplier);
		Character.SharedInstance.ObstaclesSmashed++;
		DestructionPhrase(KnightPhrasesShield);
		ProgressManager.SharedInstance.CheckObstacleAchievements(1);
	}
	
	protected override void SwordResponse()
	{
		// The base response gives score, multiplier and a sword phrase. This override only adds
		// the smash count and checks no achievements.
		base.SwordResponse();
		Character.SharedInstance.ObstaclesSmashed++;
	}
	
	/// <summary>
	/// Store values are reread on every spawn, so pooled instances pick up current upgrades.
	/// </summary>
	protected override void OnSpawned ()
	{
		ShieldScoreMultiplier = StoreManager.GetShieldMultiplier();
		RampageLootValue = StoreManager.GetRampageLoot();
	}
}
