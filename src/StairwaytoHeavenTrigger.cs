using UnityEngine;

public class StairwaytoHeavenTrigger : MonoBehaviour {

    /// <summary>
    /// Adds one progress to A-27 when a collider with a CharTrigger in its hierarchy enters.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentsInChildren<CharTrigger>().Length > 0)
        {
            ProgressManager.SharedInstance.AddProgressToAchievement("A-27", 1, true);
        }
    }
}
