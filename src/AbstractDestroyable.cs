/*
 * Handles smashable objects the runner collides with. Collided first checks that the hit object is
 * this object, a child or a grandchild. It then runs at most one response, picked from the shared
 * Character's state in a fixed priority: rampage or mana, then sword, shield, no sword, lightning.
 * Subclasses opt in by overriding the RespondsTo hooks, which all return false here, and may
 * replace the responses. The stock responses mark the collision handled, call the matching Hit
 * method, disable objects through DestroyObjects, and add score and multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbstractDestroyable : MonoBehaviour
{
	public GameObject DestructionEffect;
	public GameObject DebrisEffect;
	/// <summary>
	/// Passed to AddDestructionScore by every response here.
	/// </summary>
	public int ScoreValue = 50;
	internal int LootValue;
	internal int RampageLootValue;
	/// <summary>
	/// Used by the rampage, sword and shield responses. Lightning ignores it and always passes 2.
	/// </summary>
	internal int ScoreMultiplier = 1;
	/// <summary>
	/// Not read here. Subclasses pass it for shield hits instead of ScoreMultiplier.
	/// </summary>
	internal int ShieldScoreMultiplier = 1;
	/// <summary>
	/// Audio clip names handed to AudioManager.Play by DestructionPhrase.
	/// </summary>
	public List<string> KnightPhrasesSword = new List<string>();
	public List<string> KnightPhrasesShield = new List<string>();
	
	protected virtual void Collided(UnityEngine.Object hitObject)
	{
		GameObject gameObj = hitObject as GameObject;
		bool match = false;
		
		// Only direct children and their own children are searched, so a deeper descendant never
		// counts as a hit. The inner break leaves only the inner loop, which is harmless because
		// match stays true.
		foreach(Transform child in transform)
		{
			if(gameObj == child.gameObject)
			{
				match = true;
				break;
			}
			//if missing the correct gameobject check the second level
			foreach(Transform child2 in child)
			{
				if(gameObj == child2.gameObject)
				{
					match = true;
					break;
				}
			}
		}
		//is first object checked
		if(gameObj == gameObject)
			match = true;
		
		if(match)
		{
			Character character = Character.SharedInstance;
			// Since && binds tighter than ||, this reads as: responds to rampage and the runner is
			// either rampaging or ManaMad.
			if (RespondsToRampage() && character.IsRampaging() || (RespondsToRampage() && character.ManaMad))
			{
				RampageResponse();
			}
			else if (RespondsToSword() && character.HasSword())
			{
				SwordResponse();
			}
			else if (RespondsToShield() && character.HasShield())
			{
				ShieldResponse();
			}
			else if (RespondsToNoSword() && !character.HasSword() && !character.LightningCharged)
			{
				NoSwordResponse();
			}
			else if (character.LightningCharged && RespondsToLightning())
			{
				LightningResponse();
			}
		}
	}
	
	//In all RespondsTo functions, return TRUE if this destroyable object responds that way to a given dragon form, false otherwise
	// i.e. most objects ONLY respond to character mode: Fire (sword). Then you override RespondsToSword to return true. That handles it.
	protected virtual bool RespondsToRampage()
	{
		return false;
	}
	
	protected virtual bool RespondsToShield()
	{
		return false;
	}
	
	protected virtual bool RespondsToSword()
	{
		return false;
	}
	
	protected virtual bool RespondsToNoSword()
	{
		return false;
	}
	
	protected virtual bool RespondsToLightning()
	{
		return false;
	}	
	
	protected virtual void RampageResponse()
	{
		// Rampaging takes precedence, so HitMana is called only when ManaMad holds without
		// rampage.
		if (Character.SharedInstance.IsRampaging())
			Character.SharedInstance.HitRampage();
		else if (Character.SharedInstance.ManaMad)
			Character.SharedInstance.HitMana();
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		DestroyObjects();
		Character.SharedInstance.AddDestructionScore(ScoreValue);
		Character.SharedInstance.AddScoreMultiplier(ScoreMultiplier);
	}
	
	protected virtual void LightningResponse()
	{
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		Character character = Character.SharedInstance;
		character.HitLightning();
		DestroyObjects();
		character.AddDestructionScore(ScoreValue);
		// The multiplier is always 2 here, whatever ScoreMultiplier holds.
		character.AddScoreMultiplier(2);
	}
	
	protected virtual void ShieldResponse()
	{
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		Character.SharedInstance.HitShield();
		DestroyObjects();
		Character.SharedInstance.AddDestructionScore(ScoreValue);
		Character.SharedInstance.AddScoreMultiplier(ScoreMultiplier);
		DestructionPhrase(KnightPhrasesShield);
		
	}
	
	protected virtual void SwordResponse()
	{
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		Character.SharedInstance.HitSword();
		DestroyObjects();
		Character.SharedInstance.AddDestructionScore(ScoreValue); 
		Character.SharedInstance.AddScoreMultiplier(ScoreMultiplier);
		DestructionPhrase(KnightPhrasesSword);
	}
	
	protected virtual void NoSwordResponse()
	{
	}
	
	protected virtual void ProcessDestructionEffects()
	{
	}
	
	public void DestructionPhrase(List<string> list)
	{
		// Nothing plays for an empty list or while rampaging.
		if (list.Count > 0 && !Character.SharedInstance.Rampaging)
		{
			// The integer Range excludes its upper bound, so ran is 1..99 and the test passes for
			// 40 of 99 values, about 40%.
			int ran = UnityEngine.Random.Range(1, 100);
			if (ran <= 40)
			{
				// Gives an index from 0 to Count-1, so every phrase can be picked.
				int rand = UnityEngine.Random.Range(0, list.Count);
				AudioManager.Play(list[rand]);
			}
		}		
	}
	
	protected virtual void DestroyObjects()
	{	
		List<AbstractDestroyable> objectsToDestory = new List<AbstractDestroyable>();
		// The root must carry a PathTile with a Visualization, or the next line dereferences null.
		PathTile tile = gameObject.transform.root.GetComponent<PathTile>();
		AbstractDestroyable[] destroyableObjects = tile.Visualization.gameObject.GetComponentsInChildren<AbstractDestroyable>();
		
		foreach (AbstractDestroyable ad in destroyableObjects)
		{
			// This object is always included. Other destroyables on the tile are included only
			// when tagged MutualDestruction.
			if (ad.gameObject.tag.Equals("MutualDestruction") || ad == this)
				objectsToDestory.Add(ad);
		}
		
		foreach (AbstractDestroyable ad in objectsToDestory)
		{
			// Effects are processed before each object is deactivated.
			ad.ProcessDestructionEffects();
			ad.gameObject.SetActiveRecursively(false);
		}
		// Counted once per call, not once per destroyed object.
		TrinketManager.SharedInstance.IncrementEquipOMatic();
		// Disables this object even when it sits outside the tile visualization. In that case it
		// was not found above, so its effects did not run.
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Pool spawn hook. Subclasses reset their per-spawn state here.
	/// </summary>
	protected virtual void OnSpawned()
	{
	}
}
