using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievement Manager: Manages the set of achievements and checks if certain achievements are 
/// able to be unlocked upon player input (item collect, skin change, distance ran)
/// </summary>
public class AchievementManager : MonoBehaviour {
    public List<Achievement> Achievements;
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static AchievementManager SharedInstance;
	public static string rootFacebookServerURL = "http://game-server.example/";
	
    void Start()
    {
        // ProgressManager.SharedInstance and TrinketManager.SharedInstance must already be set
        // when this runs, or the check below throws.
        SharedInstance = this;

        // Retroactive achievement progress completion
        RetroactiveAchievementCheck();
    }

    /// <summary>
    /// Check for Retroactive achievement progress retroactively since Achievements were added after beta game was launched
    /// </summary>
    void RetroactiveAchievementCheck()
    {
        Debug.Log("Checking achievements retroactively...");
        // Each group is credited with the player's best stored value of one stat: distance A-1 to
        // A-4, loot, score, critters, obstacles.
        // This runs on every Start, not just once.
        int distanceMilestone = ProgressManager.SharedInstance.GetProgressStore().HighestDistance;
        int scoreHighScore = ProgressManager.SharedInstance.GetProgressStore().HighScore;
        int lootMilestone = ProgressManager.SharedInstance.GetProgressStore().HighestLoot;
        int obstacleMilestone = ProgressManager.SharedInstance.GetProgressStore().HighestObstacles;
        int critterMilestone = ProgressManager.SharedInstance.GetProgressStore().HighestCritters;

        ProgressManager.SharedInstance.AddProgressToAchievement("A-1", distanceMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-2", distanceMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-3", distanceMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-4", distanceMilestone, true);

        ProgressManager.SharedInstance.AddProgressToAchievement("A-5", lootMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-6", lootMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-7", lootMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-8", lootMilestone, true);

        ProgressManager.SharedInstance.AddProgressToAchievement("A-9", scoreHighScore, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-10", scoreHighScore, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-11", scoreHighScore, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-12", scoreHighScore, true);

        ProgressManager.SharedInstance.AddProgressToAchievement("A-13", critterMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-14", critterMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-15", critterMilestone, true);
        
        ProgressManager.SharedInstance.AddProgressToAchievement("A-16", obstacleMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-17", obstacleMilestone, true);
        ProgressManager.SharedInstance.AddProgressToAchievement("A-18", obstacleMilestone, true);

        // Check if all trinkets have been unlocked
        int numUnlocked = 0;
        // Seven or more unlocked trinkets credit A-41 with a single unit of progress.
        foreach (bool unlocked in TrinketManager.SharedInstance.UnlockedTrinkets) { if (unlocked) numUnlocked++; }
        if (numUnlocked >= 7)
        {
            ProgressManager.SharedInstance.AddProgressToAchievement("A-41", 1, true);
        }

        ProgressManager.SharedInstance.ResetSingleRunAchievements();
    }

    /// <summary>
    /// Returns the achievement with the identifier
    /// </summary>
    /// <param name="identifier">The achievement to get</param>
    /// <returns></returns>
    public Achievement GetAchievementWithIdentifier(string identifier)
    {
        // Linear search where the first match wins, so a duplicate identifier hides later entries.
        // A null identifier throws here.
        foreach (Achievement ach in Achievements)
        {
            if (identifier.Equals(ach.Identifier))
            {
                return ach;
            }
        }
        // Unknown identifiers are logged and give null, so callers must check the result.
        Debug.Log("Achievement not found with identifier: " + identifier);
        return null;
    }

	/// <summary>
	/// sees if given achievement type/identifier can be unlocked only once in a run
	/// </summary>
    public bool AchievementIsSingleRun(string identifier)
    {
        Achievement achievement = GetAchievementWithIdentifier(identifier);
		// Achievement is a MonoBehaviour, so this cast uses Unity's object check: it is false for
		// null and for destroyed components, so unknown ids give false.
		if ((bool)achievement)
		{
			return achievement.SingleRun;
		}
		return false;
    }
}
