/*
 * Fills and refreshes the feats screen: a stats panel followed by one row per achievement, all
 * under one table and wired to the same scroll panel. Initialize builds the rows only while the
 * table has no children. It then recolors every row by completion and writes best and lifetime
 * stats from the progress store. OnEnable only rewrites row names to add the percentage of
 * tracked, unfinished achievements. Rows keep the achievement identifier, which later passes use
 * to look up progress.
 */
using UnityEngine;

public class FeatsGUI : MonoBehaviour {

public UITable AchievementsTable;
	public GameObject AchievementPrefab;
	public UIDraggablePanel FeatsScroll;
	public GameObject StatsPrefab;
	public UILabel BestScore;
	public UILabel BestLoot;
	public UILabel TotalLoot;
	public UILabel BestDistance;
	public UILabel TotalDistance;
	
	void Initialize () {
		// Without the achievement manager there is nothing to build.
		if (AchievementManager.SharedInstance == null) {
			return;
		}
		
		// The empty-table check keeps repeated calls from adding the rows a second time.
		if (AchievementsTable.transform.childCount == 0) {
			// add the default stats panel
			GameObject statsgo = (GameObject)Instantiate(StatsPrefab);
			StatsGUI statspanel = statsgo.GetComponent<StatsGUI>();
			statsgo.transform.parent = AchievementsTable.transform;
			statsgo.transform.localPosition = new Vector3(260f,-300,0);
			statsgo.transform.localRotation = Quaternion.identity;
			statsgo.name = "a_stats";
			// The label fields are taken over from the spawned stats panel, so SetScore writes
			// into that panel's labels.
			this.BestScore = statspanel.HighScore;
			BestScore.transform.localPosition = new Vector3(77.3561f, 67.5f, 8.99f);
			BestScore.lineWidth = 600;
			BestScore.pivot = UIWidget.Pivot.Center;
			this.BestDistance = statspanel.BestDistance;
			this.TotalDistance = statspanel.TotalDistance;
			this.BestLoot = statspanel.BestLoot;
			this.TotalLoot = statspanel.TotalLoot;
			
			
			// Each row gets a link to FeatsScroll so dragging it scrolls the list.
			UIDragPanelContents achievementScrollPanel = statsgo.GetComponent<UIDragPanelContents>();
			achievementScrollPanel.draggablePanel = FeatsScroll;
			
			foreach (Achievement achievement in AchievementManager.SharedInstance.Achievements) {
				CreateAchievementPanel(achievement);
			}
		}
		
		this.SetColors();
		this.SetScore();
	}
	
	void OnEnable () {
		AchievementPanel[] panels = this.GetComponentsInChildren<AchievementPanel>();
		
		foreach (AchievementPanel panel in panels) {
			// Looks each row's achievement back up by its stored identifier.
			Achievement achievement = 
				AchievementManager.SharedInstance.GetAchievementWithIdentifier(panel.achievementID);
				
			panel.NameLabel.text = achievement.Name;
			
			if (achievement.ShowProgressInPanel && 
				!ProgressManager.SharedInstance.AchievementIsComplete(achievement.Identifier) && 
				ProgressManager.SharedInstance.GetAchievementProgressForID(achievement.Identifier) != null) {
				
				// Truncated, so 3 of 8 done gives 0.375 and shows "(37%)"; finished achievements
				// and those without a progress record keep the plain name.
				float percent = 
					(float)ProgressManager.SharedInstance.GetAchievementProgressForID(achievement.Identifier).numberCompleted / 
					(float)achievement.NumberToComplete;
				int percentInt = (int)(percent*100f);
				panel.NameLabel.text = achievement.Name+" ("+percentInt.ToString()+"%)";
			}
		}
	}
	
	private AchievementPanel CreateAchievementPanel (Achievement ach) {
		GameObject panelasset = (GameObject)Instantiate(AchievementPrefab);
		AchievementPanel panel = panelasset.GetComponent<AchievementPanel>();
		
		string id = ach.Identifier;
		// A three-character identifier gets a 0 inserted at index 2, so "ab5" becomes "ab05"; only
		// the object name is padded, achievementID keeps the original.
		if (id.Length == 3) {
			id = id.Insert(2,"0");
		}
		
		panelasset.name = id;
		panel.achievementID = ach.Identifier;
		panel.transform.parent = AchievementsTable.transform;
		
		// Completed achievements show their post-unlock text, others the requirement.
		if (ProgressManager.SharedInstance.AchievementIsComplete(ach.Identifier)) {
			panel.DescriptionLabel.text = ach.PostUnlockDescription;
		} else {
			panel.DescriptionLabel.text = ach.Description;
		}
		panel.NameLabel.text = ach.Name;
		
		if (ach.ShowProgressInPanel && !ProgressManager.SharedInstance.AchievementIsComplete(ach.Identifier) && ProgressManager.SharedInstance.GetAchievementProgressForID(ach.Identifier) != null) {
			float percent = (float)ProgressManager.SharedInstance.GetAchievementProgressForID(ach.Identifier).numberCompleted / 
				(float)ach.NumberToComplete;
			int percentInt = (int)(percent*100f);
			panel.NameLabel.text = ach.Name+" ("+percentInt.ToString()+"%)";
		}
		
		panel.AchievementIcon.spriteName = ach.SpriteName;
		
		

		UIDragPanelContents achievementScrollPanel = panelasset.GetComponent<UIDragPanelContents>();
		achievementScrollPanel.draggablePanel = FeatsScroll;
		
		return panel;
	}
	
	private void SetColors() {
		foreach (AchievementPanel panel in AchievementsTable.GetComponentsInChildren<AchievementPanel>()) {
			Color deschex = panel.DescriptionLabel.color;
			Color bgcol = panel.BackgroundSprite.color;
			// Incomplete rows are dimmed: the icon and name become half-transparent white, and the
			// description and background keep their colors at alpha 0.5 and 0.4. Complete rows
			// return to full alpha.
			if (!ProgressManager.SharedInstance.AchievementIsComplete(panel.achievementID)) {
				panel.AchievementIcon.color = new Color(1f, 1f, 1f, 0.5f);
				panel.NameLabel.color = new Color(1f, 1f, 1f, 0.5f);
				panel.DescriptionLabel.color = new Color(deschex.r, deschex.g, deschex.b, 0.5f);
				panel.BackgroundSprite.color = new Color(bgcol.r, bgcol.g, bgcol.b, 0.4f);
			} else {
				panel.AchievementIcon.color = Color.white;
				panel.NameLabel.color = Color.white;
				panel.DescriptionLabel.color = new Color(deschex.r, deschex.g, deschex.b, 1f);
				panel.BackgroundSprite.color = new Color(bgcol.r, bgcol.g, bgcol.b, 1f);
			}
		}
	}
	
	private void SetScore () {
		Progress prog = ProgressManager.SharedInstance.GetProgressStore();
		// "##,0" groups thousands and always shows at least one digit, so 12345 becomes "12,345"
		// and 0 becomes "0".
		this.BestScore.text = prog.HighScore.ToString ("##,0");
		this.BestLoot.text = prog.HighestLoot.ToString ("##,0");
		this.TotalLoot.text = prog.LifetimeLoot.ToString ("##,0");
		this.BestDistance.text = prog.HighestDistance.ToString ("##,0")+"m";
		this.TotalDistance.text = prog.LifetimeDistance.ToString ("##,0")+"m";
	}
}
