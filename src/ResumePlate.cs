/*
 * Counts down on the pause plate before play resumes. Resume starts the countdown from
 * ResumeTimerStart. Update recomputes the remaining time from real time, pulses and updates the
 * number, and plays a tick when it changes. EndPause restores the plate, unpauses GameMaster and
 * sets timeScale back to 1.
 */
using UnityEngine;

public class ResumePlate : MonoBehaviour {
	
	public UnityEngine.GameObject GameGUI;
	public GameMaster gamemaster;
	
	public UISprite PauseSprite;
	public UILabel PauseLabel;
	
	public float ResumeTimerStart = 2.99f;
	internal float ResumeTimer = 0.0f;
	internal bool Resuming = false;
	
	public UILabel CountLabel;
	internal Vector3 BaseScale;
	
	public GameObject PausePlate;
	
	internal float ResumeTimerStartTime = 0.0f;
	internal float TimeSinceTimerStart = 0.0f;
	internal int secondscheck = 0;
	
	void Start () {
		BaseScale = CountLabel.transform.localScale;
		Reset();
	}
	
	public void Reset() {
		Debug.Log("Reset Count Plate");
		// Reset shows the pause sprite and label again, hides the count and refills the timer, so
		// a later Resume starts a fresh countdown.
		ResumeTimerStartTime = Time.realtimeSinceStartup;
		CountLabel.transform.localScale = BaseScale;
		CountLabel.text = string.Empty;
		CountLabel.enabled = false;
		PauseSprite.enabled = true;
		PauseLabel.enabled = true;
		ResumeTimer = ResumeTimerStart;
		Resuming = false;
	}
	
	void Update () {
		if(Resuming) {
			// Real time is used, so the countdown runs whatever Time.timeScale is. For example,
			// with a start of 2.99 and 0.5 s gone, the timer is 2.49, the label reads "3" and the
			// scale is 1 + 0.49/3 ≈ 1.16.
			ResumeTimer = ResumeTimerStart - (Time.realtimeSinceStartup - ResumeTimerStartTime);
			CountLabel.transform.localScale = BaseScale * (1.0f + (ResumeTimer-Mathf.Floor(ResumeTimer))/3.0f);
			CountLabel.text = Mathf.Ceil(ResumeTimer).ToString();
			// The tick plays when the displayed whole second changes, for example from 3 to 2.
			// secondscheck starts at the first value shown, so Resume's own tick is not repeated.
			if(Mathf.Ceil(ResumeTimer) != secondscheck) {
				AudioManager.Play("pause");
				secondscheck = (int)Mathf.Ceil(ResumeTimer);
			}
		}
		
		// At or below 0.03 the pause ends, about when the label would read 0.
		if(ResumeTimer <= 0.03) {
			EndPause();
		}
		
		
	}
	
	public void Resume() {
		// While a countdown is running, further Resume calls are ignored, so the timer cannot
		// restart part-way.
		if(!Resuming) {
			ResumeTimerStartTime = Time.realtimeSinceStartup;
			ResumeTimer = ResumeTimerStart;
			AudioManager.Play("pause");
			Resuming = true;
			secondscheck = (int)Mathf.Ceil(ResumeTimerStart);
			
			CountLabel.enabled = true;
			PauseSprite.enabled = false;
			PauseLabel.enabled = false;
		}
	}
	
	public void EndPause () {
		CountLabel.enabled = false;
		PauseSprite.enabled = true;
		PauseLabel.enabled = true;
		Resuming = false;

		gamemaster.Paused = false;
		PausePlate.gameObject.SetActiveRecursively(true);
		
		// timeScale is set to 1 before OnUnpause runs, so OnUnpause sees normal time.
		Time.timeScale = 1;
		
		gamemaster.OnUnpause();
	}
}
