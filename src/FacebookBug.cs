/*
 * Each click squishes the bug and, 0.2 seconds later, opens the Facebook dialog.
 */
using UnityEngine;
using System.Collections;

public class FacebookBug : SlaveButtonBug
{

	protected override void OnClick()
	{
		base.OnClick();
		
		StartCoroutine("clickAction");
	}

	IEnumerator clickAction(){
		yield return new WaitForSeconds(0.2f);
		TwitterInit.ShowFacebookDialog();
	}

}
