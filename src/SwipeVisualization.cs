/*
 * Makes a particle emitter follow the touch point across a plate, emitting only while glitter is
 * enabled and a touch is active; Start turns emission and the test texture off and caches their
 * transforms.
 */
using UnityEngine;

/// <summary>
/// Class for handling visual representation of swipe controlling.
/// </summary>
public class SwipeVisualization : MonoBehaviour
{
	public InputManager InputSystem;
	public Transform TouchPlate;
	public ParticleSystem Particles;
	private Transform ParticleTransform;
	
	public UITexture TestTexture;
	private Transform TestTextureTransform;
		
	// Use this for initialization
	void Start()
	{
		Particles.enableEmission = false;
		ParticleTransform = Particles.gameObject.transform;
		
		TestTexture.enabled = false;
		TestTextureTransform = TestTexture.gameObject.transform;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!InputSystem.GlitterEnabled)
		{
			return;
		}
		if (InputSystem.IsTouching)
		{
			Particles.enableEmission = true;
		}
		else
		{
			Particles.enableEmission = false;
			return;
		}
		
		Vector2 point = InputSystem.UpdatedTouchPoint;
		
		// Screen pixels become a 0–1 fraction scaled by the plate, so a touch at (480, 320) on a
		// 960×640 screen with plate scale (10, 6) gives (5, 3, 0).
		Vector3 newWorldPosition = 
			new Vector3(
				(point.x / Screen.width) * TouchPlate.localScale.x, 
				(point.y / Screen.height) * TouchPlate.localScale.y,
				0);
		ParticleTransform.localPosition = newWorldPosition;
	}
}
