using System;
using UnityEngine;

/// <summary>
/// The Serialized state for determining if an Achievement Goal has been met
/// </summary>
[Serializable]
public class AchievementProgress {
    public string achievementID;
    public bool complete;
    public int numberCompleted;

    /// <summary>
    /// Kept for serializers that need a parameterless constructor.
    /// </summary>
    public AchievementProgress()
    {
        
    }

    /// <summary>
    /// New progress starts incomplete with a count of zero.
    /// </summary>
    public AchievementProgress(string identifier)
    {
        achievementID = identifier;
    }

    public override string ToString()
    {
        return "Achievement: " + achievementID + " - Complete? " + complete
                       + " - Progress: " + numberCompleted;
    }
}
