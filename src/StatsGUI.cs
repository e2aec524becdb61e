using UnityEngine;

public class StatsGUI : MonoBehaviour {

    /// <summary>
    /// Unity serializes these public fields, so the Inspector can assign each label.
    /// </summary>
    public UILabel HighScore;
    public UILabel BestDistance;
    public UILabel TotalDistance;
    public UILabel BestLoot;
    public UILabel TotalLoot;
}
