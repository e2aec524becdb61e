using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TileVizStorage {
	public List<TrapState> TrapStateList = new List<TrapState>();
	public TileVizStorage()
	{
	}
}

/// <summary>
/// XmlInclude lets XmlSerializer write and read the subclasses through a TrapState list.
/// </summary>
[System.Serializable]
[System.Xml.Serialization.XmlInclude(typeof(PendulumState))]
[System.Xml.Serialization.XmlInclude(typeof(PortcullisState))]
public class TrapState{
	/// <summary>
	/// True when the trap object was inactive at save time.
	/// </summary>
	public bool destroyed; //active state is Base
	/// <summary>
	/// Set only by LoadTweenData, so a trap without an iTween restores with tweening false.
	/// </summary>
	public bool tweening; //Check if it has iTween attached to it
	public TweenData tweenData = new TweenData(); //tween related info stored here
	public TrapState()
	{
	}
	public void LoadTweenData(iTween tween)
	{
		if(tween)
		{
			tweening = true;
			tweenData.LoadTweenData(tween);
		}
	}
}
[System.Serializable]
public class PendulumState : TrapState{
public float initAngle;		//initial angle before swinging
public float elapsedTime;	//time that has passed since start of scene
	public PendulumState():base()
	{
	}
}
[System.Serializable]
public class PortcullisState : TrapState{
	public bool falling;
	public float moveTimer;
	public float velocity;
	public float localPosX;
	public float localPosY;
	public float localPosZ;
	public PortcullisState() : base()
	{
	}
}
public class TweenData
{
	public float percentage;
	public float runTime;
	public bool reverse;
	public bool isRunning;
	public bool isPaused;
	public float delay;
	public TweenData()
	{
	}
	/// <summary>
	/// Copies iTween's progress fields so the tween can be resumed at the same point.
	/// </summary>
	public void LoadTweenData(iTween tween)
	{
		this.percentage 	= tween.percentage;
		this.runTime    	= tween.runningTime;
		this.reverse    	= tween.reverse;
		this.isRunning  	= tween.isRunning;
		this.isPaused   	= tween.isPaused;
		// A tween still waiting out its start delay records how long it has already waited, e.g.
		// saved at Time.time 12 with delayStarted 10 gives 2; a running tween records 0.
		if(tween.delay > 0 && !tween.isRunning)
		{	//Only initial delay left
			this.delay = Time.time - tween.delayStarted;
		}
		else
			this.delay = 0;
	}
}
