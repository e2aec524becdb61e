/*
 * Moves and turns the camera on each physics step so that it trails ObjectToFollow while looking
 * at a smoothed copy of PointToFocus's position. Start calls Reset, which places the camera at
 * CameraStartTransform, clears the smoothing state and arms the StartRunDelay countdown. Once the
 * countdown ends, the rotation eases toward the focus point, and the position follows the target
 * using one of four strategies picked by Mode. ResetForSaveGame skips the countdown and re-snaps
 * the focus point without moving the camera.
 */
using UnityEngine;
using System;

/// <summary>
/// Smoothed follow camera. Does nothing while Char.Mode is Hold; Reset must run before the first
/// FixedUpdate.
/// </summary>
public class GameCamera : MonoBehaviour {

	public GameObject ObjectToFollow;
	public GameObject PointToFocus;

	public bool SeekFollowObject = true;
	public float FollowSpeed = 20;

	public Transform CameraStartTransform;

	public float StartRunDelay = 2f;

	public Character Char;

	Vector3 InterpolatedFocusPoint;

	public float LerpFactor = 0.075f;
	public float LerpAccel = 0.01f;
	/// <summary>
	/// Ramps up from 0 and is capped near LerpFactor. It is the fraction used in Mode 0 and also
	/// decides which rotation smoothing applies.
	/// </summary>
	float CurrentLerpFactor;

	public float SlerpFactor = .1f;

	public int Mode;

	public float SmoothTimeY = 0.5f;
	public float SmoothTimeP = 0.1f;

	float yvel;

	void Start () 
	{
		Reset ();
	}

	Vector3 vel = Vector3.zero;

	float StartIn;

	void FixedUpdate () 
	{
		if (Char.Mode == Character.CharacterMode.Hold)
			return;

		// Closes 20% of the remaining gap each step and keeps running during the start countdown.
		InterpolatedFocusPoint = Vector3.Lerp (InterpolatedFocusPoint, PointToFocus.transform.position, 0.2f);

		StartIn -= Time.deltaTime;
		if (StartIn > 0) return;

		// During the ramp the camera turns only SlerpFactor of the way toward the focus each step;
		// afterwards it turns 90%, almost snapping.
		if (CurrentLerpFactor < LerpFactor)
		{
			var r = this.transform.rotation;

			transform.LookAt(InterpolatedFocusPoint);
			this.transform.rotation = Quaternion.Slerp( r, transform.rotation, SlerpFactor);
		}
		else
		{
			var r = this.transform.rotation;

			transform.LookAt(InterpolatedFocusPoint);
			this.transform.rotation = Quaternion.Slerp( r, transform.rotation, 0.9f );

			Debug.DrawLine (transform.position, InterpolatedFocusPoint, Color.red);
		}

		if (!SeekFollowObject) return;


		// With LerpAccel 0.01, reaching 0.075 takes about 7.5 seconds; the last step may overshoot
		// slightly.
		if (CurrentLerpFactor < LerpFactor)
			CurrentLerpFactor += Time.deltaTime * LerpAccel;


		switch (Mode)
		{
		case 0:
			transform.position = Vector3.Lerp(transform.position, ObjectToFollow.transform.position, CurrentLerpFactor);
			break;

		case 1:
			var dir = ObjectToFollow.transform.position - transform.position;
			var d = dir.magnitude;
			dir = dir.normalized;

			var step = FollowSpeed * Time.deltaTime;

			// Keeps the move from passing the target.
			if (step > d) step = d;
			
			var prevY = transform.position.y;
			var pos = transform.position + dir * step;
			// Height follows separately, with its own smoothing time.
			pos.y =  Mathf.SmoothDamp ( prevY, ObjectToFollow.transform.position.y, ref yvel, SmoothTimeY);
			
			transform.position = pos;
	
			
			break;

		case 2:
			transform.position = Vector3.SmoothDamp(transform.position, ObjectToFollow.transform.position, ref vel, SmoothTimeP, FollowSpeed);
			break;

		case 3:

			float v = FollowSpeed;

			// Removes the speed cap entirely.
			if (Char.ManaMad) v = Mathf.Infinity;

			var pre = transform.position.y;
			var pos2 = Vector3.SmoothDamp(transform.position, ObjectToFollow.transform.position, ref vel, SmoothTimeP, v, Time.deltaTime);
			pos2.y = Mathf.SmoothDamp (pre, ObjectToFollow.transform.position.y, ref yvel, SmoothTimeY, Mathf.Infinity, Time.deltaTime);
			
			transform.position = pos2;

			break;
		}
	}

	public void Reset()
	{
		transform.position = CameraStartTransform.position;
		transform.rotation = CameraStartTransform.rotation;
		
		SeekFollowObject = true;
		
		InterpolatedFocusPoint = PointToFocus.transform.position;

		StartIn = StartRunDelay;

		CurrentLerpFactor = 0;
		yvel = 0;
		vel = Vector3.zero;
	}

	public void ResetForSaveGame()
	{
		SeekFollowObject = true;
		// Zero lets movement resume on the next step.
		StartIn = 0;

		InterpolatedFocusPoint = PointToFocus.transform.position;
	}


}
