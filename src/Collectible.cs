/*
 * Drives a rare collectible pickup. When spawned, it parents its own glow, spotlight, god-beam and
 * light-ring effects and picks a random heading. Each frame it spins, bobs, and fades the beams by
 * distance to the character; during ManaMad it also collects itself when the character comes
 * close. Collecting goes through PickupCollectible, which records the item with ProgressManager,
 * triggers the CollectibleFanfare with a voice phrase, adds the type to the character's per-run
 * list and plays two sounds. Static helpers say which spawn positions allow a collectible and how
 * likely each type is.
 */
using UnityEngine;

public class Collectible : AbstractPickupable
{
    public int StartTile;
    /// <summary>
    /// Max ends the list and has no chance of its own; GetChanceForType returns 0 for it.
    /// </summary>
    public enum CollectibleType {BlackPearl=0,CrystalSkull,GoldenStitch,GoldenTeapot,HolyGrail,PuzzleCube,KingsCrown,MingVase,QueeStatue,SilverAnkh,TempleIdol,Tinypedia,Max};

    public CollectibleType MyType;

    /// <summary>
    /// FloatTimer and down drive the bob in Update, and down flips every 0.75 seconds.
    /// </summary>
    private float FloatTimer = 0;
    private bool down = true;

    public GameObject Spotlight;
    private GameObject gloweffect;
    private GameObject mylight;
    private GameObject mygodglow;

    public GameObject GodBeams;
    public GameObject LightDonut;
    private GameObject mydonut;

    public AudioClip KnightPickupPhrase; 
	
    void OnSpawned()
    {
        // Each effect is created only while its field is still null, so a pooled object that is
        // spawned again reuses its children instead of stacking new copies.
        if (gloweffect == null && IndicatorGlow != null)
        {
            gloweffect = (GameObject)Instantiate(IndicatorGlow);
            gloweffect.transform.parent = transform;
            gloweffect.transform.localPosition = Vector3.zero;
        }

        if (mylight == null && Spotlight != null)
        {
            mylight = (GameObject)Instantiate(Spotlight);
            mylight.transform.parent = transform;
            mylight.transform.localPosition = Vector3.zero + 2f*Vector3.up;
        }
        if (mygodglow == null && GodBeams != null)
        {
            mygodglow = (GameObject)Instantiate(GodBeams);
            mygodglow.transform.parent = transform;
            mygodglow.transform.localPosition = Vector3.zero + 1f*Vector3.up;
        }
        if (mydonut == null && LightDonut != null)
        {
            mydonut = (GameObject)Instantiate(LightDonut);
            mydonut.transform.parent = transform;
            mydonut.transform.localPosition = Vector3.zero - 0.89f*Vector3.up;
        }
        // Random yaw from 0 to 360 degrees so collectibles don't all face the same way.
        transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0);
    }

    protected override void HandleBeingPickedUp(Character character)
    {	
        PickupCollectible(); 	
    }

    public bool HasCollectible()
    {
        return ProgressManager.SharedInstance.HasCollectible(this);
    }

    public void PickupCollectible()
    {
        ProgressManager.SharedInstance.CollectCollectible(this, true);
        CollectibleFanfare.SharedInstance.gameObject.SetActiveRecursively(true);
        if(KnightPickupPhrase != null)
        {
            CollectibleFanfare.SharedInstance.Phrase = KnightPickupPhrase.name;
        }
        else
        {
            // The integer Range excludes its upper bound, so this picks Achievement1 through
            // Achievement6.
            CollectibleFanfare.SharedInstance.Phrase = "Achievement"+UnityEngine.Random.Range(1,7);
        }
        CollectibleFanfare.SharedInstance.SpawnCollectible(MyType);
        Character.SharedInstance.CollectablesThisRun.Add(MyType);
        AudioManager.Play("collectible_pickup");
        AudioManager.Play("collectible_chorus");
	
    }

    /// <summary>
    /// Only the three far floor positions accept a collectible.
    /// </summary>
    public static bool OkayForPosition(PickUp.PickUpPosition pos)
    {
        switch(pos)
        {
            case PickUp.PickUpPosition.FarLeftFloor:return true;
            case PickUp.PickUpPosition.FarMiddleFloor:return true;
            case PickUp.PickUpPosition.FarRightFloor:return true;
            default: return false;
        }
    }

    private static float GetChanceForType(CollectibleType t)
    {
        float retval = 0;
        switch (t)
        {
            case CollectibleType.BlackPearl: retval = .00025f; break;
            case CollectibleType.CrystalSkull: retval = .00025f; break;
            case CollectibleType.GoldenStitch: retval = .00025f; break;
            case CollectibleType.GoldenTeapot: retval = .00025f; break;
            case CollectibleType.HolyGrail: retval = .00025f; break;
            case CollectibleType.PuzzleCube: retval = .00025f; break;
            case CollectibleType.KingsCrown: retval = .00025f; break;
            case CollectibleType.MingVase: retval = .00025f; break;
            case CollectibleType.QueeStatue: retval = .00025f; break;
            case CollectibleType.SilverAnkh: retval = .00025f; break;
            // These two are five times as likely as each other type (0.00125 against 0.00025); any
            // other value, such as Max, keeps 0.
            case CollectibleType.TempleIdol: retval = .00125f; break;
            case CollectibleType.Tinypedia: retval = .00125f; break;
        }
        return retval;
    }

    void Update()
    {
        // Spins 1.5 degrees per frame about the vertical axis.
        this.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + 1.5f, transform.localEulerAngles.z);

        FloatTimer += Time.deltaTime;
        // The object moves 0.5 units per second and the light ring half as fast the opposite way,
        // so each 0.75-second leg shifts the object 0.375 units and the ring 0.1875.
        if(down)
        {
            this.transform.localPosition -= new Vector3(0, 0.5f * Time.deltaTime, 0);
            mydonut.transform.localPosition += new Vector3(0, 0.25f * Time.deltaTime, 0);
        }
        else
        {
            this.transform.localPosition += new Vector3(0, 0.5f * Time.deltaTime, 0);
            mydonut.transform.localPosition -= new Vector3(0, 0.25f * Time.deltaTime, 0);
        }

        if(FloatTimer > 0.75f)
        {
            FloatTimer = 0;
            down = !down;
        }

        float distance = Vector3.Distance(this.transform.position, Character.SharedInstance.transform.position);
        // Beam alpha is distance over 40 clamped to 0.1 to 0.4: at 8 units it is 0.2, at 2 units
        // 0.1, at 20 or more 0.4, so the glow dims as the character nears.
        float inverse = Mathf.Min(0.4f, Mathf.Max(0.1f, distance / 40));
        // The color is read from the god-beam material and its RGB reused for the ring, so only
        // the alpha differs between them.
        Color tint = mygodglow.GetComponentInChildren<MeshRenderer >().material.GetColor("_TintColor");
        mygodglow.GetComponentInChildren<MeshRenderer >().material.SetColor("_TintColor", new Color(tint.r, tint.g, tint.b,inverse));
        mydonut.GetComponentInChildren<MeshRenderer >().material.SetColor("_TintColor", new Color(tint.r, tint.g, tint.b,inverse));



        if (Character.SharedInstance.ManaMad)
        {
            float radius = 9;
            // The threshold is 2.7777 times 9, about 25 squared units, so pickup happens within
            // about 5 units of the character's visual.
            if (Vector3.SqrMagnitude(this.transform.position - Character.SharedInstance.CharacterVisualization.transform.position) < 2.7777f * radius)
            {						
                HandleBeingPickedUp(Character.SharedInstance);
                if (SoundEffect != null)
                    AudioManager.Play(SoundEffect.name);
			
                if (ParticleEffect != null)
                {
                    GameObject particle = (GameObject)Instantiate(ParticleEffect);
                    particle.transform.position = transform.position + 0.1f * transform.up;
                    Destroy(particle, 5);
                }
                if (ParticleEffect2 != null)
                {
                    GameObject particle2 = (GameObject)Instantiate(ParticleEffect2);
                    particle2.transform.position = transform.position + 0.1f * transform.up;
                    Destroy(particle2, 5);
                }
			
                // Returns the object to the PickUps pool and reparents it under the pool's
                // transform.
                SpawnPool pool = PoolManager.Pools["PickUps"];
                pool.Despawn(this.transform);
                this.transform.parent = pool.transform;
            }
        }
    }

    public float GetCollectibleChance()
    {
        return GetChanceForType(MyType);
    }
}
