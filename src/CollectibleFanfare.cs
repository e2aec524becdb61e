/*
 * Shows a spinning collectible fanfare. SpawnCollectible clears any earlier show, spawns the
 * collectible, spotlight and glow under CollectibleOffset, moves them to layer 21, schedules a
 * voice phrase and plays the offset's tween. Update spins the item until Duration and then swaps
 * it for a short destroy effect. About one second later Update restores the offset and deactivates
 * the whole object. Awake stores the offset's start position, sets SharedInstance and hides the
 * object until the first spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectibleFanfare : MonoBehaviour
{
	public static CollectibleFanfare SharedInstance;

	public GameObject CollectibleOffset;
	Vector3 CollectibleOffsetStart;

	public List<GameObject> CollectiblePrefabs;
	private GameObject mycollectible;

	public GameObject DestroyEffect;
	private GameObject mydestroyeffect;

	public GameObject SpotLight;
	private GameObject myspotlight;

	private GameObject myglow;
	public GameObject UIGlow;

	/// <summary>
	/// timer drives the spin and the teardown at Duration. hideTimer hides the object one second
	/// later. Zero means idle, so starting sets 0.01.
	/// </summary>
	private float timer;
	private float hideTimer;
	public float Duration;

	public string Phrase;

	// Use this for initialization
	void Awake ()
	{	
		timer = 0.0f;
		hideTimer = 0.0f;
		SharedInstance = this;
		CollectibleOffsetStart = CollectibleOffset.transform.localPosition;
		gameObject.SetActiveRecursively(false);
	}

	public IEnumerator PlayPhrase(string phrase)
	{
		yield return new WaitForSeconds(1.3f);

		AudioManager.Instance.StopVoice();
		AudioManager.Play(phrase);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (hideTimer > 0.0f)
		{
			hideTimer += Time.deltaTime;

			// Both timers start at 0.01 and advance together, so teardown comes at about Duration
			// and hiding about one second later. The spin adds 1.2 degrees of y each frame, so its
			// speed follows the frame rate.
			if (timer > 0.0f && mycollectible != null)
			{

				timer += Time.deltaTime;

				mycollectible.transform.localEulerAngles = 
					new Vector3(mycollectible.transform.localEulerAngles.x, 
					            mycollectible.transform.localEulerAngles.y + 1.2f,
					            mycollectible.transform.localEulerAngles.z);
				
				
				if (timer > Duration)
				{
					// Zeroing timer stops the spin branch, while hideTimer runs on to its own
					// cutoff.
					timer = 0.0f;
					
					mydestroyeffect = (GameObject)Instantiate(DestroyEffect);
					mydestroyeffect.transform.parent = CollectibleOffset.transform;
					mydestroyeffect.transform.localPosition = Vector3.zero;
					// The effect is destroyed on its own after 2 seconds.
					Destroy(mydestroyeffect, 2.0f);
					
					Destroy(mycollectible);
					
				    Destroy(myspotlight);
					
					Destroy(myglow);
				}
			}
			if (hideTimer > Duration + 1.0f)
			{
				hideTimer = 0.0f;
				CollectibleOffset.transform.localPosition = CollectibleOffsetStart;
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void SpawnCollectible(Collectible.CollectibleType type)
	{
		
		// Calling this mid-show removes the earlier objects first and then restarts both timers.
		if (mycollectible != null)
		{
			Destroy(mycollectible);
		}
		
		if (myglow != null)
		{
			Destroy(myglow);
		}
		
		if (myspotlight != null)
		{
			Destroy(myspotlight);
		}

		StartCoroutine(PlayPhrase(Phrase));
		
		CollectibleOffset.transform.localPosition = CollectibleOffsetStart;
		
		// Update treats non-zero values as running.
		hideTimer = 0.01f;
		timer = 0.01f;
		mycollectible = (GameObject)Instantiate(CollectiblePrefabs[(int)type]);
		mycollectible.transform.parent = CollectibleOffset.transform;
		mycollectible.transform.localEulerAngles = new Vector3(15.0f, Random.Range(0.0f, 360.0f), 0.0f);
		// The item sits 0.5 below the offset with a 15 degree tilt and a random starting spin, and
		// the light is placed 4 above and aimed at it.
		mycollectible.transform.localPosition = Vector3.zero - 0.5f * Vector3.up;
		mycollectible.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		
		myspotlight = (GameObject)Instantiate(SpotLight);
		myspotlight.transform.parent = CollectibleOffset.transform;
		myspotlight.transform.localPosition = Vector3.zero + 4.0f * Vector3.up;
		myspotlight.transform.LookAt(mycollectible.transform);
		
		myglow = (GameObject)Instantiate(UIGlow);
		myglow.transform.parent = CollectibleOffset.transform;
		myglow.transform.localEulerAngles = Vector3.zero;
		myglow.transform.localPosition = new Vector3(-0.1f, 0.0f, 0.5f);
		
		foreach (Transform transform in CollectibleOffset.GetComponentsInChildren <Transform>())
		{
			transform.gameObject.layer = 21;
		}
		
		CollectibleOffset.GetComponent<iTweenEvent>().Play();
	}
}
