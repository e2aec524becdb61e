/*
 * A critter that watches the runner while in Run mode. It bites once when the runner's ground
 * position comes near a reach line from its facing, raising its box collider one unit and playing
 * its attack animation. ChompCharacter kills the runner if the runner is inside a short bite line
 * and not sliding. Destruction plays debris, returns the parent to the Loot pool and sets isDead.
 * SaveState and LoadState copy hasChomped and isDead through MimicStorage, and ApplyState restores
 * the visuals.
 */
using UnityEngine;

public class Mimic : AbstractCritter
{
	public bool hasChomped = false;
	public GameObject parentprefab;
	private BoxCollider bcollider;
	/// <summary>
	/// Reach is run speed times this. Run speed 20 gives a 10-unit line.
	/// </summary>
	private float maxDistMult = 0.5f;
	/// <summary>
	/// The runner must be within this distance of the reach line to trigger the bite.
	/// </summary>
	private float checkDistanceFromLine = 1;
	
	private void Start ()
	{
		bcollider = GetComponent<BoxCollider>();
	}
	
	private void Update ()
	{
		// After one bite the check stops until OnSpawned clears the flag.
		if (hasChomped)
		{
			return;
		}
		if (Character.SharedInstance.Mode == Character.CharacterMode.Run)
		{
			float maxDist = Character.SharedInstance.RunSpeed * maxDistMult;
			Vector2 pos = new Vector2(transform.position.x, transform.position.z);
			Vector2 charPos = new Vector2(Character.SharedInstance.CharacterVisualization.transform.position.x, Character.SharedInstance.CharacterVisualization.transform.position.z);
			// Only the x and z parts of forward are used, so tilting the mimic shortens the line.
			Vector2 direction = new Vector2(transform.forward.x, transform.forward.z);
			Vector2 hit = pos + maxDist*direction;
			
			Debug.DrawLine(transform.position, transform.position + maxDist * transform.forward, Color.blue, 20);
			
			Vector3 charsouldersViz = Character.SharedInstance.CharacterVisualization.transform.position;
			bool chompsCharacter = MathUtils.DoesPointGoNearLine(pos, hit, charPos, checkDistanceFromLine);
			
			if (chompsCharacter)
			{
				Debug.DrawLine(charsouldersViz, charsouldersViz + new Vector3(0, 1f, 0), Color.red, 20);
				hasChomped = true;
				// The collider center goes up one unit. OnSpawned moves it back down so pooled
				// reuse starts level.
				bcollider.center = new Vector3(bcollider.center.x, bcollider.center.y + 1, bcollider.center.z);
				animation.Play("Characters_attack");
				animation.PlayQueued("idle");
				
			}
			else
			{
				Debug.DrawLine(charsouldersViz, charsouldersViz + new Vector3(0, 1f, 0), Color.blue, 20);	
			}
		}
	}
	
	protected override void ProcessDestructionEffects()
	{
		if (DestructionEffect != null)
		{
			GameObject destructionEffect = Instantiate(DestructionEffect) as GameObject;
			destructionEffect.transform.position = transform.position + new Vector3(0, 1, 0);
			Rigidbody[] bChildren = destructionEffect.GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody r in bChildren)
			{
				// Debris moves with the runner, then an explosion from behind the runner of force
				// 400 to 600, radius 5, scatters it. The effect is removed after 10 seconds.
				r.velocity = Character.SharedInstance.RunSpeed* Character.SharedInstance.transform.forward;
				
				Vector3 tempExplosionCenter = Character.SharedInstance.CharacterVisualization.transform.position + Character.SharedInstance.transform.up - Character.SharedInstance.CharacterVisualization.transform.forward;
				
				r.AddExplosionForce(UnityEngine.Random.Range(400f, 600f), tempExplosionCenter, 5);
			}
			Destroy(destructionEffect, 10);
		}
	}
	
	/// <summary>
	/// With an empty NoSwordResponse, a sword-less, uncharged runner triggers no response from this
	/// hook.
	/// </summary>
	protected override bool RespondsToNoSword()
	{
		return true;
	}
	
	protected override void NoSwordResponse()
	{
	}
	
	public void ChompCharacter()
	{
		AudioManager.Play("mimic_chomp");
		float maxDist = 2f;
		Vector2 pos = new Vector2(transform.position.x, transform.position.z);
		Vector2 direction = new Vector2(transform.forward.x, transform.forward.z);
		Vector2 hit = pos + maxDist*direction;
		Vector3 charsouldersViz = Character.SharedInstance.CharacterVisualization.transform.position;
		// The runner is taken on the ground plane (x, z), as the bite line is.
		Vector2 charsouldersViz2 = new Vector2(charsouldersViz.x, charsouldersViz.z);
		// The bite line is a fixed 2 units long, with a tolerance of 0.2.
		bool chompsCharacter = MathUtils.DoesPointGoNearLine(pos, hit, charsouldersViz2, 0.2f);
		if (chompsCharacter && !Character.SharedInstance.isSliding())
		{
			Character.SharedInstance.Die(gameObject);
		}
	}
	
	/// <summary>
	/// Replaces the base version, so no MutualDestruction objects are taken along and nothing is
	/// deactivated. The parent is despawned instead.
	/// </summary>
	protected override void DestroyObjects()
	{
		AudioManager.Play("obstacle_smash");
		ProcessDestructionEffects();
		DespawnRecursively();
		isDead = true;
	}
	
	protected override void OnSpawned ()
	{
		// Undoes the one-unit collider raise before the inherited spawn handling runs.
		if (hasChomped)
		{
			bcollider.center = new Vector3(bcollider.center.x, bcollider.center.y - 1, bcollider.center.z);
			hasChomped = false;
		}
		base.OnSpawned ();
	}
	
	public MimicStorage SaveState()
	{
		MimicStorage store = new MimicStorage();
		store.hasChomped = hasChomped;
		store.isDead = isDead;
		return store;
	}
	
	public void LoadState(MimicStorage store)
	{
		hasChomped = store.hasChomped;
		isDead = store.isDead;
	}
	
	/// <summary>
	/// Reads the fields set by LoadState, not the store argument, so LoadState must be called
	/// first.
	/// </summary>
	public void ApplyState(MimicStorage store)
	{
		//go through saved info and set the state appropriately
		if (isDead)
		{
			gameObject.SetActiveRecursively(false);
			// Hides the parent prefab object as well as the mimic.
			parentprefab.gameObject.active = false;
			return;
		}
		if (hasChomped)
		{
			bcollider.center = new Vector3(bcollider.center.x, bcollider.center.y + 1, bcollider.center.z);
			animation.Play("Characters_attack");
			animation.PlayQueued("idle");
		}
	}
	
	/// <summary>
	/// The parent transform, not the mimic itself, goes back to the Loot pool and is reparented
	/// under it.
	/// </summary>
	public void DespawnRecursively()
	{
		SpawnPool pool = PoolManager.Pools["Loot"];
		Transform instance = transform.parent;
		pool.Despawn(instance);
		instance.parent = pool.transform;
	}
}

/// <summary>
/// Plain holder for the two mimic flags that SaveState and LoadState copy.
/// </summary>
public class MimicStorage
{
	public bool hasChomped;
	public bool isDead;
}
