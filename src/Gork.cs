/*
 * Runs a Gork critter as a state machine from FixedUpdate: it walks a loop of points on a sibling
 * spline named PatrolSpline, pauses in an alert state once the player's visualization comes within
 * a random range, then charges, stepping forward only while a downward sphere cast finds ground at
 * the expected distance. Nothing updates without that spline, and all animation goes to the child
 * named Gork. SaveState and LoadState copy fields through GorkStorage; ApplyState must follow
 * LoadState to restart animations and reacquire the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gork : AbstractCritter
{
    public enum CritterState
    {
        None = 0,
        Wandering,
        TargetAlert,
        Attacking,

        CritterStateCount
    }
    private int SelectedSound;
    /// <summary>
    /// Starts as Wandering after OnSpawned; None halts all updates until something sets another
    /// state.
    /// </summary>
    public CritterState	CurrentState;
    public int		currentPatrolPoint = 0;
    private int		nextPatrolPoint = 1;
    private float	CurrentSpeed = 0.0f;
    private float	AlertRange = 0.0f;
    /// <summary>
    /// Player visualization being chased; only set on entering alert or by ApplyState, since
    /// GorkStorage does not hold it.
    /// </summary>
    private GameObject	target;	
    private bool	PlayingPatrolAnimation = false;
    public List<AudioSource> GorkAlertSounds = new List<AudioSource>();
    public LayerMask CastLayers;
    float setAlertTime = 0.5f;
    float alertTime = 0.5f;
    float WalkSpeed = 1.0f;
    float RunSpeed = 10.0f;
    float AccelRate = 4.0f;
    void Start( ) 
    {
    }

    private float ClampSpeed(float speed, float min, float max)
    {
        if (speed < min) { speed = min; }
        if (speed > max) { speed = max; }
        return speed;
    }

    void FixedUpdate( ) 
    {
        Spline PatrolSpline = this.PatrolSpline();
        if (PatrolSpline)
        {
            switch ( CurrentState ) 
            {
            case	CritterState.None:
                break;			
            case	CritterState.Wandering:
                {
                    UpdateWanderingState( PatrolSpline );
                    break;
                }
            case	CritterState.TargetAlert:
                {
                    UpdateTargetAlertState( PatrolSpline );
                    break;
                }
            case	CritterState.Attacking:
                {
                    UpdateAttackingState( PatrolSpline );
                    break;
                }
            }
        }        
    }

    const float kNoTargetSlerpAmount = 0.15f;
    const float kTargetSlerpAmount = 0.45f;
    const float kAttackingCastSphereRadius = 0.5f;
    const double kAttackingMinOffsetSphereCastDistance = 0.55;
    const double kAttackingMaxOffsetSphereCastDistance = 0.6;
    const float kAttackingCastMaxDistance = 1.0f;
    /// <summary>
    /// Scales transform.up in the attacking sphere cast so the cast direction points down and ahead
    /// of the Gork.
    /// </summary>
    const float kAttackingDotProductBuffer = 0.866025f;

    private void UpdateWanderingState( Spline PatrolSpline )
    {
        // Accelerates by AccelRate per second up to WalkSpeed, e.g. from 0 it reaches walking
        // speed after 0.25 s at rate 4.
        if ( CurrentSpeed < WalkSpeed )
        {
            CurrentSpeed += AccelRate * Time.deltaTime;
        }
        CurrentSpeed = ClampSpeed( CurrentSpeed, 0.0f, WalkSpeed );
        
        // move along spline
        float remainingDistance = CurrentSpeed * Time.deltaTime;
        
        // play wandering animation
        if ( PlayingPatrolAnimation == false )
        {
            CharacterVisualization().animation.Play( "patrol");
        }
        
        Vector3 destPoint = PatrolSpline.WorldSpacePositionForMapping( nextPatrolPoint );
        // Movement is taken in 0.01 chunks, each moving 1% of the current segment vector, so
        // travel per frame scales with segment length: speed 1 over a 0.02 s step gives two
        // chunks, 2% of the segment.
        while ( remainingDistance > 0.0f )
        {
            const float incDistance = 0.01f;
            
            transform.position += ( destPoint - PatrolSpline.WorldSpacePositionForMapping( currentPatrolPoint ) )*incDistance;
            remainingDistance -= incDistance;
            
            // Snaps onto the point once within 0.1, then advances to the next mapping index and
            // wraps past the last back to 0, making the patrol a loop.
            if ( Vector3.Distance( transform.position, destPoint ) < 0.1f )
            {
                transform.position = destPoint;
                
                currentPatrolPoint = nextPatrolPoint;
                nextPatrolPoint++;
                if ( nextPatrolPoint > PatrolSpline.Mapping.Count - 1 )
                {
                    nextPatrolPoint = 0;
                }
                destPoint = PatrolSpline.WorldSpacePositionForMapping( nextPatrolPoint );    
            }
        }
        
        // rotate toward new point
        Quaternion targetRot  = Quaternion.LookRotation( destPoint - transform.position );
        Quaternion smoothRot  = Quaternion.Slerp( transform.rotation, targetRot, kNoTargetSlerpAmount );
        transform.rotation    = smoothRot;
        
        // check if distance of Gork to Player is < AlertRange
        if ( Vector3.Distance( Character.SharedInstance.CharacterVisualization.transform.position, this.transform.position ) < AlertRange )
        {
            // Entering alert resets the pause timer, aims at the player's visualization and plays
            // one alert sound at random with pitch 0.85 to 1; integer Random.Range excludes the
            // upper bound, so the index stays in the list.
            CurrentState = CritterState.TargetAlert;
            alertTime    = setAlertTime;
            // Charging later starts from this speed and accelerates toward RunSpeed 10, reaching
            // it after 0.5 s at rate 4.
            CurrentSpeed = 8.0f;
            target       = Character.SharedInstance.CharacterVisualization;
            CharacterVisualization().animation.Play( "rage_idle_01" );
            
            SelectedSound = Random.Range( 0, GorkAlertSounds.Count );
            
            GorkAlertSounds[ SelectedSound ].pitch = Random.Range( 0.85f, 1.0f );
            
            GorkAlertSounds[ SelectedSound ].Play();
        }
    }

    private void UpdateTargetAlertState( Spline PatrolSpline )
    {
        // rotate toward Target
        Quaternion targetRot  = Quaternion.LookRotation( target.transform.position - transform.position);
        Quaternion smoothRot  = Quaternion.Slerp( transform.rotation, targetRot, kTargetSlerpAmount );
        transform.rotation    = smoothRot;
        
        // check if alert time > 0
        alertTime -= Time.deltaTime;
        // The alert lasts setAlertTime, 0.5 s by default, while the Gork turns toward the target
        // at 45% per step; when it runs out the charge begins.
        if (alertTime < 0)
        {
            CurrentState = CritterState.Attacking;
            CharacterVisualization().animation.Play( "run" );
        }
    }

    private void UpdateAttackingState( Spline PatrolSpline )
    {
        const float kTargetSplineMismatchCopensation = 1.0f;

        // Once the character's Mode is no longer Run, the Gork goes to None and plays an idle rage
        // animation.
        if (Character.SharedInstance.Mode != Character.CharacterMode.Run)
        {
            CurrentState = CritterState.None;
            CharacterVisualization().animation.Play( "rage_idle_01" );
        }
        
        // Aims at the target's position held at the Gork's own height and pushed 1 unit along the
        // target's forward direction, so the chase point sits just ahead of the player.
        Vector3 destPoint = target.transform.position;            
        destPoint.y = transform.position.y;
        destPoint += target.transform.forward*kTargetSplineMismatchCopensation;
        
        // sphere cast toward target point to check for obstruction; if no obstruction, increment position toward target
        Vector3 testDirection = 0.5f*transform.forward + -kAttackingDotProductBuffer*transform.up;

        RaycastHit hit;
        // Cast starts 1 unit above the Gork and reaches at most 1 unit against CastLayers; the
        // Gork moves only when a hit lands between 0.55 and 0.6 away, otherwise it just turns.
        if ( Physics.SphereCast( transform.position + transform.up, kAttackingCastSphereRadius, testDirection, out hit, kAttackingCastMaxDistance, CastLayers ) )
        {
            if ( hit.distance > kAttackingMinOffsetSphereCastDistance && hit.distance < kAttackingMaxOffsetSphereCastDistance ) // allow margin of error for legit stepping
            {
                if ( CurrentSpeed < RunSpeed )
                {
                    CurrentSpeed += AccelRate * Time.deltaTime;
                }
                CurrentSpeed = ClampSpeed( CurrentSpeed, 0.0f, RunSpeed );
                float remainingDistance = CurrentSpeed*Time.deltaTime;
                
                // Moves straight along the normalized direction to destPoint by speed times
                // deltaTime, e.g. 10 * 0.02 = 0.2 units.
                Vector3 vdest = ( destPoint - transform.position );
                vdest.Normalize();
                
                transform.position += vdest*remainingDistance;
            }
        }
        
        // rotate toward target
        Quaternion targetRot  = Quaternion.LookRotation( destPoint - transform.position );
        Quaternion smoothRot  = Quaternion.Slerp( transform.rotation, targetRot, 0.35f );
        transform.rotation    = smoothRot;
    }

    protected override void ProcessDestructionEffects()
    {
        if (DestructionEffect!=null)
        {
            // Integer Random.Range excludes 4, so one of gork_death1 to gork_death3 plays.
            int SelectedSound = Random.Range(1, 4);
            string SoundName = "gork_death" + SelectedSound;
            AudioManager.Play(SoundName);

            GameObject bloodParticles = (GameObject) Instantiate( DestructionEffect );
            bloodParticles.transform.position = transform.position;
            bloodParticles.transform.rotation = transform.rotation;
            bloodParticles.transform.Translate(new Vector3(0, 2, 0), Space.World);
            
            Rigidbody[] parts = bloodParticles.GetComponentsInChildren<Rigidbody>();
            
            // Each rigid body first inherits the character's run velocity, then is blown outward
            // from a point one unit up and one unit behind the character's visualization with 400
            // to 600 force over radius 5.
            foreach (Rigidbody part in parts)
            {
                part.velocity = Character.SharedInstance.RunSpeed*Character.SharedInstance.transform.forward;
                Vector3 explosionOrigin = Character.SharedInstance.CharacterVisualization.transform.position + Character.SharedInstance.transform.up - Character.SharedInstance.CharacterVisualization.transform.forward;
                part.AddExplosionForce(Random.Range(400f, 600f), explosionOrigin, 5f);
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
        // Responding to a no-sword hit, the Gork plays its attack then a queued rage idle, and
        // state None stops it moving.
        CharacterVisualization().animation.Play( "attack" );
        CharacterVisualization().animation.PlayQueued( "rage_idle_02" );

        CurrentState = CritterState.None;
    }

    private Spline PatrolSpline()
    {
        Spline PatrolSpline = null;
        // Searches siblings under the parent; if several are named PatrolSpline the last one found
        // wins, and no parent or no match gives null.
        if ( transform.parent )
        {
            foreach (Transform child in transform.parent.transform)
            {
                if (child.name == "PatrolSpline" )
                {
                    PatrolSpline = child.GetComponent<Spline>();
                }
            }
        }
        return PatrolSpline;
    }
    
    private GameObject CharacterVisualization()
    {
        foreach (Transform child in transform)
        {
            if (child.name == "Gork")
            {
                return child.gameObject;
            }
        }
        return null;
    }
    
    protected override void OnSpawned()
    {
        base.OnSpawned();
        // Integer overload, so the alert range is a whole number from 25 to 34.
        AlertRange = Random.Range(25, 35);
        Spline PatrolSpline = this.PatrolSpline();
        if ( PatrolSpline  != null )
        {
            // Remaps the spline before reading Mapping, then starts at a random point with the
            // next one wrapping to 0, e.g. with 5 points a start at 4 heads to 0.
            PatrolSpline.RemapSpline();

            currentPatrolPoint = Random.Range(0, PatrolSpline.Mapping.Count);
            nextPatrolPoint = currentPatrolPoint+1;
            if (nextPatrolPoint > PatrolSpline.Mapping.Count - 1)
            {
                nextPatrolPoint = 0;
            }
            transform.position = PatrolSpline.WorldSpacePositionForMapping(currentPatrolPoint);
        }

        CurrentState    = CritterState.Wandering;
        target          = null;
        PlayingPatrolAnimation = false;
    }
    
    public GorkStorage SaveState()
    {
        // Copies position, rotation, motion and patrol progress; target and AlertRange are not
        // stored, so the target is rebuilt by ApplyState and the range kept from spawn.
        GorkStorage store = new GorkStorage();
        
        store.position      = transform.position;
        store.rotation      = transform.rotation;
        store.CurrentSpeed  = CurrentSpeed;
        store.CurrentState  = CurrentState;
        store.isDead          = isDead;
        store.nextPatrolPoint = nextPatrolPoint;
        store.PlayingPatrolAnimation = PlayingPatrolAnimation;
        store.currentPatrolPoint = currentPatrolPoint;
        
        return store;
    }
    
    public void LoadState(GorkStorage store)
    {
        transform.position  = store.position;
        transform.rotation  = store.rotation;
        CurrentSpeed        = store.CurrentSpeed;
        CurrentState        = store.CurrentState;
        isDead                = store.isDead;
        nextPatrolPoint       = store.nextPatrolPoint;
        PlayingPatrolAnimation = store.PlayingPatrolAnimation;
        currentPatrolPoint = store.currentPatrolPoint;
    }
    
    public void ApplyState(GorkStorage store)
    {
        if (store.isDead == true)
        {
            gameObject.SetActiveRecursively(false);
            return;
        }
        
        // set target
        if (CurrentState > CritterState.Wandering)
        {
            // Alert and attacking states need a target, so it is reset to the player's
            // visualization; this reads CurrentState from the component, which LoadState sets.
            target = Character.SharedInstance.CharacterVisualization;
        }
        
        // play proper animation
        switch(CurrentState)
        {
        case CritterState.Attacking:
            CharacterVisualization().animation.Play( "run" );
            break;
        case CritterState.Wandering:
            CharacterVisualization().animation.Play( "patrol" );
            break;
        case CritterState.TargetAlert:
            CharacterVisualization().animation.Play( "rage_idle_01" );
            break;
        }
    }
}
