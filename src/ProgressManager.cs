/*
 * Owns the single Progress object of the running game and keeps it on disk. Awake loads it: the
 * bytes come from the local file or, in the Facebook build, from FBProgressManager's downloaded
 * string. They are decrypted with Warble and deserialized from XML, and any failure falls back to
 * the defaults from Initialize. Save runs the reverse: it writes an ALT_ file, copies it over the
 * main file, and uploads the same bytes for Facebook. Many mutators save at once unless doSave is
 * false; others change memory only and rely on a later Save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class ProgressManager : MonoBehaviour
{
    public static ProgressManager SharedInstance;

    public AchievementManager AchievementManager;
    public PickUpRuleManager PickUpRuleManager;
    /// <summary>
    /// Replaced wholesale by Initialize and DeserializeProgress, so a caller that kept the object
    /// from GetProgressStore holds the old instance after a load or reset.
    /// </summary>
    private Progress ProgressStore;
	
	private string SaveDataPath = @"newprogress.txt";
	/// <summary>
	/// Inspector toggle: setting it clears the collected items once in the next Update, and the
	/// toggle then turns itself off.
	/// </summary>
	public bool ClearCollectibles;
	public GameObject purchaseLootDelegate;
	
	public string HighScoreLeaderboardID;
	public string LootLeaderboardID;
	public string DistanceLeaderboardID;
	public string CritterLeaderboardID;
	public string ObstacleLeaderboardID;
	
	/// <summary>
	/// Decides whether Load may take the server copy and whether Save uploads.
	/// </summary>
	public bool isFacebook = false;
	
    void Update() {
		if(ClearCollectibles)
		{
			ClearCollectibles = false;
			// The cleared list reaches disk only with the next Save.
			ProgressStore.Collectibles.Clear();
		}
	}

    private void Initialize()
    {
		// lastFBTransactionID is carried over from the old store, so resets and wiped saves keep
		// it while every other field returns to its default.
		int transactionID = 0;
		if (ProgressStore != null) 
		{
			transactionID = ProgressStore.lastFBTransactionID;
		}
		
        ProgressStore = new Progress();
        ProgressStore.SoundVolume = 0.5f;
        ProgressStore.MusicVolume = 0.5f;
        ProgressStore.Sensitivity = 0.75f;
		// Ensures a player ID exists in PlayerPrefs; an existing ID is kept.
		ProgressStore.InitID();
		ProgressStore.lastFBTransactionID = transactionID;
    }

    void Awake()
    {
        SharedInstance = this;
        // Loading in Awake makes the store exist before other components' Start methods read it. A
        // load that wipes a bad save calls Save, which deletes the placeholder, and
        // WritePlaceholderFile then recreates it.
        Load();
		WritePlaceholderFile();
    }
	
	public void ResetProgress()
	{
		// Initialize and Save run first so the managers below rebuild from the empty store.
		// ResetTutorialProgress then saves once more.
		Initialize();
		Save();
		if(PlayerPrefs.HasKey("NextPromoCheck")) {
			PlayerPrefs.DeleteKey("NextPromoCheck");
		}
		SharedInstance.ResetTutorialProgress();
		TutorialManager.SharedInstance.FullReset();
		PathMaster.SharedInstance.ResetPathOnly();
		StoreManager.SharedInstance.ClearUpgradesCache();
		PotionManager.SharedInstance.UnequipAllPotions();
		PotionManager.SharedInstance.RebuildPotionQuantitiesCache();
		SkinManager.SharedInstance.EquipSkin(SkinManager.SkinTypes.EpicKnight);
		TrinketManager.SharedInstance.Reset();	
		StartCoroutine(PathMaster.SharedInstance.PickUpManager.RebuildPickUpSpawnPool());
	}
	
	/// <summary>
	/// Resets and saves only the store; unlike ResetProgress, the other managers keep their cached
	/// state.
	/// </summary>
	public void ABTestMidRunReset()
	{
		Initialize();
		Save();
	}

    public void Save()
    {
		// Frees the space the 20480-byte placeholder held before the save is written. File.Delete
		// does not throw when the file is already gone.
		DeletePlaceholderFile();
        {
            Debug.Log("Saving");
            using (MemoryStream memory = new MemoryStream())
            {
                XmlSerializer xmlSv = new XmlSerializer(typeof(Progress));
                xmlSv.Serialize(memory, ProgressStore);
                Debug.Log("Stream Length: " + memory.Length);
                // Load builds Warble with the same value to reverse this.
                Warble cipher = new Warble(82572);
              	byte[] serialized = memory.ToArray();
                byte[] encrypted = cipher.Encrypt(ref serialized);
                string fileName = GetFileName();              
				string altFileName = GetAltFileName();

                Debug.Log("RECORD File: " + fileName);

				bool written = false;
				try
				{ 
               		// File.Create truncates any older ALT_ file, and the main file stays untouched
               		// until the copy below.
               		using (FileStream file = File.Create(altFileName))
               		{
						file.Write(encrypted, 0, encrypted.Length);
                   		 file.Close();
               		}
					written = true;
				}
				catch (System.Exception e)
				{
					Debug.Log("Save Exception: " + e);
				}
				
				Debug.Log("Records Saved");
				
				// A failed write leaves the main file as it was rather than copying a broken one over it.
				try
				{
					if (written) File.Copy(altFileName, fileName, true);
				}
				catch(System.Exception e)
				{
					Debug.Log("Copy Exception: " + e);
				}
				
				// The upload uses the encrypted bytes even when both file steps failed. They go up
				// as Base64 text, which Load later decodes with FromBase64String.
				if (isFacebook) FBProgressManager.SharedInstance.Save(System.Convert.ToBase64String(encrypted));
            }
        }
        Debug.Log("Saving Progress Store - : " + ProgressStore.ToString());
    }
	
	public void DeserializeProgress(byte[] originalData)
	{
		// A null input keeps the current store, which Load has already reset through Initialize.
		if(originalData == null) 
		{
			Debug.Log("progress data is null?");
			return;
		}
		
		using (MemoryStream memory = new MemoryStream(originalData)) 
		{
			try {
			
				XmlSerializer xmlSv = new XmlSerializer(typeof(Progress));
				Debug.Log("deserialize");
				XmlReaderSettings settings = new XmlReaderSettings();
				// With DTDs prohibited, a save that contains one throws and lands in the catch
				// below, which wipes it.
				settings.ProhibitDtd = true;
				settings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(memory, settings))
				{
					ProgressStore = (Progress)xmlSv.Deserialize(reader);
				}
                Debug.Log("Loaded Data - " + ProgressStore.ToString());
                if (ProgressStore.UserID() == null) {
                    ProgressStore.InitID();
                    Save();
                }
			}
			catch
			{
				// we failed to deserialize the saved data.  Wipe it.
				Initialize();
				// Saving here overwrites the unreadable file with defaults, so the next launch
				// reads a valid save and does not fail the same way again.
				Save();
			}
		}
	}

    public void Load()
    {
        // Defaults come first, so every early return below leaves a usable store.
        Initialize();
        
		string readFilename = GetFileName();
		// The Facebook build reads the progress the server sent (FBProgressManager.LoadRequest) when there is one.
		bool fromServer = isFacebook && FBProgressManager.encodedProgress != null;
        Debug.Log("checking file: " + readFilename);
        // With no server copy and no file, the store stays at its defaults.
        if (!fromServer && !File.Exists(readFilename))
        {
            Initialize();
            Debug.Log("No progress found!");
            return;
        }
        Debug.Log("Reading: " + readFilename);
        try
        {
			// The server copy is Base64 and is decoded to bytes; otherwise the file is opened
			// read-only. A malformed Base64 string throws FormatException, which the outer catch
			// logs while the store stays at defaults.
			using (Stream saveData = fromServer ? (Stream)new MemoryStream(System.Convert.FromBase64String(FBProgressManager.encodedProgress)) : new FileStream(readFilename, FileMode.Open, FileAccess.Read))
            {
               // Stream.Read may return fewer bytes than asked for, so the loop repeats until the
               // whole length is read or Read returns 0 at the end of the stream.
               byte[] encrypted = new byte[saveData.Length];
               int toRead = (int)saveData.Length;
               int bytesRead = 0;
               while(toRead > 0) {
                  int n = saveData.Read(encrypted, bytesRead, toRead);
                  if(n == 0) break;
                  bytesRead += n; toRead -= n;
               }
               // Closed before a wipe in DeserializeProgress saves over this file.
               saveData.Close();
			   
			   Warble cipher = new Warble(82572);
			
				byte[] decrypted = cipher.Decrypt(ref encrypted);
				
                // A null result leaves the defaults in memory without saving, so the file on disk
                // keeps its bytes.
                if (decrypted == null)
                {
                    Debug.Log("DECRYPT FAIL");
						
					return;
                }
				else
				{
					try
					{
						// DeserializeProgress catches its own parse errors and wipes the save;
						// this catch only logs whatever escapes it.
						DeserializeProgress(decrypted);
					}
					catch (System.Exception e)
					{
						Dictionary<string, string> parms = new Dictionary<string, string>();
						parms.Add("Exception", e.ToString());
						Debug.Log("Load Deserialize Exception: " + e);
					}
                }
            }
        }
        catch (System.Exception e)
        {
			Dictionary<string, string> parms = new Dictionary<string, string>();
			parms.Add("Exception", e.ToString());
			Debug.Log("Load Exception: " + e);
        }
    }
	
	public void PurchaseLoot(LootIAPItem iapDef, GameObject requestingObject, bool doSave = true)
	{
		// Remembers the requester so ReportLootPurchase can send it the result. The loot is
		// credited before that report.
		purchaseLootDelegate = requestingObject;
		ProgressStore.CurrentLoot += iapDef.LootAmount;
		if (doSave) 
		{
			Save();
		}
		// Reports success (0) at once, which sends PurchaseDone to requestingObject and its
		// children.
		ReportLootPurchase(0);
	}
	
	/// <summary>
	/// BroadcastMessage reaches the stored object and all its children, and clearing the object
	/// afterwards gives each purchase a single report. With no object stored, the call does
	/// nothing.
	/// </summary>
	public void ReportLootPurchase(int error)
	{
		if (purchaseLootDelegate != null) 
		{
			purchaseLootDelegate.BroadcastMessage("PurchaseDone", error, SendMessageOptions.DontRequireReceiver);
			purchaseLootDelegate = null;
		}
	}
    
    /// <summary>
    /// Example: with HighestLoot 120 and loot 150, CurrentLoot and LifetimeLoot grow by 150 and
    /// HighestLoot becomes 150. The record compares one call's amount, not a total, so it stands
    /// for a best run only when called once per run, as UpdateRecords does.
    /// </summary>
    public void AddLoot(int loot, bool recordHighRunLoot = true, bool doSave = true)
    {
		ProgressStore.LifetimeLoot += loot;
        ProgressStore.CurrentLoot += loot;
        if (recordHighRunLoot && loot > ProgressStore.HighestLoot)
            ProgressStore.HighestLoot = loot;
			
		if (doSave) 
		{
			Save();
		}
    }

    public Progress GetProgressStore()
    {
        return ProgressStore;
    }

    private void UpdateHighScore(int score)
    {
		ProgressStore.LifetimeScore += score;
		
		// This method only reads HighFBScore, which changes through UpdateHighFBScore. Until that
		// is called, every run above the old value posts again.
		if (score > ProgressStore.HighFBScore) 
		{
			// if we have not reached the high score in fb then we are going to send a post
			TwitterInit.PostFacebookScore(score);
		} 
		else 
		{
			Debug.Log("Score not high enough to post to FB. Current FB Score: " + ProgressStore.HighFBScore);
		}
		
		if (score > ProgressStore.HighScore) 
		{
			ProgressStore.HighScore = score;
		}		
    }
	
	public void UpdateHighFBScore(int score)
	{
		ProgressStore.HighFBScore = score;
	}

    private void UpdateDistanceRecords(int dist)
    {
		ProgressStore.LifetimeDistance += dist;
        if (dist > ProgressStore.HighestDistance)
            ProgressStore.HighestDistance = dist;
    }

   private void UpdateCritterRecords(int critters)
    {
        ProgressStore.LifetimeCritters += critters;
        if (critters > ProgressStore.HighestCritters)
            ProgressStore.HighestCritters = critters;
    }

    private void UpdateObstacleRecords(int obstacles)
    {
        ProgressStore.LifetimeObstacles += obstacles;
        if (obstacles > ProgressStore.HighestObstacles)
            ProgressStore.HighestObstacles = obstacles;
    }


    /// <summary>
    /// Folds one run's results into the records. None of these steps saves, so the caller must call
    /// Save to keep them.
    /// </summary>
    public void UpdateRecords(int score, int dist, int loot, int critters, int obstacles)
    {
		AddLoot(loot, true, false);
        UpdateHighScore(score);
        UpdateDistanceRecords(dist);
        UpdateCritterRecords(critters);
        UpdateObstacleRecords(obstacles);
    }

    public void ReportRecords()
    {
    }

    public int GetCurrentLoot()
    {
        return ProgressStore.CurrentLoot;
    }

    /// <summary>
    /// There is no balance check here: without CanSpendLoot first, CurrentLoot can go below zero.
    /// </summary>
    public void SpendLoot(int Amount, bool doSave = true)
    {
        ProgressStore.CurrentLoot -= Amount;
		if (doSave) 
		{
			Save();
		}
    }

    public AchievementProgress GetAchievementProgressForID(string identifier)
    {
        foreach (AchievementProgress ap in ProgressStore.AchievementProgresses)
        {
            if (identifier == ap.achievementID)
            {
                return ap;
            }
        }
        return null;

    }

    public bool AchievementIsComplete(string identifier)
    {
        foreach (AchievementProgress ap in ProgressStore.AchievementProgresses)
        {
            if (identifier == ap.achievementID)
            {
                return ap.complete;
            }
        }
        return false;
    }

    public void AddProgressToAchievement(string identifier, int progress, bool doSave = true)
    {
		// During a running game before the tutorial is done, progress is dropped rather than
		// stored.
		if (! TutorialComplete() && GameMaster.SharedInstance.CurrentGameMode == GameMaster.GameMode.Running) 
		{
			return;
		}
        // if this is a new achievement for us...
        AchievementProgress AP = GetAchievementProgressForID(identifier);
        if (AP == null)
        {
            AP = new AchievementProgress(identifier);
            ProgressStore.AchievementProgresses.Add(AP);
        }

        // if already complete exit this method
        if (AP.complete)
        {
            return;
        }

        // or add the progress
        AP.numberCompleted += progress;

		// Example: with NumberToComplete 1000, numberCompleted 950 and progress 80, the count
		// reaches 1030, which meets the target and completes the achievement. Progress short of
		// completion stays in memory, because this method saves only on completion. An identifier
		// with no Achievement only accumulates its count.
		Achievement achievement = AchievementManager.GetAchievementWithIdentifier(identifier);

        // if that indicates completion
        if (achievement && AP.numberCompleted >= achievement.NumberToComplete)
        {
			
			// The identifier is added once, because a complete entry returns early above.
			Character.SharedInstance.AchievementsThisRun.Add(achievement.Identifier);


            // lets mark it complete
            AP.complete = true;
			
			// now we can push an achievement to the Twitter and/or Facebook
			TwitterInit.PostFacebookAchievement(achievement);

			// if this is a game run...
			if (GameMaster.SharedInstance.CurrentGameMode != GameMaster.GameMode.Staging) 
			{
				
				// Try to make the achievement scroll active in the scene
				if (!MidRunAchievement.SharedInstance.gameObject.active) MidRunAchievement.SharedInstance.gameObject.SetActiveRecursively(true);
				
                // show the achievement progress
				MidRunAchievement.SharedInstance.AccomplishAchievement(achievement);
			}
			
			// if saving is in our directive
			if (doSave) 
			{
				// save off the achievement progress
            	Save();
			}
        }
    }

    public void ReportAchievements()
    {
    }
	
	/// <summary>
	/// Zeroes the counts of incomplete single-run achievements so they start each run fresh;
	/// completed ones keep their count. Nothing is saved here.
	/// </summary>
	public void ResetSingleRunAchievements()
	{
		foreach (AchievementProgress ap in ProgressStore.AchievementProgresses)
        {
            if (ap.complete)
            {
                continue;
            }
			
			if (AchievementManager.AchievementIsSingleRun(ap.achievementID)) ap.numberCompleted = 0;
		}
	}
	
	/// <summary>
	/// Each identifier keeps its own count and threshold, so one value feeds every tier at once.
	/// The skin-specific achievement counts only while that skin is equipped.
	/// </summary>
	public void CheckLootAchievements(int lootCollected)
	{
        // get the loot gatherer achievements
		AddProgressToAchievement("A-5", lootCollected);
		AddProgressToAchievement("A-6", lootCollected);
		AddProgressToAchievement("A-7", lootCollected);
		AddProgressToAchievement("A-8", lootCollected);
        
        // get the Mayor Knight achievements
		if(SkinManager.SharedInstance.CurrentSkin == SkinManager.SkinTypes.MayorKnight) 
		{
			AddProgressToAchievement("A-30", lootCollected);
		}		
	}
	
	public void CheckRunDistanceAchievements(int distance)
	{
        // get the Great Adventurer Achievements
		AddProgressToAchievement("A-1", distance);
		AddProgressToAchievement("A-2", distance);
		AddProgressToAchievement("A-3", distance);
		AddProgressToAchievement("A-4", distance);
        
        // get the Marathon Knight achievements
		if(SkinManager.SharedInstance.CurrentSkin == SkinManager.SkinTypes.MarathonKnight) 
		{
			AddProgressToAchievement("A-31", distance);
		}
			
	}
	
	public void CheckScoreAchievements(int Score)
	{
        // get the Score Crusher achievements
		AddProgressToAchievement("A-9", Score);
		AddProgressToAchievement("A-10", Score);
		AddProgressToAchievement("A-11", Score);
		AddProgressToAchievement("A-12", Score);
	}
    
    /// <summary>
    /// Each threshold met adds 1 to its achievement. For example, a peak multiplier of 120 advances
    /// A-36 and A-37 but not A-38.
    /// </summary>
    public void CheckMaximumMultiplierAchievements(int maximumScoreMultiplier)
    {
        // get the Multiplier Maximus Achievements
        if(maximumScoreMultiplier >= 50) {
            AddProgressToAchievement("A-36", 1);
        }
        if(maximumScoreMultiplier >= 100) {
            AddProgressToAchievement("A-37", 1);
        }
        if(maximumScoreMultiplier >= 250) {
            AddProgressToAchievement("A-38", 1);
        }
    }

	public void CheckCritterAchievements(int numKilled)
	{
		AddProgressToAchievement("A-13", numKilled);
		AddProgressToAchievement("A-14", numKilled);
		AddProgressToAchievement("A-15", numKilled);
	}
	
	public void CheckObstacleAchievements(int numDestroyed)
	{
        // Crushinator Achievements
		AddProgressToAchievement("A-16", numDestroyed);
		AddProgressToAchievement("A-17", numDestroyed);
		AddProgressToAchievement("A-18", numDestroyed);
        
        // Dread Knight Achievements
        if(SkinManager.SharedInstance.CurrentSkin == SkinManager.SkinTypes.DreadKnight) {
			AddProgressToAchievement("A-39", numDestroyed);
        }
	}

    /// <summary>
    /// A collectible that is already owned returns before the save, so the list holds each type
    /// once.
    /// </summary>
    public void CollectCollectible(Collectible c, bool doSave = true)
    {
		if (HasCollectible(c)) 
		{
			return;
		}
		
        ProgressStore.Collectibles.Add(c.MyType);
		if (doSave) 
		{
			Save();
		}
    }
	
	public List<Collectible> AllCollectibles()
	{
		return PickUpRuleManager.Collectibles;
	}

    public bool HasCollectible(Collectible c)
    {
        if (ProgressStore.Collectibles.Contains(c.MyType))
        {
            return true;
        }
        return false;
    }
	
	public bool HasCollectible(Collectible.CollectibleType t)
    {
        if (ProgressStore.Collectibles.Contains(t))
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Counts each enum value from 0 up to, but not including, Max that the list holds. Values at
	/// or above Max are not counted, and neither are repeated entries.
	/// </summary>
	public int NumberOfCollectablesObtained()
	{
		int count = 0;
		for(int i = 0; i < (int)Collectible.CollectibleType.Max; i++)
		{
			if(HasCollectible((Collectible.CollectibleType)i))
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// An equal amount passes: 100 loot can buy an item that costs 100.
	/// </summary>
	public bool CanSpendLoot(int amount)
	{
		if (ProgressStore.CurrentLoot < amount)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// Get-or-create: a type with no stored entry gets a new one, so even reading a level adds that
    /// entry to the store, and the next Save writes it.
    /// </summary>
    private UpgradeProgress GetUpgradeProgressForChainType(UpgradeChain.UpgradeType type)
    {
        foreach (UpgradeProgress up in ProgressStore.UpgradeLevels)
        {
            if (up.upgradeType == type)
            {
                return up;
            }
        }
        UpgradeProgress uup = new UpgradeProgress(type);
        ProgressStore.UpgradeLevels.Add(uup);
        return uup;
    }

    public int GetUpgradeLevelForChainType(UpgradeChain.UpgradeType type)
    {
        return GetUpgradeProgressForChainType(type).UpgradeLevel;
    }

    /// <summary>
    /// When loot is short, returns false and changes nothing. Otherwise it raises the level by one
    /// and spends the cost, saving once through SpendLoot when doSave is set.
    /// </summary>
    public bool PurchaseUpgradeForChainType(UpgradeChain.UpgradeType type, int cost, bool doSave = true)
    {
		bool canSpend = CanSpendLoot(cost);
		if (canSpend) 
		{
			
	        UpgradeProgress up = GetUpgradeProgressForChainType(type);
	        up.UpgradeLevel += 1;
	        SpendLoot(cost, doSave);
		}
		return canSpend;
    }
	
    /// <summary>
    /// Same get-or-create rule as upgrades: an unknown potion type is added to PotionQuantities.
    /// </summary>
    private PotionInventory GetPotionInventory(PotionManager.PotionTypes type)
    {
        foreach (PotionInventory pi in ProgressStore.PotionQuantities)
        {
            if (pi.potionType == type)
            {
                return pi;
            }
        }
        PotionInventory newInventory = new PotionInventory(type);
        ProgressStore.PotionQuantities.Add(newInventory);
        return newInventory;
    }
	
    public void AddPotion(PotionManager.PotionTypes potionType, int quantity, bool doSave = true)
    {
        PotionInventory inventory = GetPotionInventory(potionType);
        inventory.Quantity += quantity;
		if (doSave) 
		{
			Save();
		}
    }
    
    public void RemovePotion(PotionManager.PotionTypes potionType, bool doSave = true)
    {
        PotionInventory inventory =  GetPotionInventory(potionType);
        // inventory can never be null as we only call this from PotionManager.RemoveUsedPotions which goes through currently active slotted Potions
        inventory.Quantity -= 1;
		if (doSave) 
		{
			Save();
		}
    }
	
	public List<PotionInventory> GetPotionQuantities()
	{
		return ProgressStore.PotionQuantities;
	}
	
	/// <summary>
	/// InitSkin runs first, so an empty or missing list reports EpicKnight as unlocked.
	/// </summary>
	public bool IsSkinUnlocked(SkinManager.SkinTypes skinType)
	{
		ProgressStore.InitSkin();
		return ProgressStore.UnlockedSkins.Contains(skinType);
	}
	
	

    /// <summary>
    /// Changes memory only; the next Save writes the unlock.
    /// </summary>
    public void UnlockSkin(SkinManager.SkinTypes skinType)
    {
		if (IsSkinUnlocked(skinType) == true) 
		{
			return;
		}
        ProgressStore.UnlockedSkins.Add(skinType);
    }
	
	/// <summary>
	/// Saves only when the skin actually changes, so equipping the same skin again costs no write.
	/// </summary>
	public void SaveCurrentSkin(SkinManager.SkinTypes skinType)
	{
		bool changed = ProgressStore.CurrentSkin != skinType;
		ProgressStore.CurrentSkin = skinType;
		if (changed) 
		{
			Save();
		}
	}
	
	public SkinManager.SkinTypes GetCurrentSkin()
	{
		return ProgressStore.CurrentSkin;
	}
	

    
	public void ResetTutorialProgress()
	{
		ProgressStore.CompletedTutorial = false;
		Save();
	}
	
	public void EndTutorialMode()
	{
		AnalyticsManager.logEvent("Tutorial Completed",false);
		ProgressStore.CompletedTutorial = true;
		Save();
	}
	
	public bool TutorialComplete()
	{
		return ProgressStore.CompletedTutorial;
	}

	
	public float GetSoundVolume()
	{
		return ProgressStore.SoundVolume;
	}
	
	public float GetMusicVolume()
	{
		return ProgressStore.MusicVolume;
	}
	
	/// <summary>
	/// This setter and the settings setters below it write the whole save file on every call.
	/// </summary>
	public void SetSoundVolume(float vol)
	{
		ProgressStore.SoundVolume = vol;
		Save();
	}

	public void SetMusicVolume(float vol)
	{
		ProgressStore.MusicVolume = vol;
		Save();
	}
	
	public void SetSensitivity(float s)
	{
		ProgressStore.Sensitivity = s;
		Save();
	}

	
	public float GetSensitivity()
	{
		return 0.75f;
	}
	
	public int GetLastInstruction()
	{
		return ProgressStore.LastDownloadInstruction;
	}
	
	public void SetLastInstruction(int num)
	{
		ProgressStore.LastDownloadInstruction = num;
		Save();
	}
	
	public bool HasLikedFacebook()
	{
		return ProgressStore.LikedOnFacebook;
	}
	
	public bool HasFollowedTwitter()
	{
		return ProgressStore.FollowedOnTwitter;
	}
	
	public void LikedFacebook()
	{
		ProgressStore.LikedOnFacebook = true;
		Save();
	}
	
	public void FollowedTwitter()
	{
		ProgressStore.FollowedOnTwitter = true;
		Save();
	}
	
	public bool HasSubmittedW3IAction()
	{
		return ProgressStore.HasSubmittedW3IAction;
	}
	
	
	/// <summary>
	/// Both names sit under Application.persistentDataPath. The alt name only adds an ALT_ prefix,
	/// giving ALT_newprogress.txt beside newprogress.txt.
	/// </summary>
	private string GetFileName() 
	{
		string directoryPath = Application.persistentDataPath + Path.DirectorySeparatorChar;
		
		return directoryPath + SaveDataPath;
	}
	
	
	private string GetAltFileName() 
	{
		string directoryPath = Application.persistentDataPath + Path.DirectorySeparatorChar + "ALT_";
		return directoryPath + SaveDataPath;
	}
	
	private string GetDummyFileName()
	{
		string directoryPath = Application.persistentDataPath + Path.DirectorySeparatorChar;
		
		return directoryPath + "SpaceHolder.dat";
	}

	/// <summary>
	/// Reserves 20480 zero bytes in a file that Save deletes before it writes. An existing
	/// placeholder is left as it is. If the file cannot be created, the player gets a dialog saying
	/// that progress can't be saved.
	/// </summary>
	public void WritePlaceholderFile()
	{
		string dummyFileName = GetDummyFileName();
		if (File.Exists(dummyFileName)) 
		{
			return;
		}
		byte[] spaceHolder = new byte[20480];
		try
		{
			using (FileStream file = File.Create(dummyFileName))
			{
				file.Write(spaceHolder, 0, spaceHolder.Length);
				file.Close();
			}
		}
		catch (System.Exception e)
		{
			Dictionary<string, string> parms = new Dictionary<string, string>();
			parms.Add("Exception", e.ToString());
			Debug.Log("Dummy Save Exception: " + e);
			DialogBox warning = DialogManager.SharedInstance.AddDialogBox("File Access Problem", "Caution, unable to write files.  This means your game progress can't be saved!  Reason: " + e.Message, false);
			warning.AddDismissButton("OK");
		}
		
		Debug.Log("-------- Dummy File Save ---------");
	}
	
	private void DeletePlaceholderFile()
	{
		string dummyFileName = GetDummyFileName();
		File.Delete(dummyFileName);
	}
	
	
}
