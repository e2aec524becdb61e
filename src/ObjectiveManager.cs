/*
 * Picks a random bounty objective for the player from AchievementsToSuggest. It skips achievements
 * that are already complete or whose prerequisite is not complete, and two achievements that also
 * need a particular skin or trinket pair. The pick is stored on MidRunAchievement as its
 * challenge, and ChallengeTier sets the loot reward that the panel displays.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In charge of managing the player's active objectives
/// Used to decide what objective to show the user
/// </summary>
public class ObjectiveManager : MonoBehaviour
{
    public static ObjectiveManager SharedInstance;
    public bool ObjectivesEnabled;

    /// <summary>
    /// The list starts empty here, so GetNextObjective returns null until entries are added to it.
    /// </summary>
    public List<Achievement> AchievementsToSuggest = new List<Achievement>()
	{
	};

	void Awake()
	{
		SharedInstance = this;
	}

	/// <summary>
	/// Is the achievement's PreReq Complete (linked list for achievements)
	/// </summary>
    bool IsPrereqComplete(Achievement ach)
    {
        // A missing prerequisite counts as met; otherwise only the direct prerequisite is checked,
        // not that prerequisite's own prerequisite.
        if (ach.GoalPrerequisite == null) return true;
        if (ProgressManager.SharedInstance.AchievementIsComplete(ach.GoalPrerequisite.Identifier)) return true;
        return false;
    }

	/// <summary>
	/// Get the Next Bounty for the player
	/// </summary>
	/// <returns></returns>
    public Achievement GetNextObjective()
    {
        // When objectives are off or the tutorial is running, this returns null and leaves
        // MidRunAchievement unchanged.
        if (!ObjectivesEnabled || TutorialManager.SharedInstance.TutorialMode) return null;

        List<Achievement> possibleobjs = new List<Achievement>();
        foreach (Achievement ach in AchievementsToSuggest)
        {
            if (IsPrereqComplete(ach) && !ProgressManager.SharedInstance.AchievementIsComplete(ach.Identifier))
            {
                // A-30 is offered only while the MayorKnight skin is worn, and A-42 only while
                // both ArmoryKey and CrystalBaller are equipped.
                if (ach.Identifier == "A-30")
                {
                    if (SkinManager.SharedInstance.CurrentSkin == SkinManager.SkinTypes.MayorKnight) possibleobjs.Add(ach);
                }
                else if (ach.Identifier == "A-42")
                {
                    if (TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.ArmoryKey) && TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.CrystalBaller))
                    {
                        possibleobjs.Add(ach);
                    }
                }
                else
                    possibleobjs.Add(ach);
            }
        }

        // With no candidate left there is nothing to offer.
        if (possibleobjs == null || possibleobjs.Count == 0)
        {
            return null;
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so with 3 candidates the
            // index is 0, 1 or 2.
            Achievement randomBounty = possibleobjs[UnityEngine.Random.Range(0, possibleobjs.Count)];
            MidRunAchievement.SharedInstance.ChallengeAchievement = randomBounty;
            return randomBounty;
        }
    }

    public int GetChallengeLootReward(Achievement ach)
    {
        // Tiers 1 to 5 give 100, 250, 500, 1000 and 2000 loot; any other tier, including an unset
        // 0, gives 0.
        switch (ach.ChallengeTier)
        {
            case 1:
                return 100;
            case 2:
                return 250;
            case 3:
                return 500;
            case 4:
                return 1000;
            case 5:
                return 2000;
        }
        return 0;
    }
}
