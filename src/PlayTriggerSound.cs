using UnityEngine;

public class PlayTriggerSound : MonoBehaviour
{
	public float Delay = 0f;
	public bool Loop = false;
	public float LoopInterval = 1f;

	private bool Pending = false;
	private float TimeLeft = 0f;

	/// <summary>
	/// Plays the object's AudioSource after Delay seconds and, while Loop is set, again every
	/// LoopInterval seconds. The countdown runs in Update, so it pauses while the object is
	/// inactive and carries on when it is enabled again.
	/// </summary>
	public void Play()
	{
		Pending = true;
		TimeLeft = Delay;
		if (TimeLeft <= 0f)
		{
			Fire();
		}
	}

	private void Update()
	{
		if (!Pending)
		{
			return;
		}
		TimeLeft -= Time.deltaTime;
		if (TimeLeft <= 0f)
		{
			Fire();
		}
	}

	private void Fire()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
		{
			source.Play();
		}
		// A loop with no interval would play every frame, so it stops instead.
		Pending = Loop && LoopInterval > 0f;
		TimeLeft += LoopInterval;
	}
}
