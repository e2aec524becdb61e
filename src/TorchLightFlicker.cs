using UnityEngine;

/// <summary>
/// Intensity changes randomly every frame around BaseIntensity.
/// </summary>
[RequireComponent (typeof (Light))]
public class TorchLightFlicker : MonoBehaviour {

    private Light ModifyLight;
    public float BaseIntensity = 1f;
    public float FlickerAmount = 0.25f;

	// Use this for initialization
	void Start () {
        ModifyLight = this.GetComponent<Light>();
	
	}
	
	// Update is called once per frame
	void Update () {
 
        // Averaging two uniform draws keeps the range within plus or minus FlickerAmount but
        // favors values near the base, for example 1 ± 0.25.
        ModifyLight.intensity = BaseIntensity + (UnityEngine.Random.Range(-FlickerAmount, FlickerAmount) + UnityEngine.Random.Range(-FlickerAmount, FlickerAmount))/2.0f;

	}
}
