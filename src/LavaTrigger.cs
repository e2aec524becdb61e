/*
 * On each physics step of overlap, handles whatever touches the lava: it kills a living character,
 * blows up objects marked ExplodeOnLavaContact, and plays the ragdoll lava explosion once until
 * reset.
 */
using UnityEngine;

public class LavaTrigger : MonoBehaviour 
{
    /// <summary>
    /// Reset on Awake, OnSpawn and OnEnable, so a respawned or re-enabled volume can explode a
    /// ragdoll again.
    /// </summary>
    internal bool Exploded;

    void Awake()
    {
        Exploded = false;
    }

	void OnSpawn()
	{
		Exploded = false;
	}

	void OnEnable()
	{
		Exploded = false;
	}
	
    void OnTriggerStay(Collider other)
    {
		// OnTriggerStay repeats while an object overlaps, so the IsDead check keeps Die from being
		// called again.
		if(other.gameObject == Character.SharedInstance.MyRagTrig && !Character.SharedInstance.IsDead())
        {
            Character.SharedInstance.CharacterCollision.GoRagdoll();
			AudioManager.Instance.StopVoice();
			Character.SharedInstance.Die(null);
        }

        ExplodeOnLavaContact eolc = other.gameObject.GetComponentInChildren<ExplodeOnLavaContact>();
        if( eolc != null )
        {
          GameObject burst = (GameObject)Instantiate(EffectsManager.SharedInstance.SmallLavaBurst);
          burst.transform.position = other.transform.position;

          Destroy(burst, 5f);
          AudioManager.Play( "fireball_impact");

          Destroy(other.gameObject);
        }

        RagdollAfterEffects raf = other.gameObject.GetComponentInChildren<RagdollAfterEffects>();
        if(raf != null && !Exploded)
            {
				raf.LavaExplosion();
				AudioManager.Instance.StopVoice();
				Exploded = true;
            }
    }
}
