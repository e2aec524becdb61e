/// <summary>
/// Base for killable critters: it opts into all four hazard responses, and each kill path bumps
/// CrittersKilled on the shared Character and calls CheckCritterAchievements(1). Sword and
/// lightning kills mark the character's collision handled, destroy the critter through
/// DestroyObjects, which also sets isDead, and add its ScoreValue plus a score multiplier; only the
/// sword path pays loot. OnSpawned refreshes the sword loot and multiplier from StoreManager, so
/// subclasses that override it must call base to keep them current.
/// </summary>
public class AbstractCritter : AbstractDestroyable
{
	public bool isDead;
	/// <summary>
	/// Score multiplier granted on a sword kill; stays 1 until OnSpawned replaces it with the store
	/// value.
	/// </summary>
	internal int SwordScoreMultiplier = 1;
	
	protected override void DestroyObjects()
	{
		base.DestroyObjects();
		isDead = true;
	}
	
	protected override bool RespondsToRampage()
	{
		return true;
	}

	protected override bool RespondsToShield()
	{
		return true;
	}

	protected override bool RespondsToSword()
	{
		return true;
	}
	
	protected override bool RespondsToLightning()
	{
		return true;
	}

	protected override void RampageResponse()
	{
		base.RampageResponse();
		
		Character.SharedInstance.CrittersKilled++;
		
        ProgressManager.SharedInstance.CheckCritterAchievements(1);
	}

	protected override void ShieldResponse()
	{
		base.ShieldResponse();
		
		Character.SharedInstance.CrittersKilled++;
		
		ProgressManager.SharedInstance.CheckCritterAchievements(1);

	}
	
	protected override void SwordResponse()
	{
		// handle destruction
		
		Character c = Character.SharedInstance;
		CharacterCollision cc = c.GetComponent<CharacterCollision>();
		cc.CollisionHandled = true;
		c.HitSword();
		DestroyObjects();
		c.AddDestructionScore(ScoreValue);
		
		// Loot paid is LootValue times the Extortion multiplier when that potion is equipped, e.g.
		// loot 10 with multiplier 3 pays 30; otherwise it is paid unscaled.
		int extortMultiplier = 1;
		if (PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Extortion))
		{
			extortMultiplier = PotionManager.SharedInstance.ExtortionMultiplier;
		}
		c.AddLoot(LootValue * extortMultiplier);
		c.AddScoreMultiplier(SwordScoreMultiplier);
		
		c.PlayCoinBurst();
		
		DestructionPhrase(KnightPhrasesSword);
		
		c.CrittersKilled++;
		
		ProgressManager.SharedInstance.CheckCritterAchievements(1);
	}

	protected override void LightningResponse()
	{
		Character c = Character.SharedInstance;
		c.HitLightning();
		Character.SharedInstance.CharacterCollision.CollisionHandled = true;
		DestroyObjects();
		c.CrittersKilled++;
		c.AddDestructionScore(ScoreValue);
		c.AddScoreMultiplier(2);
		
		ProgressManager.SharedInstance.CheckCritterAchievements(1);
	}	
	
	
	public void FireballResponse()
	{
		Character c = Character.SharedInstance;
		DestroyObjects();
		c.AddDestructionScore(ScoreValue);
		c.AddScoreMultiplier(1);
		c.CrittersKilled++;
		
		ProgressManager.SharedInstance.CheckCritterAchievements(1);
		ProgressManager.SharedInstance.AddProgressToAchievement("A-28", 1, true);
	}
	
	protected override void OnSpawned()
	{
		LootValue = StoreManager.GetSwordLoot();
		SwordScoreMultiplier = StoreManager.GetSwordMultiplier();
	}
}
