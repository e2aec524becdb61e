/*
 * Each physics step, this recharges up to three fireball charges over time and lights one particle
 * effect per charge. When a charge is ready and the shot cooldown is clear, it fires at a critter
 * ahead of the character. FixedUpdate runs recharge, visuals, cooldown and target search in that
 * order. The search calls ShootFireball, which spawns a FireballProjectile that homes on the
 * chosen critter. charges and HasFired are the shared state: ShootFireball lowers the first and
 * starts the second, and FixedUpdate restores both. Start must set chara before the first search.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class FireballPotion : MonoBehaviour
{

    public FireballProjectile Projectile;

    /// <summary>
    /// Counts up only while charges are below 3; each time it reaches PotionManager's
    /// FireballRechargeTime it resets and one charge returns.
    /// </summary>
    internal float FireballTimer;
    /// <summary>
    /// Shot cooldown: 0 means ready. ShootFireball sets it to 0.01 so FixedUpdate counts it up
    /// until it reaches Cooldown and snaps back to 0.
    /// </summary>
    internal float HasFired = 0.0f;
    internal GameObject chosentarget;
    internal bool comesClose = false;
    internal Character chara;

    public List<ParticleSystem> Fireballs = new List<ParticleSystem>();
    public List<GameObject> Targets = new List<GameObject>();
    /// <summary>
    /// Starts at 3; recharging also caps it at Fireballs.Count.
    /// </summary>
    internal int charges = 3;
    internal float Cooldown = 2f;

    void Start()
    {
        Debug.Log("Got a Start");
        chara = Character.SharedInstance;
    }

    void FixedUpdate()
    {
        Debug.Log("Fireball charges: " + charges);
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the timer runs in physics time;
        // at full charge it is held at 0, so a shot starts a fresh recharge.
        if (charges < 3)
            FireballTimer += Time.deltaTime;
        else FireballTimer = 0;

        if (FireballTimer >= PotionManager.SharedInstance.FireballRechargeTime) {
            FireballTimer = 0;
            charges = Mathf.Min(charges+1, Fireballs.Count);
        }

        // Effect i is lit only while charges >= i. Example: with 3 effects and charges 1, effect 1
        // plays and effects 2 and 3 stop; a dead character stops all of them. The form sound plays
        // only when an effect goes from stopped to playing.
        for (int i = 1; i <= Fireballs.Count; i++)
        {
            if (charges < i || Character.SharedInstance.IsDead())
            {
                var subs = Fireballs[i - 1].gameObject.GetComponentsInChildren<ParticleSystem>();
                foreach (var sub in subs)
                {
                    sub.Stop();
                }
                Fireballs[i - 1].gameObject.GetComponentInChildren<Light>().enabled = false;
            } else {
                if (!Fireballs[i - 1].isPlaying)
                {
                    var subs = Fireballs[i - 1].gameObject.GetComponentsInChildren<ParticleSystem>();
                    foreach (var sub in subs)
                    {
                        sub.Play();
                    }
                    Fireballs[i - 1].gameObject.GetComponentInChildren<Light>().enabled = true;
                    AudioManager.Play("fireball_form");
                }
            }
        }
        if (HasFired > 0f) {
            HasFired += Time.deltaTime;
            if (HasFired >= Cooldown)
                HasFired = 0;
        }

        // Searching only when HasFired is exactly 0 allows one shot per Cooldown even when charges
        // remain.
        if (charges > 0 && HasFired == 0.0f)
        {
            float FireballSearchRadius = 20.0f;
            GameObject[] critters = GameObject.FindGameObjectsWithTag("CritterChild");
            chosentarget = null;
            comesClose = false;
            // Each pass overwrites comesClose and may overwrite chosentarget, so the last critter
            // in the array that passes all three tests becomes the target.
            foreach (GameObject crit in critters)
            {
                if (crit.gameObject.active)
                {
                    var comparedPos = chara.CharacterVisualization.transform.position;
                    Vector2 critPos = new Vector2(crit.transform.position.x, crit.transform.position.z);
                    Vector2 charPos = new Vector2(comparedPos.x, comparedPos.z);
                    Vector2 charDir = new Vector2(chara.CharacterVisualization.transform.forward.x, chara.CharacterVisualization.transform.forward.z);

                    // Works on the flat XZ plane: the aim segment runs from 2 to 20 units ahead
                    // along the facing, and MathUtils.DoesPointGoNearLine gets half the radius,
                    // 10, as its threshold.
                    Vector2 destination = charPos + (FireballSearchRadius * charDir);
                    comesClose = MathUtils.DoesPointGoNearLine(charPos + (2 * charDir), destination, critPos, FireballSearchRadius / 2);

                    // A positive local z in the visualization's space means the critter is ahead
                    // of it, not behind.
                    bool isInFront = chara.CharacterVisualization.transform.InverseTransformPoint(crit.transform.position).z > 0;
                    // Seen when nothing lies between the knight and the critter, or the first thing the ray meets is the critter.
                    RaycastHit sight;
                    Vector3 toCrit = crit.transform.position - comparedPos;
                    // The ray starts 2 units above the character and stops at the critter's
                    // distance, so objects beyond the critter are ignored.
                    bool hasLineOfSight = !Physics.Raycast(comparedPos + (2 * Vector3.up), toCrit.normalized, out sight, toCrit.magnitude) || sight.collider.transform.IsChildOf(crit.transform);

                    if (comesClose && hasLineOfSight && isInFront)
                    {
                        chosentarget = crit;
                    }
                }
            }
            if (chosentarget != null)
            {
                ShootFireball(chosentarget);
            }
        }
    }

    /// <summary>
    /// Spends a charge and starts the cooldown. It then spawns a projectile one unit ahead of and
    /// above the character, aims it one unit along the target's up axis, and launches it at 1.75
    /// times run speed; the projectile does its own homing from there.
    /// </summary>
    public void ShootFireball(GameObject Target)
    {
        chara.CharacterVisualization.animation.Play("attack");
        HasFired = 0.01f;
        charges--;
        // Integer Random.Range excludes its top value, so this draws 1 to 99: a voice clip plays
        // 79 times in 99, and the clip suffix runs from 1 to 5.
        if (UnityEngine.Random.Range(1, 100) < 80) {
            AudioManager.Play("Fireball_0" + UnityEngine.Random.Range(1, 6).ToString());
        }
        AudioManager.Play("fireball_shoot");
        FireballProjectile fbp = (FireballProjectile)Instantiate(Projectile);
        fbp.transform.position = chara.CharacterVisualization.transform.position + this.transform.up + chara.CharacterVisualization.transform.forward;
        Vector3 DestinationPoint = Target.transform.position + Target.transform.up;
        fbp.transform.LookAt(DestinationPoint);
        fbp.rigidbody.velocity = fbp.transform.forward * chara.CurrentRunSpeed * 1.75f;
        fbp.Target = Target;
        chosentarget = null;
    }

}
