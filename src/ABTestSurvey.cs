/*
 * Waits about ten seconds, opens one of five survey forms chosen from the A/B test settings, then
 * quits the application.
 */
using UnityEngine;

public class ABTestSurvey: MonoBehaviour 
{
	private float waittime = 10.0f;
	/// <summary>
	/// The timer starts just above zero because Update only advances it while it is positive;
	/// setting it to 0 after firing stops it, so the survey opens only once.
	/// </summary>
	private float timer = 0.01f;

	public ABTestSurvey()
	{
	}

	void Update()
	{
		if ( timer > 0f )
		{
			timer += Time.deltaTime;
			if ( timer > waittime )
			{
				timer = 0f;
				// FOV testing takes priority; otherwise the form is chosen from the four
				// combinations of the music and voiceover flags.
				if ( ABTestManager.Instance.FOVTesting )
				{
					Application.OpenURL( "https://survey.example/viewform?formkey=FORM_KEY_FOV#gid=0" );
				}
				else if ( ABTestManager.Instance.IsMusicEnabled() == false )
				{
					if ( ABTestManager.Instance.AreVoiceOversEnabled() )
					{
						Application.OpenURL( "https://survey.example/viewform?formkey=FORM_KEY_NOMUSIC_VOICE#gid=0" );
					}
					else
					{
						Application.OpenURL( "https://survey.example/viewform?formkey=FORM_KEY_NOMUSIC_NOVOICE#gid=0" );
					}
				}
				else
				{
					if ( ABTestManager.Instance.AreVoiceOversEnabled() )
					{
						Application.OpenURL( "https://survey.example/viewform?formkey=FORM_KEY_MUSIC_VOICE#gid=0" );
					}
					else
					{
						Application.OpenURL( "https://survey.example/viewform?formkey=FORM_KEY_MUSIC_NOVOICE#gid=0" );
					}
				}

				Application.Quit();
			}
		}
	}
}
