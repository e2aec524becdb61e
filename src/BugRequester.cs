/*
 * Lets any object call in bugs while it is enabled. On enable it requests a fly-in for each
 * flagged BugType index, and on disable a fly-out. Both lists are indexed by BugType value, and
 * nothing happens if the shared controller is not yet set.
 */
using UnityEngine;
using System.Collections.Generic;

public class BugRequester : MonoBehaviour
{
	public List<bool> ShouldFlyIn = new List<bool>();
	public List<bool> ShouldFlyOut = new List<bool>();

	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}

	void OnEnable()
	{
		RequestFlyIns();
	}

	void OnDisable()
	{
		RequestFlyOuts();
	}

	void RequestFlyIns()
	{
		if (BugController.SharedInstance)
		{
			for (int i = 0; i < ShouldFlyIn.Count; i++)
			{
				if (ShouldFlyIn[i])
				{
					BugController.SharedInstance.RequestFlyIn((BugController.BugType)i);
				}
			}
		}
	}

	void RequestFlyOuts()
	{
		if (BugController.SharedInstance)
		{
			for (int i = 0; i < ShouldFlyOut.Count; i++)
			{
				if (ShouldFlyOut[i])
				{
                    BugController.SharedInstance.RequestFlyOut((BugController.BugType)i);
				}
			}
		}
	}
}
