/*
 * Rampage glow: after PlayEndVisualization, Update drains the light at 16 intensity per second and
 * snaps it back to full at zero, so it pulses. For example, a starting intensity of 8 gives
 * 0.5-second pulses.
 */
using UnityEngine;

public class RampageVis : MonoBehaviour {

    public ParticleSystem EndingVisualization;
    public Light RampageGlow;

    private bool _ending;

    internal float glow;
    internal float glowmax;

    // Use this for initialization
	void Start () {
        glowmax = RampageGlow.intensity;
        glow = glowmax;
	}
	
	// Update is called once per frame
    void Update() {
        if (_ending)
        {
            RampageGlow.intensity = glow;
            glow -= 16.0f * Time.deltaTime;
            if (glow <= 0.0f) glow = glowmax;
        }
	}

    public void PlayEndVisualization()
    {
        _ending = true;
        // The end particles and pulse sound start only when the particles are not already playing.
        if (!EndingVisualization.isPlaying)
        {
            EndingVisualization.Play();
            AudioManager.Play("rampage_ending_pulse");
        }
    }
}
