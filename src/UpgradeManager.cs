/*
 * Defines upgrade chains as components: each UpgradeChain has a category and an ordered list of
 * UpgradeStep components, each step holding a description, a cost and an icon sprite name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeStep : MonoBehaviour
{
	public string Description;
	public int Cost;
	public string IconSprite;
}

public class UpgradeChain : MonoBehaviour
{
	public enum UpgradeType
	{
		None =  0,
		Weapon,
		Shield,
		Mana,
		Rampage,
		Loot,
		
		Max
	};
	
	public UpgradeType upgradeType = UpgradeType.None;
	
	public List<UpgradeStep> UpgradeSteps;
	
}
