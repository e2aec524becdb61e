/*
 * Shows the chosen objective in a slide-in panel that retracts after DurationToShow seconds.
 * ShowObjective fills in the labels and plays the extend tween. ObjectiveOffset sets extended or
 * retracted when each tween finishes, and those flags decide whether the next Extend or Retract
 * runs, so the tween callbacks must fire for the panel to move again.
 */
using UnityEngine;

public class ObjectivePanel : MonoBehaviour
{
    public AchievementPanel mypanel;
    public static ObjectivePanel SharedInstance;
   
    public UIAnchor Anchor;
    internal float showtimer;
    public float DurationToShow;
    internal float tint = 0f;
    internal bool fadein = true;
    internal bool retracted = true;
    public GameObject offset;

    internal Achievement Objective;

    Color namelabelcol, desccol, iconcol, bgcol;
    internal bool extended = false;
    public iTweenEvent extendtween;
    public iTweenEvent retracttween;
    public UILabel LootRewardLabel;

    void Awake() {
        SharedInstance = this;
        gameObject.SetActiveRecursively(false);
    }

    void Extend()
    {
        // Ignored until the previous retract has finished, so a call mid-animation does not
        // restart the tween, even though the labels have already been refilled.
        if (!retracted) return;
        retracted = false;
        extendtween.Play();
    }
    void Retract()
    {
        if (!extended) return;
        extended = false;
        retracttween.Play();
    }

    public void ShowObjective()
    {
        // Get the suggested objective
        Objective = ObjectiveManager.SharedInstance.GetNextObjective();

        if (Objective != null)
        {
            SetupObjectivePanel(Objective);
            // Display it
            Extend();
        }
    }
    void Update()
    {
        if (extended)
        {
            showtimer += Time.deltaTime;
        }
        // The timer only advances while the panel is extended; once it reaches DurationToShow, it
        // resets and the panel retracts.
        if (showtimer >= DurationToShow)
        {
            showtimer = 0;
            Retract();
        }
    }

    void SetupObjectivePanel(Achievement ach)
    {
        string id = ach.Identifier;
        // Pads three-character ids for the panel name, so "A-5" becomes "A-05" and matches the
        // width of two-digit ids.
        if (id.Length == 3)
            id = id.Insert(2, "0");

        mypanel.gameObject.SetActiveRecursively(true);
        mypanel.name = id;
        mypanel.achievementID = ach.Identifier;
        mypanel.transform.localEulerAngles = Vector3.zero;
        mypanel.transform.localScale = Vector3.one;
        mypanel.DescriptionLabel.text = ach.Description;
        mypanel.NameLabel.text = ach.Name;
        mypanel.AchievementIcon.spriteName = ach.SpriteName;
        // The "##,0" format groups thousands, so tier 4 shows "Bounty: 1,000 Loot!".
        LootRewardLabel.text = "Bounty: " + ObjectiveManager.SharedInstance.GetChallengeLootReward(ach).ToString("##,0") + " Loot!";
    }
}
