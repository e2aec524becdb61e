/*
 * Coordinates the on-screen button bugs by type: a fly-in request resets the bug and activates it
 * after that type's delay, and a fly-out request sends it away or drops it. BugList, FlyInAfter
 * and BugIn are all indexed by the BugType value, and BugIn records which bugs are currently in.
 * Start must run before any request, since it sizes BugIn to BugList. Facebook requests are
 * ignored while Facebook is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BugController : MonoBehaviour
{
	public static BugController SharedInstance;

	public enum BugType
	{
		Twitter,
		GameCenter,
		Facebook,
		Max
	}

	public List<ButtonBug> BugList = new List<ButtonBug>();
	public List<float> FlyInAfter = new List<float>();

	List<bool> BugIn = new List<bool>();

	// Use this for initialization
	void Start ()
	{
		SharedInstance = this;
		for (int i = 0; i < BugList.Count; i ++)
		{
			BugIn.Add(false);
		}
	}

	public void RequestFlyIn(BugType type)
	{
		// special case for facebook bug
		if (type == BugType.Facebook && !TwitterInit.SharedInstance.FacebookEnabled)
		{
			return;
		}

		// special case for game center
		if (type == BugType.GameCenter)
		{
            return;
		}

		// A repeat fly-in request while the bug is in does nothing. reset runs before the delay,
		// so the bug waits in FlyIn state.
		if (!BugIn[(int)type])
		{
			BugIn[(int)type] = true;
			BugList[(int)type].reset();
			StartCoroutine(FlyIn(type));
		}
	}

	public void RequestFlyOut(BugType type)
	{
		ButtonBug bug = BugList[(int)type];
		if (BugIn[(int)type])
		{
			BugIn[(int)type] = false;
			if (bug.state != ButtonBug.BugState.Squish &&
			    bug.state != ButtonBug.BugState.FlyIn &&
			    bug.gameObject.active)
			{
				bug.state = ButtonBug.BugState.FlyOut;
			}
			else
			{
				bug.state = ButtonBug.BugState.Fall;
			}
		}
	}

	IEnumerator FlyIn(BugType type)
	{
		yield return new WaitForSeconds(FlyInAfter[(int)type]);
		BugList[(int)type].gameObject.SetActiveRecursively(true);
	}
}
