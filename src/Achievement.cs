using UnityEngine;

/// <summary>
/// Is simply a definition of an Achievement and the current goal
/// This is NOT the state of the achievement since this is defined editor side
/// </summary>
public class Achievement : MonoBehaviour {
    
	//Used to look up the achievement
	public string Identifier;
	
	//Identifier used on iOS
	public string IOSIdentifier;
	/// <summary>
	/// The player-facing name
	/// </summary>
	//The Name of the Achievement
	public string Name;

	//A player facing description of the achievement
	public string Description;

	//A description after the Achievement is unlocked
	public string PostUnlockDescription;

	public string FacebookPoints;
	
	//The sprite name of the Achievement Icon
	public string SpriteName;
	
	//the number times this achievement needs to be completed before it is considered complete
	public int NumberToComplete;
	
	/// <summary>
	/// Read by AchievementIsSingleRun; unknown identifiers report false there.
	/// </summary>
	public bool SingleRun = false;
	
	//The achievement that needs to be completed before this achievement can be completed
	public Achievement GoalPrerequisite;

    /// <summary>
    /// Selects the bounty in GetChallengeLootReward; only tiers 1 to 5 give loot.
    /// </summary>
    public int ChallengeTier;
    public bool ShowProgressInPanel = false;

	public string FacebookFileName()
	{
		// The file name is the identifier plus ".html": "A-5" gives "A-5.html".
		string returnfilename = Identifier;
		returnfilename += ".html";
		return returnfilename;
	}
	
	public string FacebookFileURL(bool mobile)
	{
		// Builds root + "achievements/" + "mobile/" or "facebook/" + file name, so the root must
		// end with a slash.
		string returnfileurl = AchievementManager.rootFacebookServerURL + "achievements/";
		if (mobile) 
		{
			returnfileurl += "mobile/";
		}
		else 
		{
			returnfileurl += "facebook/";
		}
		returnfileurl += FacebookFileName();
		return returnfileurl;
	}
}
