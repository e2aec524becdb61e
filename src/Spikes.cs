/*
 * Runs three spike rows, each raised in turn and then retracted, in a loop. A Play message starts
 * the cycle, such as the one TrapTrigger broadcasts. Timer counts down, then front, middle and
 * back rise one after another to local y 0. They stay up for UpDuration, then all retract to
 * -TravelDistance. The cycle waits TimeBetweenDeploys plus a random offset, then repeats.
 * OnSpawned resets the state, lowers the spike children and assigns them to slots by z.
 */
using UnityEngine;

public class Spikes : AbstractTrap 
{
	public float TimeBetweenDeploys = 1.5f;
	public float DeployMinOffset = -0.5f;
	public float DeployMaxOffset = 0.5f;
	
	public float UpDuration = 2;
	
	public float TravelDistance = 2;	
	public float SpikeVelocity = 50;
	public float RetractVelocity = 20;
	public float GravityAccel = 10;
	
	internal bool Deployed;
	internal bool Deploying;
	internal bool Retracting;
	internal float Timer = 0;
	
	private bool Started = false;
	
	/// <summary>
	/// Slot 0 is the front row, 1 the middle and 2 the back. OnSpawned fills them, and Update needs
	/// all three.
	/// </summary>
	internal GameObject[] spikes = new GameObject[3];
	
	/// <summary>
	/// Reached by message name, so nothing moves until a broadcast arrives.
	/// </summary>
	private void Play()
	{
		Started = true;
	}
	
	private void Start()
	{
		
	}
	
	private void Update()
	{
		if (!Started)
			return;
		
		Timer -= Time.deltaTime;
		
		// Timer starts at 0, so the first deploy begins on the first frame after Play.
		if (!Deployed && !Deploying && !Retracting && Timer < 0)
		{
			Deploy();
		}
		
		if (Deploying)
		{
			
			// The step is the same every frame, because no velocity builds up. At a dt of 0.02 it
			// is 50 × 0.02 − 0.5 × 10 × 0.0004 = 0.998.
			float deltaY = (SpikeVelocity) * (Time.deltaTime) - 0.5f * GravityAccel * Time.deltaTime * Time.deltaTime;
			Vector3 deltaTravel = new Vector3(0, deltaY, 0);
			
			// Only one row moves per frame. The next row starts after the previous one reaches 0.
			if (spikes[0].transform.localPosition.y < 0)
			{
				Vector3 temp = new Vector3(spikes[0].transform.localPosition.x, 0, spikes[0].transform.localPosition.z);
				// An overshoot past 0 is clamped to exactly 0.
				if (spikes[0].transform.localPosition.y + deltaY > 0)
					spikes[0].transform.localPosition = temp;
				else
					spikes[0].transform.localPosition += deltaTravel;
			}
			else if (spikes[1].transform.localPosition.y < 0)
			{
				Vector3 temp = new Vector3(spikes[1].transform.localPosition.x, 0, spikes[1].transform.localPosition.z);
				if (spikes[1].transform.localPosition.y + deltaY > 0)
					spikes[1].transform.localPosition = temp;
				else
					spikes[1].transform.localPosition += deltaTravel;
			}
			else if (spikes[2].transform.localPosition.y < 0)
			{
				Vector3 temp = new Vector3(spikes[2].transform.localPosition.x, 0, spikes[2].transform.localPosition.z);
				if (spikes[2].transform.localPosition.y + deltaY > 0)
					spikes[2].transform.localPosition = temp;
				else
					spikes[2].transform.localPosition += deltaTravel;
			}
			else
				DeployComplete();
		}
		
		if (Deployed && Timer < 0)
		{
			Retract();
		}
		
		if (Retracting)
		{
			bool done = false;
			foreach (GameObject a in spikes)
			{
				// All rows drop together, for example 20 × 0.02 = 0.4 units per frame.
				float deltaY = RetractVelocity * Time.deltaTime;
				Vector3 deltaTravel = new Vector3(0, deltaY, 0);
	
				a.transform.localPosition -= deltaTravel;
				
				//make sure we don't go too far because of floating point :)							
				if (a.transform.localPosition.y <= -1 * TravelDistance)
				{
					Vector3 newlocalposition = a.transform.localPosition;
					newlocalposition.y = -1 * TravelDistance;
					a.transform.localPosition = newlocalposition;
					done = true;
				}
			}
			
			if (done)
			{
				RetractComplete();
			}
		}
	}
	
	private void Deploy()
	{
		Deploying = true;
		audio.Play();
	}
	
	private void DeployComplete()
	{
		Deploying = false;
		Deployed = true;
		
		Timer = UpDuration;
	}
	
	private void Retract()
	{
		Deployed = false;
		Retracting = true;
	}
	
	private void RetractComplete()
	{
		Retracting = false;
		// With the defaults, the next deploy waits between 1.0 and 2.0 seconds.
		Timer = TimeBetweenDeploys + UnityEngine.Random.Range(DeployMinOffset, DeployMaxOffset);
	}
	
	protected override void OnSpawned ()
	{
		base.OnSpawned ();
		
		Started = false;
		
		Deployed = false;
		Deploying = false;
		Retracting = false;
		Timer = 0;
		foreach(Transform child in transform)
		{
			// Only children with exactly this name become spikes.
			if(child.gameObject.name.Equals("trap_spikes_prefab"))
			{
				child.localPosition = new Vector3(child.localPosition.x, -1 * TravelDistance, child.localPosition.z);
				
				// z above 0.5 is front, below -0.5 is back, and anything else is middle. Two
				// children in the same band overwrite one slot.
				if(child.localPosition.z > 0.5) //front
				{
					spikes[0] = child.gameObject;
				}
				else if (child.localPosition.z < -0.5) //back
				{
					spikes[2] = child.gameObject;
				}
				else //middle
				{
					spikes[1] = child.gameObject;
				}
			}
		}
	}
}
