/*
 * Tracks the charge of a lightning effect held in the character's right hand. Update adds frame
 * time to ChargeTimer. Once it passes PotionManager's recharge time, it turns on the particles,
 * the sparks and Character.LightningCharged. DeactivateLightning turns them off again and restarts
 * the timer at zero.
 */
using UnityEngine;

public class Thunderclap : MonoBehaviour
{
	public float ChargeTimer;
	public bool activated = false;
	public ThunderSparks Sparks;
	
	void Awake() {
		transform.parent = Character.SharedInstance.GetComponentInChildren<Biped>().rightHand.transform;
		transform.localPosition = Vector3.zero;
		
		DeactivateLightning();
		// This runs after DeactivateLightning zeroed the timer, so the first Update pushes it past
		// the recharge time and the effect starts out charged.
		ChargeTimer = PotionManager.SharedInstance.ThunderclapRechargeTime;
	}
	
	void Start() {
	
	}
	
	void Update() {
		ChargeTimer += Time.deltaTime;
		// The test is strictly greater: with a 10-second recharge, activation happens on the first
		// frame more than 10 seconds after the last deactivation. The activated flag stops it from
		// repeating every frame.
		if(ChargeTimer > PotionManager.SharedInstance.ThunderclapRechargeTime && ! activated) {
			ActivateLightning();
		}
	}
	
	void ActivateLightning() {
		AudioManager.Play("lightningpotcharge");
		activated = true;
		Character.SharedInstance.LightningCharged = true;
		CreateRefreshEffect();
		foreach(ParticleSystem child in GetComponentsInChildren<ParticleSystem>()) {
			child.Play();
		}
		Sparks.gameObject.SetActiveRecursively(true);
		foreach(ParticleRenderer child in GetComponentsInChildren<ParticleRenderer>()) {
			child.enabled = true;		
		}
	}
	
	void CreateRefreshEffect() {
	    GameObject go = GameObject.Instantiate(PotionManager.SharedInstance.ThunderclapRefresh) as GameObject;
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		GameObject.Destroy(go, 1.5f);
	}
	
	public void DeactivateLightning() {
		foreach(ParticleSystem child in GetComponentsInChildren<ParticleSystem>()) {
			child.Stop();
		}
		foreach(ParticleRenderer child in GetComponentsInChildren<ParticleRenderer>()) {
			child.enabled = false;		
		}
		Sparks.gameObject.SetActiveRecursively(false);
		ChargeTimer = 0;
		activated = false;
		Character.SharedInstance.LightningCharged = false;
	}
}
