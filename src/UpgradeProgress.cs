/*
 * Serializable record of one upgrade category and the level reached in it; ToString gives both
 * values.
 */
using System;

[Serializable]
public class UpgradeProgress
{
	public int UpgradeLevel;
	public UpgradeChain.UpgradeType upgradeType;
	
	/// <summary>
	/// Leaves upgradeType at None and UpgradeLevel at 0.
	/// </summary>
	public UpgradeProgress()
	{
	}

	public UpgradeProgress(UpgradeChain.UpgradeType type)
	{
		upgradeType = type;
	}

	public override string ToString() 
	{
		return "Upgrade Type: " + upgradeType + " Level: " + UpgradeLevel;
	}
}
