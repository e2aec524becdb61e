/*
 * Rebuilds the post-run summary on each Initialize. It destroys old achievement and collectible
 * panels, creates one for each entry the character recorded this run, hides any table left empty
 * and flags all three tables to re-lay out. SetColors dims achievement panels not yet complete in
 * the progress data. Each panel is tied to FeatsScroll so dragging it scrolls the list, and
 * progress is saved at the end.
 */
using UnityEngine;

public class PostRunFeatsGUI : MonoBehaviour {
	
	// The top parent of this GUI display (not the gui panel but its parent)
	public UITable ContentsTable;
	
	// Inside this object we'll place achievements this run
	public UITable AchievementsTable;
	
	/// <summary>
	/// Must carry an AchievementPanel and a UIDragPanelContents, since CreateAchievementPanel reads
	/// both; CollectablePrefab likewise needs a CollectablePanel.
	/// </summary>
	public GameObject AchievementPrefab;
	
	// A table containing collectibles in this
	public UITable CollectablesTable;
	
	public GameObject CollectablePrefab;

	public UIDraggablePanel FeatsScroll;

	// Show and hide the children contents panels
	void Initialize()
	{
		// Check if singleton is destroyed already
		if(null==AchievementManager.SharedInstance) return;

		// Each flag turns true on the first entry of its list, so an empty list leaves its table
		// hidden.
		bool hasAchievements = false;
		bool hasCollectables = false;

		// Remove all old
		foreach(Transform child in AchievementsTable.transform)
		{
			if(null!=child.GetComponent<AchievementPanel>())
			{
				Debug.Log("Destroying " + child.gameObject);
				// Destroy is deferred to the end of the frame, so these panels still exist while
				// the new ones are added below.
				Destroy(child.gameObject);
			}
		}

		// Add all new
		foreach(string id in Character.SharedInstance.AchievementsThisRun)
		{
			// Looks up the full achievement record by the identifier saved during the run.
			Achievement ach = AchievementManager.SharedInstance.GetAchievementWithIdentifier(id);
			if(!hasAchievements)
			{
				hasAchievements = true;
			}
			
	 		CreateAchievementPanel(ach);
		}


		// Remove old
		foreach(Transform child in CollectablesTable.transform)
		{
			if(null!=child.GetComponent<CollectablePanel>())
			{
				Debug.Log("Destroying " + child.gameObject);
				Destroy(child.gameObject);
			}
		}
		
		// Add new
		foreach(Collectible.CollectibleType id in Character.SharedInstance.CollectablesThisRun)
		{
			if(!hasCollectables)
			{
				hasCollectables = true;
			}

			CreateCollectablePanel(id);
		}
		
		// Set active event
		AchievementsTable.gameObject.SetActiveRecursively(hasAchievements);
		CollectablesTable.gameObject.SetActiveRecursively(hasCollectables);
		
		// Each table lays itself out again, the outer one too since it holds the two inner tables.
		AchievementsTable.repositionNow = true;
		CollectablesTable.repositionNow = true;
		ContentsTable.repositionNow = true;
		
		SetColors();

		if (hasAchievements || hasCollectables)
		{
			// A cheer plays only when the run earned at least one achievement or collectible.
			AudioManager.Play("Cheer");
		}

		FeatsScroll.ResetPosition();
		ProgressManager.SharedInstance.Save();
	}
	
	AchievementPanel CreateAchievementPanel(Achievement ach)
	{
		GameObject panelObject = (GameObject) Instantiate(AchievementPrefab);
		
		AchievementPanel panel = panelObject.GetComponent<AchievementPanel>();
		
		string name = ach.Identifier;
        // A three-character identifier gets a zero inserted before its last character, so AB1
        // becomes AB01; identifiers of any other length are used as is.
        if (name.Length == 3) name = name.Insert(2, "0");

		panelObject.name = name;
		// The panel keeps the unaltered identifier, which SetColors checks against the progress
		// data.
		panel.achievementID = ach.Identifier;
		
		// Panel behaviour
		panel.transform.parent = AchievementsTable.transform;
		
		panel.DescriptionLabel.text = ach.PostUnlockDescription;
		panel.NameLabel.text = ach.Name;
		panel.AchievementIcon.spriteName = ach.SpriteName;
		
		UIDragPanelContents dragPanel = panelObject.GetComponent<UIDragPanelContents>();
		dragPanel.draggablePanel = FeatsScroll;
		
		return panel;
	}
	

	CollectablePanel CreateCollectablePanel(Collectible.CollectibleType coll)
	{
		GameObject panelObject = (GameObject) Instantiate(CollectablePrefab);
		
		CollectablePanel panel = panelObject.GetComponent<CollectablePanel>();
		
		panel.transform.parent = CollectablesTable.transform;

		// The enum value's name becomes the object's name, for example BlackPearl.
		panelObject.name = coll.ToString();
		
		panel.NameLabel.text = CollectableName(coll);
		panel.DescriptionLabel.text = CollectableDescription(coll);
		panel.CollectableIcon.spriteName = CollectableSpriteName(coll);

		// Resizes the icon to the chosen sprite's native size.
		panel.CollectableIcon.MakePixelPerfect();

		UIDragPanelContents dragPanel = panelObject.GetComponent<UIDragPanelContents>();
		dragPanel.draggablePanel = FeatsScroll;

		return panel;
	}
	
	/// <summary>
	/// These three lookups map the same twelve collectible types; any other value yields an empty
	/// string.
	/// </summary>
	string CollectableName(Collectible.CollectibleType coll)
	{
		switch (coll) 
		{
		case Collectible.CollectibleType.BlackPearl: 
			return "Black Pearl";
		case Collectible.CollectibleType.CrystalSkull: 
			return "Crystal Skull";
		case Collectible.CollectibleType.GoldenStitch: 
			return "Golden Stitch";
		case Collectible.CollectibleType.GoldenTeapot: 
			return "Golden Teapot";
		case Collectible.CollectibleType.HolyGrail: 
			return "Holy Grail";
		case Collectible.CollectibleType.PuzzleCube: 
			return "Puzzle Cube";
		case Collectible.CollectibleType.KingsCrown: 
			return "King's Crown";
		case Collectible.CollectibleType.MingVase: 
			return "Ming Vase";
		case Collectible.CollectibleType.QueeStatue: 
			return "Quee Statue";
		case Collectible.CollectibleType.SilverAnkh: 
			return "Silver Ankh";
		case Collectible.CollectibleType.TempleIdol: 
			return "Temple Idol";
		case Collectible.CollectibleType.Tinypedia: 
			return "Tinypedia";
		default: return string.Empty;
		}
		
	}
	
	string CollectableDescription(Collectible.CollectibleType coll)
	{
		switch (coll) {
		case Collectible.CollectibleType.BlackPearl: 
			return "Careful, it might be cursed.  Don't lick it.";
		case Collectible.CollectibleType.CrystalSkull: 
			return "Better keep this somewhere safe...  like the fridge.";
		case Collectible.CollectibleType.GoldenStitch: 
			return "Essential to any game of Skwidditch.";
		case Collectible.CollectibleType.GoldenTeapot: 
			return "You'd think there would be more of these with how easy it is to make them.";
		case Collectible.CollectibleType.HolyGrail: 
			return "You should still probably wash it before drinking from it.";
		case Collectible.CollectibleType.PuzzleCube: 
			return "What's in the box?  It could even be a boat!";
		case Collectible.CollectibleType.KingsCrown: 
			return "The king is dead, and now you have his crown.";
		case Collectible.CollectibleType.MingVase: 
			return "It's a miracle this didn't break when you died.";
		case Collectible.CollectibleType.QueeStatue: 
			return "All hail the golden spud!";
		case Collectible.CollectibleType.SilverAnkh: 
			return "Better than a bronze one, but not quite as good as gold.";
		case Collectible.CollectibleType.TempleIdol: 
			return "Weird, it's covered in monkey fur...";
		case Collectible.CollectibleType.Tinypedia: 
			return "Surprisingly, not very tiny in person.";
		default: return string.Empty;
		}
	}
	
	string CollectableSpriteName(Collectible.CollectibleType coll)
	{
		switch (coll) {
		case Collectible.CollectibleType.BlackPearl: 
			return "black_pearl";
		case Collectible.CollectibleType.CrystalSkull: 
			return "crystal_skull";
		case Collectible.CollectibleType.GoldenStitch: 
			return "golden_stitch";
		case Collectible.CollectibleType.GoldenTeapot: 
			return "golden_teapot";
		case Collectible.CollectibleType.HolyGrail: 
			return "holy_grail";
		case Collectible.CollectibleType.PuzzleCube: 
			return "broadric_cube";
		case Collectible.CollectibleType.KingsCrown: 
			return "kings_crown";
		case Collectible.CollectibleType.MingVase: 
			return "ming_vase";
		case Collectible.CollectibleType.QueeStatue: 
			return "quee_statue";
		case Collectible.CollectibleType.SilverAnkh: 
			return "silver_ankh";
		case Collectible.CollectibleType.TempleIdol: 
			return "temple_idol";
		case Collectible.CollectibleType.Tinypedia: 
			return "tinypedia";
		default: return string.Empty;
		}
	}

	/// <summary>
	/// Sets all child achievement panels to be brighter if earned this run.
	/// </summary>
	void SetColors()
	{
		// Incomplete achievements get half alpha on icon, name and description and are marked with
		// ColorChanged; a completed one is reset to full alpha only if it was marked, so untouched
		// panels keep their prefab colours. The description keeps its own RGB either way.
		AchievementPanel[] panels = AchievementsTable.GetComponentsInChildren<AchievementPanel>();
		Color descriptionColor;
		foreach(AchievementPanel aPanel in panels)
		{
			descriptionColor = aPanel.DescriptionLabel.color;
			if(!ProgressManager.SharedInstance.AchievementIsComplete(aPanel.achievementID))
			{
				aPanel.AchievementIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				aPanel.NameLabel.color = new Color(1.0f, 1.0f, 1.0f, .5f);
				aPanel.DescriptionLabel.color = new Color(descriptionColor.r, descriptionColor.g, descriptionColor.b, 0.5f);
				aPanel.ColorChanged = true;
			}
			else if(aPanel.ColorChanged)
			{
				aPanel.AchievementIcon.color = Color.white;
				aPanel.NameLabel.color = Color.white;
				aPanel.DescriptionLabel.color = new Color(descriptionColor.r, descriptionColor.g, descriptionColor.b, 1.0f);
			}
		}
	}
}
