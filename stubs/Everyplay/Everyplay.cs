// Stand-in for the Everyplay SDK (1.x, SharedInstance API): gameplay video recording. It keeps the recording state and
// raises the recording events; there is no video, so Show and PlayLastRecording log.
using UnityEngine;

public class Everyplay : MonoBehaviour {
	public delegate void RecordingStartedDelegate();
	public delegate void RecordingStoppedDelegate();

	public event RecordingStartedDelegate RecordingStarted;
	public event RecordingStoppedDelegate RecordingStopped;

	static Everyplay sharedInstance;
	bool recording, paused, hasRecording;

	public static Everyplay SharedInstance {
		get {
			if (sharedInstance == null) {
				sharedInstance = (Everyplay)FindObjectOfType(typeof(Everyplay));
				if (sharedInstance == null) {
					GameObject go = new GameObject("Everyplay");
					DontDestroyOnLoad(go);
					sharedInstance = go.AddComponent<Everyplay>();
				}
			}
			return sharedInstance;
		}
	}

	public bool IsSupported() {
		return true;
	}

	// A paused recording is still a recording.
	public bool IsRecording() {
		return recording;
	}

	public bool IsPaused() {
		return paused;
	}

	public void StartRecording() {
		if (recording)
			return;
		recording = true;
		paused = false;
		if (RecordingStarted != null)
			RecordingStarted();
	}

	public void StopRecording() {
		if (!recording)
			return;
		recording = paused = false;
		hasRecording = true;
		if (RecordingStopped != null)
			RecordingStopped();
	}

	public void PauseRecording() {
		if (recording)
			paused = true;
	}

	public void ResumeRecording() {
		paused = false;
	}

	public void Show() {
		Debug.Log("Everyplay stand-in: show the Everyplay service");
	}

	public void PlayLastRecording() {
		Debug.Log(hasRecording ? "Everyplay stand-in: play the last recording" : "Everyplay stand-in: no recording to play");
	}
}
