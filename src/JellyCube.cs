/*
 * Runs a jelly cube critter that idles in one of three lanes and, every LaneChangeTimerMax
 * seconds, may roll one lane sideways, choosing direction by which lanes remain. After
 * TrapCharacter it stops moving and instead makes the player's visualization bob and sway each
 * frame. OnSpawned resets lane motion to CurrentLane's position, and SaveState, LoadState and
 * ApplyState copy and restore that state through JellyCubeStorage, with ApplyState run after
 * LoadState.
 */
using UnityEngine;

public class JellyCube : AbstractCritter
{

	bool CharacterTrapped = false;
	float elapsedTime = 0.0f;
	/// <summary>
	/// Lanes map to local x offsets: Left +3.2, Middle 0, Right -3.2 along Vector3.right.
	/// </summary>
	public Character.Lane CurrentLane;
	public Character.Lane NewLane;
	internal float LaneChangeTimer;
	public float LaneChangeTimerMax;
	public int PercChanceToChangeLane;
	bool isChangingLanes = false;
	public float ShiftSpeed;
	public Vector3 targetPos;

	static float CharacterFloatSpeed = 1.25f;
	static float MaxCharacterFloat = 0.12f;
	static float CharacterRotateSpeed = 0.57f;
	static float MaxCharacterRotation = 5.0f;

	void Awake()
	{
		CurrentLane = Character.Lane.Middle;
		NewLane = CurrentLane;
		LaneChangeTimer = LaneChangeTimerMax;
		targetPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (animation.isPlaying == false)
		{
			animation.Play("idle");
		}
		
		if (CharacterTrapped)
		{
			Transform CharacterVisualization = Character.SharedInstance.CharacterVisualization.transform;
			
			elapsedTime += Time.deltaTime;
			
			Vector3 pos = CharacterVisualization.position;
			// Adds only this frame's change of the float curves, so the visualization's total
			// offset follows the curve rather than accumulating.
			pos.y += FloatingCharacterYPosition();
			CharacterVisualization.position = pos;
			CharacterVisualization.RotateAround(CharacterVisualization.position + Vector3.up,  CharacterVisualization.forward, FloatingCharacterRotation());
		} else {
			if (isChangingLanes)
			{
				// are we there yet?
				ShiftLanes();
			}
			else
			{
				// decide whether to change lanes
				LaneChangeTimer -= Time.deltaTime;
				if (LaneChangeTimer <= 0)
				{
					// Adding LaneChangeTimerMax instead of setting it keeps leftover time, so a
					// frame that overshoots by 0.05 s shortens the next wait by 0.05 s.
					DecideLaneChange();
					LaneChangeTimer += LaneChangeTimerMax;
				}
			}
		}
	}
	
	float FloatingCharacterYPosition()
	{
		// Difference of the sine at now and at the previous frame's time, so summed over frames
		// the offset is 0.12 * sin(1.25 t), a bob of 0.12 units with a period of about 5 s; the
		// rotation below swings 5 degrees over about 11 s.
		return JellyCube.MaxCharacterFloat * (Mathf.Sin(JellyCube.CharacterFloatSpeed * elapsedTime) - Mathf.Sin(JellyCube.CharacterFloatSpeed * (elapsedTime - Time.deltaTime)));
	}

	float FloatingCharacterRotation()
	{
		return JellyCube.MaxCharacterRotation * (Mathf.Sin(JellyCube.CharacterRotateSpeed * elapsedTime) - Mathf.Sin(JellyCube.CharacterRotateSpeed * (elapsedTime - Time.deltaTime)));
	}	
	
	protected override void ProcessDestructionEffects()
	{
		if (DestructionEffect!=null)
		{
			AudioManager.Play("jellycube_killed1");
			
			GameObject bloodParticles = (GameObject) Instantiate( DestructionEffect );
			bloodParticles.transform.position = transform.position;
			bloodParticles.transform.rotation = transform.rotation;
			
			Rigidbody[] parts = bloodParticles.GetComponentsInChildren<Rigidbody>();
			
			foreach (Rigidbody part in parts)
			{
				part.velocity = Character.SharedInstance.RunSpeed*Character.SharedInstance.transform.forward;
				Vector3 explosionOrigin = Character.SharedInstance.CharacterVisualization.transform.position + Character.SharedInstance.transform.up - Character.SharedInstance.CharacterVisualization.transform.forward;
				part.AddExplosionForce(Random.Range(600f, 1000f), explosionOrigin, 6f);
			}
			
			Destroy (bloodParticles, 4);
		}
	}
	
	protected override bool RespondsToNoSword()
	{
		return true;
	}
	
	protected override void NoSwordResponse()
	{
	}
	
	public void TrapCharacter()
	{
		// Clearing isChangingLanes stops any roll where it is, so the cube stays put while the
		// character is held.
		CharacterTrapped = true;
		isChangingLanes = false;
		animation.Play("impact");
		animation.PlayQueued("idle");
	}
	
	void DecideLaneChange()
	{
		// rnd is 0 to 99, so PercChanceToChangeLane is a percent chance; edge lanes can only move
		// inward and the middle picks a side 50/50.
		int rnd = Random.Range(0, 100);
		switch(CurrentLane)
		{
		case Character.Lane.Left:
			if (rnd < PercChanceToChangeLane)
			{
				ShiftRight();
			}
			break;
		case Character.Lane.Middle:
			if (rnd < PercChanceToChangeLane)
			{
				if (Random.Range (0, 2) < 1)
				{
					ShiftLeft();
				}
				else
				{
					ShiftRight();
				}
			}
			break;
		case Character.Lane.Right:
			if (rnd < PercChanceToChangeLane)
			{
				ShiftLeft();
			}
			break;
		}
	}
	
	void ShiftLanes()
	{
		Vector2 before = new Vector2(transform.localPosition.x, transform.localPosition.z);
		
		// Moves along x at ShiftSpeed per second, the sign coming from the lane indices'
		// difference, so left and right shifts go opposite ways.
		transform.localPosition += ((int)CurrentLane - (int)NewLane) * ShiftSpeed * Time.deltaTime * Vector3.right;
		
		Vector2 now = new Vector2(transform.localPosition.x, transform.localPosition.z);
		Vector2 target = new Vector2(targetPos.x, targetPos.z);
		// When MathUtils.DoesPointGoNearLine accepts the path from before to now against the
		// target with tolerance 0.1, the cube snaps onto targetPos and adopts NewLane.
		if (MathUtils.DoesPointGoNearLine(before, now, target, 0.1f))
		{
			transform.localPosition = targetPos;
			CurrentLane = NewLane;
			isChangingLanes = false;
		}
	}
	
	void RecalcTargetPos()
	{
		targetPos = LocalPositionForNewLane();
	}
	
	Vector3 LocalPositionForNewLane()
	{
		switch(NewLane) {
		case Character.Lane.Left:
			return 3.2f*Vector3.right;
		case Character.Lane.Middle:
			return Vector3.zero;
		case Character.Lane.Right:
			return -3.2f*Vector3.right;
		default:
			return Vector3.zero;
		}
	}

	void ShiftLeft()
	{
		audio.Play();
		// Relies on lane order in Character.Lane; DecideLaneChange only calls this from Middle or
		// Right.
		NewLane = (Character.Lane)((int)CurrentLane - 1);
		RecalcTargetPos();
		isChangingLanes = true;
		animation.Play("roll_right");
		animation.PlayQueued("idle");
	}
	
	void ShiftRight()
	{
		audio.Play();
		NewLane = (Character.Lane)((int)CurrentLane + 1);
		RecalcTargetPos();
		isChangingLanes = true;
		animation.Play("roll_left");
		animation.PlayQueued("idle");
	}
	
	protected override void OnSpawned()
	{
		animation.Stop();
		NewLane = CurrentLane;
		LaneChangeTimer = LaneChangeTimerMax;
		transform.localPosition = LocalPositionForNewLane();
		targetPos = transform.localPosition;
		elapsedTime = 0.0f;
		isChangingLanes = false;
		CharacterTrapped = false;
		
		
		base.OnSpawned();
	}
	
	public JellyCubeStorage SaveState()
	{
		JellyCubeStorage store = new JellyCubeStorage();
		
		store.position             = transform.position;
		store.CurrentLane          = CurrentLane;
		store.elapsedTime          = elapsedTime;
		store.isChangingLanes      = isChangingLanes;
		store.isDead                 = isDead;
		store.LaneChangeTimer      = LaneChangeTimer;
		store.NewLane              = NewLane;
		store.targetPos            = targetPos;
		
		return store;
	}
	
	public void LoadState(JellyCubeStorage store)
	{
		transform.position      = store.position;
		CurrentLane             = store.CurrentLane;
		elapsedTime             = store.elapsedTime;
		isChangingLanes         = store.isChangingLanes;
		isDead                    = store.isDead;
		LaneChangeTimer         = store.LaneChangeTimer;
		NewLane                 = store.NewLane;
		targetPos               = store.targetPos;
	}
	
	public void ApplyState(JellyCubeStorage store)
	{
		// Uses the isDead field loaded by LoadState, so LoadState must run first; a dead cube is
		// deactivated with its children.
		if (isDead == true)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		// Resumes the roll animation matching the side of the stored target, then idles.
		if (isChangingLanes == true)
		{
			// play moving animation
			if (targetPos.x > transform.localPosition.x)
			{
				animation.Play("roll_right");
			}
			else
			{
				animation.Play("roll_left");
			}
			animation.PlayQueued("idle");
		}
	}
}
