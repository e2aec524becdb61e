/*
 * Plays a timed title intro: each frame, curves sampled at the seconds elapsed set the child
 * sprite's alpha and the object's uniform scale, and once TotalTime passes the object and its
 * children are deactivated.
 */
using UnityEngine;

public class TitleFade : MonoBehaviour
{
	public float TotalTime;
	
	public AnimationCurve FadeAmount;
	public AnimationCurve SpringCurve;
	
	private float currentTime = 0.0f;
		
	// Use this for initialization
	void Start ()
	{
		currentTime = 0.0f;
	}
	
	void Update()
	{
		if (gameObject.active == false) return;
		
		currentTime += Time.deltaTime;
		
		if (currentTime < TotalTime)
		{
			var sprite = gameObject.GetComponentInChildren<UISprite>();
			float alpha = FadeAmount.Evaluate(currentTime);
			// Alpha goes into all four channels, so the sprite darkens as it fades.
			sprite.color = new Color(alpha, alpha, alpha, alpha);
			
			float scale = SpringCurve.Evaluate(currentTime);
			transform.localScale = new Vector3(scale, scale, scale);
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}

}
