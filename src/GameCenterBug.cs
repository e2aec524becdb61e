/*
 * A plain button bug whose click only squishes it.
 */
using UnityEngine;

public class GameCenterBug : ButtonBug
{
	
	protected override void OnClick()
	{
		base.OnClick();
	}
	
}
