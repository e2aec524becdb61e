/*
 * Runs one clickable bug as a state machine stepped in FixedUpdate. FlyIn starts the landing
 * animation, tween and sound once, landed moves it to Idle, and Idle may switch to a timed Walk.
 * Fall and FlyOut start their effect once and then park in Max. A click squishes the bug once and
 * may leave a splat on a parchment surface, which reset destroys and disappear fades. Call reset
 * before each reuse, since it clears the one-shot flags and the position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonBug : MonoBehaviour
{	
	public enum BugState
	{
		FlyIn,
		Idle,
		Walk,
		Squish,
		Fall,
		FlyOut,
		Max
	}

	/// <summary>
	/// Guard so the FlyIn branch plays its effects only on the first physics step.
	/// </summary>
	bool flew = false;

	internal List<string> Idles = new List<string>();

	// walking 
	internal bool walking = false;
	/// <summary>
	/// Tested only when no idle, wing-flap or landing animation is playing, and walks are capped by
	/// TimesToWalk per reset.
	/// </summary>
	public float WalkChance = 0.0001f;
	public float WalkTime = 0.5f;
	float walkTimer = 0.0f;
	public float WalkSpeed = 5.0f;
	public int TimesToWalk = 3;
    internal int walkCount = 0;
	
	// squishy sounds
	bool squished = false;

	// flyout
	public float TimeWaitBeforeFlight = 0.5f;

	// all the playable animations
	public iTweenEvent FlyInTween;
	public iTweenEvent FlyOutTween;
	public iTweenEvent FallTween;
	public AudioSource WalkSound;
	public GameObject SplatPrefab;
	private GameObject mySplat;
	public Vector3 InitialPos;

	// current state
	public BugState state = BugState.FlyIn;

	public GameObject BugVis;

	// Use this for initialization
	void Start()
	{
		// Duplicates weight the pick. The int overload Random.Range(0, Idles.Count) returns 0 to 3,
		// so plain idles and wing flaps are drawn equally often.
		Idles.Add("idle");
		Idles.Add("idle");
		Idles.Add("idle wing flap");
		Idles.Add("idle wing flap");
	}

	void FixedUpdate()
	{
		switch (state)
		{
			case BugState.FlyIn:
				if (!flew)
				{
					// play the fly animation and sound
					BugVis.animation.Play("landing");
					FlyInTween.Play();	
					AudioManager.Play("twitterbug_wing_flap");

					// dont play it again
					flew = true;
				}
				break;
			case BugState.Idle:
				HandleIdle();
                break;
			case BugState.Walk:

				// The first Walk step only counts the walk and zeroes the timer; movement starts
				// on the next step.
				if (!walking)
				{
					walking = true;
					walkCount++;
					walkTimer = 0.0f;
				}
				else
				{
					walkTimer += Time.deltaTime;
					if (walkTimer <= WalkTime)
					{
						// play the animation
						BugVis.animation.Play("walk cycle");
						// Moves up local y at WalkSpeed per second. With the defaults of 5 and 0.5
						// s, one walk covers about 2.5 units.
						transform.localPosition = transform.localPosition + new Vector3(0.0f, WalkSpeed * Time.deltaTime, 0.0f);
					}
					else
					{
						state = BugState.Idle;
					}
				}
				break;
			case BugState.Squish:
				
				break;
			case BugState.Fall:
				FallTween.Play();
				// Max matches no case, so parking there stops the effect from restarting every
				// step.
				state = BugState.Max;
				break;
			case BugState.FlyOut:
				StartCoroutine(FlyAwayAfterTime());
				state = BugState.Max;
				break;

		}
	}

	public void reset()
	{
		if(squished == true && mySplat){
			DestroyObject(mySplat.gameObject);
		}
		BugVis.active = false;
		flew = false;
		walking = false;
		squished = false;
		walkCount = 0;
		state = BugState.FlyIn;
		
		transform.localPosition = InitialPos;
	}
	

	public void landed()
	{
		state = BugState.Idle;
	}

	public void disappear () {

		gameObject.SetActiveRecursively(false);

		if(squished == true && mySplat){
			mySplat.GetComponent<SplatFade>().StartFade();
		}
	}

	protected virtual void OnClick()
	{
		if (!squished)
		{
			squished = true;

			AudioManager.Play("twitterbug_splat");

			BugVis.animation.Play("squash");

			state = BugState.Squish;

			// up 0.5f away from itself
			RaycastHit hit;
			// Casts 0.5 units along forward against layer 13 only. A splat appears only if the hit
			// object is named parchment.
			if(Physics.Raycast(transform.position, transform.forward, out hit, 0.5f, 1 << 13))
			{
				if(hit.transform.gameObject.name.Equals("parchment"))
				{
                    // The splat sits 0.1 units off the surface, faces along its normal, and is
                    // parented so it moves with the hit object.
                    mySplat = (GameObject)Instantiate(SplatPrefab, hit.point + 0.1f * hit.normal, Quaternion.FromToRotation(Vector3.forward, hit.normal));
                    mySplat.transform.parent = hit.transform;
                    // Rolls the splat so its right axis lines up with the hit object's forward
                    // axis.
                    Quaternion quat = Quaternion.FromToRotation(mySplat.transform.right, hit.transform.forward) * mySplat.transform.rotation;
                    mySplat.transform.rotation = quat;
                    mySplat.GetComponent<SplatFade>().clip();
                }
			}
		}
	}
	
	protected virtual void HandleIdle()
	{
		// has played some idle animation
        if (!BugVis.animation.IsPlaying("idle") &&
            !BugVis.animation.IsPlaying("idle wing flap") && 
			!BugVis.animation.IsPlaying("landing"))
		{

			// check for walking before idle
			if (Random.Range(0.0f, 1.0f) <= WalkChance && walkCount < TimesToWalk)
			{
				state = BugState.Walk;
				walking = false;
				WalkSound.Play();
			}
			else
			{
				BugVis.animation.Play(Idles[Random.Range(0, Idles.Count)]);
			}
		}
	}

    IEnumerator FlyAwayAfterTime()
    {
        // Starts only once, because FixedUpdate has already moved state to Max.
        yield return new WaitForSeconds(TimeWaitBeforeFlight);

        // play the fly out stuff now
        FlyOutTween.Play();
        AudioManager.Play("twitterbug_wing_flap");
        BugVis.animation.Play("idle wing flap");
    }

}
