/*
 * Times one A/B test session on an object that survives scene loads, and reports the voiceover and
 * music settings seen during it. StartTest starts the timer only when at least one test flag is
 * set. While the test is active, Update copies both audio flags from AudioManager each frame. Once
 * the configured duration has passed, StopTest marks the test complete, resets mid-run progress
 * and loads the test scene asynchronously.
 */
using UnityEngine;

public class ABTestManager : MonoBehaviour
{
	public static ABTestManager Instance = null;

	private bool VoiceoversEnabled = true;
	public bool VoiceoverTesting = false;

	public float TestDurationInSeconds;
	private float testtime = 0.0f;
	private bool testactive = false;
	private bool testcomplete = false;

	public bool MusicTesting = false;
	private bool MusicEnabled = false;

	public bool FOVTesting = false;

	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		testactive = false;
		// Each Awake overwrites Instance, so the object that awoke last is the one other code
		// reaches.
		Instance = this;
		testtime = 0.0f;
	}

	// Use this for initialization
	void Start () 
	{
		// Seeds the music flag so IsMusicEnabled reflects the audio setting before any test
		// starts; the voiceover flag keeps its default of true until Update copies it.
		MusicEnabled = AudioManager.Instance.MusicEnabled;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( testactive )
		{
			if ( AudioManager.Instance != null )
			{
				VoiceoversEnabled = AudioManager.Instance.VoiceoversEnabled;
				MusicEnabled = AudioManager.Instance.MusicEnabled;
			}

			testtime += Time.deltaTime;

			// With a TestDurationInSeconds of 0 or less, the test stops on its first active frame.
			if ( testtime >= TestDurationInSeconds )
			{
				StopTest();
			}
		}
	}

	public bool AreVoiceOversEnabled()
	{
		return VoiceoversEnabled;
	}

	public bool IsMusicEnabled()
	{
		return MusicEnabled;
	}

	public void StartTest()
	{
		if ( VoiceoverTesting || MusicTesting || FOVTesting )
		{
			// A second call while a test is running leaves the timer alone instead of restarting
			// it.
			if ( testactive == false )
			{
				testactive = true;
				testtime = 0f;
			}
		}
	}

	private void StopTest()
	{
		if ( testactive )
		{
			testcomplete = true;
			testactive = false;

			ProgressManager.SharedInstance.ABTestMidRunReset();
			Application.LoadLevelAsync( "ABTestScene" );
		}
	}

	public bool IsTestComplete()
	{
		return testcomplete;
	}
}
