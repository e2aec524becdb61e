/*
 * Handles a collectible loot item that lives in the "Loot" spawn pool. Each spawn gets a yaw from
 * a shared rotation table. Picking it up plays a normal or mana-mode effect, credits lootValue to
 * the character, returns the item to the pool and may play sounds.
 */
using UnityEngine;

public class Loot : MonoBehaviour 
{
	public GameObject ParticleEffect;
	public GameObject ManaPickupEffect;
	public AudioClip SoundEffect;
	public int lootValue = 1;
	public bool PlayKnightLootCheer;

	internal int  DistMult;	
	private static Quaternion[] randomRotations;
	private static int currentRotIndex;
	
	/// <summary>
	/// Every Loot instance shares one static table of 20 random yaw rotations, built on the first
	/// spawn. Spawns then take entries in turn, so the 21st spawn reuses entry 0.
	/// </summary>
	void OnSpawned()
	{
		if(randomRotations==null)
		{
			currentRotIndex=0;
			randomRotations=new Quaternion[20];
			for(int i=0;i<randomRotations.Length;++i)
				randomRotations[i]=Quaternion.Euler(Vector3.up * Random.Range(0f, 360f));			
		}
		transform.rotation = randomRotations[currentRotIndex];
		// Wraps the index with modulo: index 19 goes to 20 % 20 = 0.
		currentRotIndex = (currentRotIndex+1)%randomRotations.Length;
	}
	
	public void PickUpLoot()
	{
		// ManaMad picks which effect spawns, so at most one of the two effects appears. Each is
		// raised 0.1 units along the item's up axis.
		if(!Character.SharedInstance.ManaMad && ParticleEffect != null )
		{
			GameObject gold = Instantiate(ParticleEffect) as GameObject;
			gold.transform.position = transform.position + 0.1f*transform.up;
		}

		if(Character.SharedInstance.ManaMad && ManaPickupEffect != null)
		{
			GameObject manaGold = Instantiate(ManaPickupEffect) as GameObject;
			manaGold.transform.position = transform.position + 0.1f*transform.up;
		}
		
		Character.SharedInstance.AddLoot(lootValue);
		
		DespawnRecursively();
		if(SoundEffect!=null)
		{
			AudioManager.Play(SoundEffect.name);
		}
		
		// Roughly a one in five chance. The integer Random.Range excludes its upper bound, so the
		// clip suffix is 1 to 5.
		if(PlayKnightLootCheer && Random.Range(0f, 1f) <= 0.2)
		{
			AudioManager.Play("Chest_Pickup" + Random.Range(1,6).ToString());
		}
	}
	
	public void DespawnRecursively()
	{
		SpawnPool pool = PoolManager.Pools["Loot"];
		pool.Despawn(transform);
		transform.parent = pool.transform;
	}
}
