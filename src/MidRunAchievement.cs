/*
 * Shows in-run notices one at a time in a single sliding panel: new best distance, new high score,
 * and achievements queued by AccomplishAchievement. While the panel is retracted, FixedUpdate
 * picks the next notice, fills mypanel and calls Extend. Extend starts the extend tween and, for
 * the challenge achievement, shows the bonus panel and adds its loot reward. Once extended is set,
 * a timer counts to DurationToShow and Retract plays the retract tween. The object deactivates
 * itself in Awake, and DeactivateIfQueueEmpty turns it off again when nothing is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class MidRunAchievement : MonoBehaviour {
	public AchievementPanel mypanel;
	public AchievementPanel MidrunPanelPrefab;
	
	internal Achievement CurrentAch;
	public static MidRunAchievement SharedInstance;
	
	internal float showtimer = 0;
	public float DurationToShow;
	internal float tint = 0;
	
	public GameObject offset;
	
	//originals
	private Color namelabelcol;
	private Color desccol;
	private Color iconcol;
	private Color bgcol;
	
	public UIAnchor Anchor;
	internal bool extended = false;
	
	internal bool fadein = true;
	internal bool retracted = true;
	internal bool DisplayHighScore = false;
	internal bool DisplayBestDistance = false;
	
	public bool ChallengeComplete = false;
	public Achievement ChallengeAchievement;
	public GameObject ChallengeCompletePanel;
	public UILabel DoubleLootText;
	public iTweenEvent extendtween;
	public iTweenEvent retracttween;
	
	/// <summary>
	/// Achievements waiting to be shown; the challenge achievement jumps ahead, the rest follow
	/// insertion order.
	/// </summary>
	private List<Achievement> AchievementQueue = new List<Achievement>();
	
	void Awake () {
		MidRunAchievement.SharedInstance = this;
		// The object starts inactive, so something else has to activate it before FixedUpdate
		// runs.
		this.gameObject.SetActiveRecursively(false);
	}
	
	void OnEnable () {
		mypanel.gameObject.SetActiveRecursively(false);
	}
	
	void Extend () {
		// Ignored unless retracted, so a second call while the panel is out does nothing.
		if (retracted) {
			retracted = false;
			this.extendtween.Play();
			
			if (this.ChallengeAchievement != null) {
				// The reward is paid only when the panel being extended is the challenge
				// achievement; clearing ChallengeAchievement afterwards pays it once.
				if (this.mypanel.achievementID == this.ChallengeAchievement.Identifier) {
					this.ChallengeCompletePanel.SetActiveRecursively(true);
					this.DoubleLootText.text = "You earned " +
						ObjectiveManager.SharedInstance.GetChallengeLootReward(
							this.ChallengeAchievement)+" bonus loot!";
					Character.SharedInstance.lootCollected +=
							ObjectiveManager.SharedInstance.GetChallengeLootReward(
							this.ChallengeAchievement);
					this.ChallengeAchievement = null;
				} else {
					this.ChallengeCompletePanel.SetActiveRecursively(false);
				}
			} else {
				this.ChallengeCompletePanel.SetActiveRecursively(false);
			}
		}
	}
	
	void Retract () {
		if (extended) {
			extended = false;
			this.retracttween.Play();
		}
	}
	
	public void AccomplishAchievement (Achievement ach) {
		// Achievements earned outside a running game, or during the tutorial, are dropped instead
		// of queued.
		if (GameMaster.SharedInstance.CurrentGameMode == GameMaster.GameMode.Running && 
			!TutorialManager.SharedInstance.TutorialMode) {
			this.CurrentAch = ach;
			this.AchievementQueue.Add(this.CurrentAch);
			this.CurrentAch = null;
		}
	}
	
	public void DeactivateIfQueueEmpty () {
		bool deactivate = true;
		
		if (this.AchievementQueue.Count > 0) {
			deactivate = false;
		}
		
		// Pending best-distance or high-score notices also keep the object active.
		if (this.DisplayBestDistance || this.DisplayHighScore) {
			deactivate = false;
		}
		
		if (deactivate) {
			this.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void ClearQueue () {
		this.AchievementQueue.Clear ();
	}
	
	void FixedUpdate () {
		if (retracted) {
			// Priority order: best distance, then high score, then the challenge achievement if
			// queued, then the oldest queued achievement.
			if (DisplayBestDistance) {
				this.SetupDistancePanel();
				this.DisplayBestDistance = false;
				this.Extend();
			} else if (DisplayHighScore) {
				this.SetupScorePanel();
				this.DisplayHighScore = false;
				this.Extend();
			} else if (this.AchievementQueue != null) {
				bool objectivesetup = false;
				
				if (this.ChallengeAchievement != null) {
					foreach (Achievement ach in AchievementQueue) {
						if (ach.Identifier == this.ChallengeAchievement.Identifier) {
							this.SetupObjectivePanel (ach);
							// Breaking right after Remove ends the enumeration before the changed
							// list is read again.
							this.AchievementQueue.Remove(ach);
							objectivesetup = true;
							Extend();
							break;
						}
					}
				}
				
				if (!objectivesetup) {
					foreach (Achievement ach in this.AchievementQueue) {
						this.SetupObjectivePanel(ach);
						this.AchievementQueue.Remove(ach);
						Extend();
						break;
					}
				}
			}
		}
		
		if (extended) {
			// In FixedUpdate Time.deltaTime gives the fixed step, so with a 0.02 step and
			// DurationToShow 3 the panel retracts after 150 steps.
			showtimer += Time.deltaTime;
		}
		// extended is set by MidRunOffset.FinishExtend when the extend tween ends, so the timer
		// runs only while fully extended.
		if (showtimer >= DurationToShow) {
			showtimer = 0;
			Retract();
		}
	}
	
	private void SetPanelPosition () {
		// Resets rotation and scale each time the shared panel is filled.
		mypanel.transform.localEulerAngles = Vector3.zero;
		mypanel.transform.localScale = Vector3.one;
	}
	
	private void SetupObjectivePanel (Achievement ach) {
		string id = ach.Identifier;
		// Same zero padding as the feats rows, applied to the object name only.
		if (id.Length == 3) {
			id = id.Insert(2,"0");
		}
		
		this.mypanel.gameObject.SetActiveRecursively(true);
		mypanel.name = id;
		mypanel.achievementID = ach.Identifier;
		// The mid-run notice always shows the post-unlock text, since the achievement was just
		// earned.
		mypanel.DescriptionLabel.text = ach.PostUnlockDescription;
		mypanel.NameLabel.text = ach.Name;
		mypanel.AchievementIcon.spriteName = ach.SpriteName;
		
		SetPanelPosition();
	}
	
	private void SetupDistancePanel () {
		mypanel.gameObject.SetActiveRecursively(true);
		mypanel.achievementID = "DISTANCE";
		mypanel.name = "BestDistance";
		mypanel.NameLabel.text = "NEW BEST DISTANCE!";
		// The value shown is read from the progress store at the moment the panel is set up.
		mypanel.DescriptionLabel.text = "You beat your best distance of " +
			ProgressManager.SharedInstance.GetProgressStore().HighestDistance.ToString()+"!";
		mypanel.AchievementIcon.spriteName = "best_distance";
		
		SetPanelPosition();
	}
	
	private void SetupScorePanel () {
		mypanel.gameObject.SetActiveRecursively(true);
		mypanel.achievementID = "SCORE";
		mypanel.name = "BestScore";
		mypanel.NameLabel.text = "NEW HIGH SCORE!";
		mypanel.DescriptionLabel.text = "You beat your high score of " +
			ProgressManager.SharedInstance.GetProgressStore().HighScore.ToString()+"!";
		mypanel.AchievementIcon.spriteName = "best_score";
		
		SetPanelPosition();
	}
	
}
