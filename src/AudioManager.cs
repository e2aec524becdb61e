using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays every sound of the game by name: effects as one-shots, voice lines on one voice channel
/// that StopVoice cuts, and the music on MusicAudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;

	// Clips are found by their name, so a new sound needs only to be added here.
	public List<AudioClip> SoundClips = new List<AudioClip>();
	public List<AudioClip> VoiceClips = new List<AudioClip>();

	public AudioSource MusicAudioSource;
	public AudioSource VoiceAudioSource;

	public bool MusicEnabled = true;
	public bool VoiceoversEnabled = true;

	public float MusicVolume = 0.5f;
	public float SoundVolume = 0.5f;

	// Sources for one-shots; a new one is added only when all are busy.
	private List<AudioSource> SoundSources = new List<AudioSource>();

	void Awake()
	{
		Instance = this;
		if (MusicAudioSource == null)
		{
			MusicAudioSource = gameObject.AddComponent<AudioSource>();
		}
		MusicAudioSource.loop = true;
		if (VoiceAudioSource == null)
		{
			VoiceAudioSource = gameObject.AddComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Takes the volumes saved in the profile, which ProgressManager loads in its Awake.
	/// </summary>
	void Start()
	{
		if (ProgressManager.SharedInstance != null && ProgressManager.SharedInstance.GetProgressStore() != null)
		{
			SoundVolume = ProgressManager.SharedInstance.GetSoundVolume();
			MusicVolume = ProgressManager.SharedInstance.GetMusicVolume();
		}
		UpdateSoundVolumes();
	}

	/// <summary>
	/// Plays the sound or voice line called soundName; a name that matches no clip is logged.
	/// </summary>
	public static void Play(string soundName)
	{
		if (Instance == null)
		{
			Debug.Log("AudioManager: no instance to play " + soundName);
			return;
		}
		Instance.PlayClip(soundName);
	}

	private void PlayClip(string soundName)
	{
		AudioClip clip = FindClip(VoiceClips, soundName);
		if (clip != null)
		{
			if (VoiceoversEnabled)
			{
				VoiceAudioSource.Stop();
				VoiceAudioSource.clip = clip;
				VoiceAudioSource.volume = SoundVolume;
				VoiceAudioSource.Play();
			}
			return;
		}

		clip = FindClip(SoundClips, soundName);
		if (clip == null)
		{
			Debug.Log("AudioManager: no sound named " + soundName);
			return;
		}
		AudioSource source = null;
		foreach (AudioSource s in SoundSources)
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			SoundSources.Add(source);
		}
		source.clip = clip;
		source.volume = SoundVolume;
		source.Play();
	}

	private static AudioClip FindClip(List<AudioClip> clips, string soundName)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip != null && clip.name == soundName)
			{
				return clip;
			}
		}
		return null;
	}

	public void StopVoice()
	{
		VoiceAudioSource.Stop();
	}

	/// <summary>
	/// Starts the music, or resumes it after PauseMusic; nothing when music is switched off.
	/// </summary>
	public void PlayMusic()
	{
		if (MusicEnabled && !MusicAudioSource.isPlaying)
		{
			MusicAudioSource.volume = MusicVolume;
			MusicAudioSource.Play();
		}
	}

	public void PauseMusic()
	{
		MusicAudioSource.Pause();
	}

	public void StopMusic()
	{
		MusicAudioSource.Stop();
	}

	/// <summary>
	/// Applies MusicVolume and SoundVolume to the manager's sources, after an options change.
	/// </summary>
	public void UpdateSoundVolumes()
	{
		MusicAudioSource.volume = MusicVolume;
		VoiceAudioSource.volume = SoundVolume;
		foreach (AudioSource source in SoundSources)
		{
			source.volume = SoundVolume;
		}
	}
}
