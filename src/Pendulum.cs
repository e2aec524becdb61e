/*
 * Swings the pendulum about its local z axis as maxAngle times the cosine of AngularVelocity times
 * elapsed time plus a phase. The phase is random unless a loaded state set it. The first time the
 * swing passes near vertical, it starts the looping trigger sound.
 */
using UnityEngine;

public class Pendulum : AbstractTrap
{
	public float AngularVelocity = 1;
	public float maxAngle = 60;
	
	internal float initialAngle;
	internal bool SoundIsPlaying;
	internal PlayTriggerSound PlaySoundScript;
	internal float elapsedTime = 0f;
	internal bool StateLoaded = false;
	
	private void Start()
	{
		// A loaded phase is kept for one Start call only. The flag is then cleared so later
		// restarts pick a random phase.
		if (!StateLoaded)
			initialAngle = UnityEngine.Random.Range(0f, Mathf.PI);
		else
			StateLoaded = false;
		
		PlaySoundScript = gameObject.GetComponent<PlayTriggerSound>();
		PlaySoundScript.Loop = true;
		PlaySoundScript.Delay = 0f;
		PlaySoundScript.LoopInterval = 1f;
	}
	
	private void OnEnable()
	{
		// Unity calls OnEnable before Start, so on first activation this setup runs twice. Every
		// later re-enable draws a new phase.
		Start();
	}
	
	private void Update()
	{
		elapsedTime += Time.deltaTime;
		
		transform.localEulerAngles = Vector3.forward * maxAngle * Mathf.Cos(AngularVelocity * elapsedTime + initialAngle);
		// localEulerAngles reports 0 to 360, so a swing of -5 degrees reads 355. The test
		// therefore covers 10 degrees either side of vertical.
		if (transform.localEulerAngles.z < 10 || transform.localEulerAngles.z > 350)
		{
			// Nothing resets this flag, so the sound starts only once.
			if (!SoundIsPlaying)
			{
				SoundIsPlaying = true;
				PlaySoundScript.Play();
			}
		}
	}
}
