/*
 * Detects lethal collisions for the running character on each physics step by sweeping a capsule
 * from the last point where nothing was hit to the character's current position, then stages the
 * death presentation. A hit is first broadcast as a Collided message to the struck object's
 * hierarchy, and any receiver that sets CollisionHandled keeps the character alive; otherwise Die
 * is sent upwards. The OnDeath, OnAlive, OnSlide and OnEndSlide messages toggle the Disabled and
 * Sliding flags that the sweep reads. OnDeath picks a wall, mimic, jelly or ragdoll presentation,
 * and these redirect GameCamera's focus.
 */
using UnityEngine;

public class CharacterCollision : MonoBehaviour
{
    public enum CollisionDebugging
    {
        None,
        CollideOnly,
        Full
    }

    public LayerMask CollideLayers;
    public Transform CameraFocusPoint;
    public Transform RagdollFocusPoint;
    public GameCamera GameCamera;
    
    /// <summary>
    /// None draws nothing, CollideOnly draws the capsule and hit point only when something is hit,
    /// and Full also draws the travel path and sweep lines on every step.
    /// </summary>
    public CollisionDebugging Debugging;

    /// <summary>
    /// Set by OnDeath and cleared by Start and OnAlive; while true, FixedUpdate skips the sweep
    /// entirely.
    /// </summary>
    bool Disabled;

    /// <summary>
    /// Start point of the next sweep; it is advanced only after a step with no hit or with a
    /// handled hit, so an unhandled hit leaves it where it was.
    /// </summary>
    public Vector3 LastGoodPosition;
    /// <summary>
    /// When true, the next sweep only records LastGoodPosition and reports no hit; OnAlive sets it
    /// so a respawn does not sweep from the place of death.
    /// </summary>
    public bool NoLastGoodPosition = true;

    /// <summary>
    /// Lowers the capsule while sliding and makes the sweep follow the visual forward instead of
    /// the direction of travel.
    /// </summary>
    bool Sliding;

    public GameObject WallCrackPrefab;
    GameObject WallCrack;

    /// <summary>
    /// Stored only for unhandled hits and read by ShowWallDeath; ImpactDirection is the negated
    /// surface normal, so it points into the wall.
    /// </summary>
    Vector3 ImpactPoint;
    Vector3 ImpactDirection;

    Character Char;

    /// <summary>
    /// Reset before each Collided broadcast; a receiver that sets it true stops the hit from
    /// killing the character.
    /// </summary>
    internal bool CollisionHandled;

    void Start()
    {
        Disabled = false;

        LastGoodPosition = Vector3.zero;
        NoLastGoodPosition = true;

        Char = GetComponent<Character>();
    }

    void FixedUpdate()
    {
        if( Disabled )
        {
            return;
        }

        RaycastHit impact;

        if( CastForwardSlightly( out impact) )
        {
            CheckRaycastResults(impact);
        }
    }

    /// <summary>
    /// Sweeps a capsule of radius 0.25 from LastGoodPosition and returns true with the hit. The
    /// cast length is the distance travelled since LastGoodPosition plus 0.5, so moving 0.3 units
    /// gives a 0.8 cast. A clean sweep advances LastGoodPosition to the current position.
    /// </summary>
    bool CastForwardSlightly(out RaycastHit hit)
    {
        hit = new RaycastHit();

        // Capture the current Position, and immediately return if there is no last good position
        Vector3 currentPosition = Char.CharacterVisualization.transform.position;

        // On the first step after Start or OnAlive there is no earlier point to sweep from, so one
        // is only recorded.
        if( NoLastGoodPosition )
        {
            NoLastGoodPosition = false;
            LastGoodPosition = currentPosition;
            return false;
        }

        // Calculate the castDistance based on the distance travelled
        float castDistance = Vector3.Distance(LastGoodPosition, currentPosition) + 0.5f;

        Vector3 direction = Char.CharacterVisualization.transform.forward;

        // Calculate the emanation vectors for the capsule cast: 

        // Probe position calculations:
        Vector3 centerPos;          // Center of the probe.
        Vector3 orientPos;          // Top part of the capsule.
        Vector3 baseChange;         // varies based on if we're sliding or not

        // Sliding lowers the capsule so its end points sit 0.75 and 0.5 above the start instead of
        // 1.25 and 1.0, and the sweep keeps the visual forward.
        if (Sliding)
        {
            baseChange = new Vector3(0,0.75f,0);
            centerPos = LastGoodPosition + baseChange;                  // Calculating center position of probe
            orientPos = centerPos;                                      // Starting top position of probe
            orientPos.y -= 0.25f;
        }
        else
        {
            baseChange = new Vector3(0, 1.25f, 0);
            Vector3 checkerPos = LastGoodPosition;

            // Direction of travel since the last good point; downward motion is dropped so
            // descending never tilts the sweep down.
            Vector3 crazyDirection = currentPosition - checkerPos;

            if( crazyDirection.y < 0 )
            {
                crazyDirection.y = 0f;
            }

            crazyDirection.Normalize();

            Vector3 min = new Vector3( 1.0f, 0.25f, 1.0f );

            // Caps the upward part at 0.25 before renormalizing. For example, travel of (0, 3, 4)
            // normalizes to (0, 0.6, 0.8), is clamped to (0, 0.25, 0.8) and renormalizes to about
            // (0, 0.30, 0.95). The 1.0 caps on x and z leave a unit vector unchanged.
            crazyDirection = Vector3.Min(crazyDirection, min);

            direction = crazyDirection;

            direction.Normalize();
            centerPos = LastGoodPosition + baseChange;                  // Calculating center position of probe
            orientPos = centerPos;                                      // Starting top position of probe
            orientPos.y -= 0.25f;         
        }

        // baseTop and baseBot only place the debug lines; the cast itself uses centerPos and
        // orientPos.
        Vector3 adjustment= new Vector3(0,0.25f,0);   // Adjusting the bottom and top positions of the probe a tad.
        Vector3 baseTop = centerPos;                 // Top bound of the probe.
        Vector3 baseBot = orientPos;                 // Bottom bound of the probe.
        baseTop += adjustment;
        baseBot -= adjustment;

        if (Debugging == CollisionDebugging.Full)
        {
            Debug.DrawLine(LastGoodPosition, currentPosition, Color.cyan, 20f);
            Debug.DrawLine(baseTop, baseBot, Color.green, 20f);

            Debug.DrawLine(baseBot, baseBot + direction * castDistance, Color.blue, 20f);

            Debug.DrawLine(baseTop, baseBot + direction * castDistance, Color.blue, 20f);
        }

        if (Physics.CapsuleCast(centerPos, orientPos, 0.25f, direction, out hit, castDistance, CollideLayers))
        {
            if (Debugging != CollisionDebugging.None)
            {
                Debug.DrawLine(baseTop, hit.point, Color.red, 25f);
                Debug.DrawLine(baseBot, hit.point, Color.red, 25f);
                Debug.DrawLine(baseTop, baseBot, new Color(1, 1, 0, 1), 25f);
            }
            return true;
        }

        LastGoodPosition = currentPosition;
        return false;
    }

    /// <summary>
    /// Lets the struck object's whole hierarchy veto the death before the character is killed;
    /// SendMessage calls run synchronously, so CollisionHandled is settled when the broadcast
    /// returns.
    /// </summary>
    void CheckRaycastResults(RaycastHit hit)
    {
        GameObject collidingObject = hit.collider.gameObject;

        CollisionHandled = false;

        // We need to look through all the objects to determine if this should kill the player or not
        // This is where obstacles that don't kill the player should go
        collidingObject.transform.root.BroadcastMessage("Collided", collidingObject, SendMessageOptions.DontRequireReceiver);

        // If nothing consumed the collision, send the kill message
        if (!CollisionHandled)
        {
            ImpactPoint = hit.point;
            ImpactDirection = -hit.normal;

            SendMessageUpwards("Die", collidingObject, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // if there's a collision, keep the character where the current waypoint is so they don't fall through the loot
            LastGoodPosition = Char.CharacterVisualization.transform.position;
        }
    }

    /// <summary>
    /// Stops further sweeps, shakes the camera for 0.25 seconds and picks a presentation from the
    /// shared deathType; any other type falls back to a ragdoll plus the impact sound.
    /// </summary>
    void OnDeath()
    {
        Disabled = true;

        iTween.ShakePosition(GameCamera.gameObject, new Vector3(0.2f, 0.2f, 0.2f), .25f);

        switch(Character.SharedInstance.deathType)
        {
            case Character.DeathType.Wall:
                ShowWallDeath();
		        break;

            case Character.DeathType.Mimic:
                ShowMimicDeath();
                break;

            case Character.DeathType.JellyCube:
                ShowJellyDeath();
                break;

            default:
                // Default knight death
                GoRagdoll();
                Character.SharedInstance.PlayImpactDeathSound();
		        break;
        }
    }

    /// <summary>
    /// Reverses a death. Sweeps resume from a fresh start point, the ragdoll and crack are removed,
    /// and the visualization returns to its parent's origin, which undoes the offset ShowWallDeath
    /// may apply.
    /// </summary>
    void OnAlive()
    {
        Disabled = false;
        NoLastGoodPosition = true;
        GoAnimted();
        Destroy( WallCrack );

        Character.SharedInstance.CharacterVisualization.transform.localPosition = Vector3.zero;
    }

	void OnSlide()
    {
        Sliding = true;
    }

    void OnEndSlide()
    {
        Sliding = false;
    }

    void ShowWallDeath()
    {
        Vector3 popUp = new Vector3( 0, 1, 0 );

        Char.CharacterVisualization.animation.Play( "wall_death" );
        
        WallCrack = (GameObject)Instantiate( WallCrackPrefab );

        // The crack sits 0.3 above the hit and 0.01 back along the surface normal, just in front
        // of the wall.
        WallCrack.transform.position = ImpactPoint;
        WallCrack.transform.position += 0.3f*Vector3.up;
        WallCrack.transform.position -= 0.01f * ImpactDirection;

        transform.rotation = Quaternion.LookRotation(ImpactDirection, transform.up );

        WallCrack.transform.rotation = transform.rotation;
        // Keeps only the yaw and roll of the character's facing; pitch is zeroed so the crack
        // stays upright.
        WallCrack.transform.localEulerAngles = new Vector3( 0, WallCrack.transform.localEulerAngles.y, WallCrack.transform.localEulerAngles.z);

        // About one death in three keeps the animated wall_death pose, moved to one unit below the
        // impact point; the rest turn into a ragdoll.
        if( Random.Range(0f, 1f) < 0.33f )
        {
            Char.CharacterVisualization.transform.position = ImpactPoint - popUp;
        }
        else
        {
            GoRagdoll();
        }

        GameCamera.PointToFocus = Char.CharacterVisualization;
        GameCamera.SeekFollowObject = false;
    }

    void ShowMimicDeath()
    {
        AudioManager.Play("mimic_chew_burp");

        GameCamera.PointToFocus = Char.CharacterVisualization;
        GameCamera.SeekFollowObject = false;

        // make knight dissapear
        Renderer[] renderers = Character.SharedInstance.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
            renderer.enabled = false;
    }

    void ShowJellyDeath()
    {
        Char.CharacterVisualization.animation.Play( "jelly_death" );

        GameCamera.PointToFocus = Char.CharacterVisualization;
        GameCamera.SeekFollowObject = false;

        AudioManager.Play("knight_death_jellycube1");
    }

    /// <summary>
    /// Steps the character one unit back and builds the ragdoll. It then pushes every rigidbody
    /// under the Bip01 bone root, found by name across the scene, with a force of 4000 along the
    /// character's forward. Finally the camera stops following and watches the ragdoll.
    /// </summary>
    public void GoRagdoll()
    {
        transform.position += transform.forward * -1.0f;

        Biped Bipedscript = GetComponentInChildren<Biped>();

        Bipedscript.CreateRagdoll(15.0f, 85.0f);

        GameObject boneRoot = GameObject.Find("Bip01");
        Vector3 myforce = transform.forward * 4000.0f;
        RecursivelyApplyVelocity(boneRoot.transform, myforce);

        GameCamera.PointToFocus = RagdollFocusPoint.gameObject;
        GameCamera.SeekFollowObject = false;
    }

    /// <summary>
    /// Removes the ragdoll and gives the camera back its normal focus point and follow behaviour.
    /// </summary>
    public void GoAnimted()
    {
        Biped Bipedscript = GetComponentInChildren<Biped>();

        Bipedscript.RemoveRagdoll();

        GameCamera.PointToFocus = CameraFocusPoint.gameObject;
        GameCamera.SeekFollowObject = true;
    }

    void SetKinematic(bool newKinematic)
    {
        GameObject boneRoot = GameObject.Find("Bip01");
        AdjustKinematicRecursively(boneRoot.transform, newKinematic);
    }

    /// <summary>
    /// Walks the bone hierarchy depth first and sets useGravity on each rigidbody to the opposite
    /// of the flag.
    /// </summary>
    void AdjustKinematicRecursively(Transform t, bool newKinemetic)
    {
        if (t.rigidbody != null)
        {
            t.rigidbody.useGravity = !newKinemetic;
        }

        foreach (Transform child in t)
        {
            AdjustKinematicRecursively(child, newKinemetic);
        }
    }

    /// <summary>
    /// Adds the same force to every rigidbody in the hierarchy, depth first, so all bones get one
    /// shared push.
    /// </summary>
    void RecursivelyApplyVelocity(Transform t, Vector3 velocity)
    {
        if (t.rigidbody != null)
        {
            t.rigidbody.AddForce(velocity);
        }

        foreach (Transform child in t)
        {
            RecursivelyApplyVelocity(child, velocity);
        }
    }
}
