/*
 * Holds every value the game keeps between sessions as public fields, which ProgressManager writes
 * and reads with XmlSerializer. The constructor and the field initializers give each list an empty
 * instance, so a fresh store has no null collections. The player ID is the one exception: it lives
 * in PlayerPrefs rather than in a field, so it survives a progress reset or a wiped save file.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Progress
{
	public int HighScore, HighestLoot, HighestDistance, HighestCritters, HighestObstacles;
	public int HighFBScore;
	public int LifetimeScore, LifetimeLoot, LifetimeDistance, LifetimeCritters, LifetimeObstacles;
	public int CurrentLoot;
	public List<AchievementProgress> AchievementProgresses;
	public List<Collectible.CollectibleType> Collectibles;
	public List<UpgradeProgress> UpgradeLevels;
	public List<PotionInventory> PotionQuantities;
	public bool CompletedTutorial, FollowedOnTwitter, LikedOnFacebook;
	public float SoundVolume, MusicVolume, Sensitivity;
	public int lastFBTransactionID = 0;
	public SkinManager.SkinTypes CurrentSkin;
	public List<SkinManager.SkinTypes> UnlockedSkins = new List<SkinManager.SkinTypes>();
	public List<bool> UnlockedTrinkets = new List<bool>();
	public List<bool> EquippedTrinkets = new List<bool>();
	public int LastDownloadInstruction;
	public System.DateTime LastRunDate;
	public bool StoreVisited = false;
	public bool LootBoosterUnlocked = false;
	public bool HasSubmittedW3IAction = false;
	
	public Progress()
	{
		AchievementProgresses = new List<AchievementProgress>();
		Collectibles = new List<Collectible.CollectibleType>();
		UpgradeLevels = new List<UpgradeProgress>();
		PotionQuantities = new List<PotionInventory>();
	}
	
	/// <summary>
	/// A deserialized save may leave UnlockedSkins null or empty, and either way EpicKnight becomes
	/// the only unlocked skin. A list that is not empty is left as it is, even when EpicKnight is
	/// missing from it.
	/// </summary>
	public void InitSkin()
	{
		if (UnlockedSkins == null) UnlockedSkins = new List<SkinManager.SkinTypes>();
		if(UnlockedSkins.Count == 0) {
			UnlockedSkins.Add(SkinManager.SkinTypes.EpicKnight);
		}
	}

	/// <summary>
	/// Creates a GUID only when the stored entry is empty. GetString returns an empty string for a
	/// missing key, so an ID that already exists is never replaced.
	/// </summary>
	public void InitID()
	{
		if(PlayerPrefs.GetString("OEK_USER_ID") == null || PlayerPrefs.GetString("OEK_USER_ID") == string.Empty)
		{
			Debug.Log("is null");
			System.Guid newID = System.Guid.NewGuid();
			Debug.Log(newID.ToString());
			PlayerPrefs.SetString("OEK_USER_ID", newID.ToString());
			Debug.Log(PlayerPrefs.GetString("OEK_USER_ID"));
		}
	}

	public string UserID()
	{
		InitID();
		
		return PlayerPrefs.GetString("OEK_USER_ID");
	}
	
	/// <summary>
	/// Debug text only: it covers loot, score and distance records, achievements, collectibles,
	/// upgrades and the two volumes, not every field.
	/// </summary>
	public override string ToString ()
	{
		string output = "Current Loot: " + CurrentLoot;
		output += "\nBest  - Score: " + HighScore + " Loot: " + HighestLoot + " Distance: " + HighestDistance;
		output += "\nTotal - Score: " + LifetimeScore + " Loot: " + LifetimeLoot + " Distance: " + LifetimeDistance;
		foreach (AchievementProgress p in AchievementProgresses) {
			output += "\n" + p.ToString();
		}		
		foreach (Collectible.CollectibleType t in Collectibles) {
			output += "\n" + t.ToString();
		}
		foreach (UpgradeProgress u in UpgradeLevels) {
			output += "\n" + u.ToString();
		}
		output += "\n SoundVolume: " + SoundVolume;
		output += "\n MusicVolume: " + MusicVolume;
		return output;
	}
}
