/*
 * An NGUI tweener that blends an AudioSource's volume from "from" to "to"; Begin starts the tween
 * at the current volume.
 */
using UnityEngine;

/// <summary>
/// Audio source volume tween.
/// </summary>

[AddComponentMenu("NGUI/Tween/Volume")]
public class TweenVolume : UITweener
{
    public float from;
	public float to = 1f;
	AudioSource mSource;

	public AudioSource audioSource
	{
		get
		{
			// The source is looked up once and cached: first the object's own audio, then its
			// children. If none is found, the tween disables itself.
			if (mSource == null)
			{
				mSource = audio;

				if (mSource == null)
				{
					mSource = GetComponentInChildren<AudioSource>();

					if (mSource == null)
					{
						Debug.LogError("TweenVolume needs an AudioSource to work with", this);
						enabled = false;
					}
				}
			}
			return mSource;
		}
	}

	public float volume
	{
		get { return audioSource.volume; }
		set { audioSource.volume = value; }
	}

	protected override void OnUpdate (float factor)
	{
        volume = from * (1f - factor) + to * factor;
		// Reads mSource directly, relying on the volume setter to have filled it; the source is
		// switched off below a volume of 0.01.
		mSource.enabled = (mSource.volume > 0.01f);
	}

    static public TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
        TweenVolume comp = UITweener.Begin<TweenVolume>(go, duration);
        comp.from = comp.volume;
        comp.to = targetVolume;
        return comp;
	}
}
