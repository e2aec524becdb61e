/*
 * Loops a swipe hint on a UI sprite. The sprite shrinks while fading in at its start point, slides
 * along the chosen direction while it grows, fades out and speeds up, then pauses before Reset
 * starts the cycle again. State 1 lasts one frame and passes to 2 (shrink); 3 is the slide and 4
 * the pause.
 */
using UnityEngine;

public class SwipeSprite : MonoBehaviour 
{
	public enum SwipeDirection
	{
		Left = 0,
		Right,
		Up,
		Down
	}
	
	private int State = 1;
	private float stateTime = 0.5f;
	private float currentStateTime = 0.0f;
	
	public SwipeDirection Direction;
	private Vector3 MoveVector;
	private Vector3 StartPos;
	private float StaticDistanceToMove = 400.0f;
	private float DistanceToMove;
	private float speed = 0.0f;
	private float startSpeed = 1.0f;
	
	
	private Vector3 targetScale = new Vector3( 0.75f, 0.75f, 0.75f );
	private Vector3 normalScale = new Vector3( 0.85f, 0.85f, 0.85f );
	private Vector3 scaleAmount;
	
	void Start()
	{
		// scaleAmount is 0.1 on each axis: the amount the sprite shrinks in state 2 and grows back
		// in state 3.
		scaleAmount = normalScale - targetScale;
		
		Reset();
	}
	
	public void Reset()
	{
		DistanceToMove = StaticDistanceToMove;
		
		// The start point sits half the distance behind the origin so the motion is centered.
		// Right runs from -200 to +200; Up and Down use 75% of the distance, 300 units, from -150
		// to +150 or the reverse.
		float halfDistance = DistanceToMove / 2.0f;

		switch( Direction )
		{
		case SwipeDirection.Right:
			
			StartPos = new Vector3( -halfDistance, 0.0f, 0.0f );
			MoveVector = new Vector3( DistanceToMove, 0.0f , 0.0f );
			break;
			
		case SwipeDirection.Left:
			
			StartPos = new Vector3( halfDistance, 0.0f, 0.0f );
			MoveVector = new Vector3( -DistanceToMove, 0.0f , 0.0f );
			break;
			
		case SwipeDirection.Up:
			DistanceToMove = StaticDistanceToMove * 0.75f;
			halfDistance = DistanceToMove / 2.0f;
			StartPos = new Vector3( 0.0f, -halfDistance, 0.0f );
			MoveVector = new Vector3( 0.0f, DistanceToMove , 0.0f );
			break;
			
		case SwipeDirection.Down:
			DistanceToMove = StaticDistanceToMove * 0.75f;
			halfDistance = DistanceToMove / 2.0f;
			StartPos = new Vector3( 0.0f, halfDistance, 0.0f );
			MoveVector = new Vector3( 0.0f, -DistanceToMove , 0.0f );
			break;
		}
		
		speed = startSpeed;

		currentStateTime = stateTime;
		
		State = 1;
		
		transform.localPosition = StartPos;
		transform.localScale = normalScale;
		SetAlpha( 0.0f );
	}

	void Update() 
	{
		float delta = speed * Time.deltaTime;
		
		float currentScale = 0.0f;
		
		if ( State == 1 )
		{
			State = 2;
		}

		if ( State == 2 )
		{
			// Scale drops by scaleAmount*4*delta each frame, which is 0.4 per second at speed 1,
			// so losing the full 0.1 takes about 0.25 seconds. Alpha rises from 0 toward 1 as
			// currentScale falls.
			transform.localScale = transform.localScale - ( scaleAmount * ( delta * 4 ) );
			currentScale = ( transform.localScale.x - targetScale.x ) / scaleAmount.x;
			SetAlpha( 1 - currentScale );

			if ( transform.localScale.x < targetScale.x )
			{
				transform.localScale = targetScale;
				State = 3;
			}
		}
		else if ( State == 3 )
		{
			transform.localPosition = transform.localPosition + ( MoveVector * delta );

			// Speed grows by 0.2 per frame rather than per second, so the slide accelerates with
			// the frame count.
			speed += 0.2f;

			currentScale = Vector3.Distance( StartPos, transform.localPosition ) / DistanceToMove;

			// distanceMod lowers alpha by up to 0.1. Alpha is 0.9 at the start, 0.45 at the
			// halfway point (1 - 0.55) and 0 at the end.
			float distanceMod = ( 1.0f - currentScale ) / 10.0f;
			SetAlpha( 1 - ( currentScale + distanceMod ) );

			transform.localScale = targetScale + ( scaleAmount * currentScale );

			// Once the sprite has gone past the full distance, it is hidden and a 0.65-second
			// pause begins; Reset later replaces this speed with startSpeed.
			if ( Vector3.Distance( transform.localPosition, StartPos ) > DistanceToMove )
			{
				State = 4;
				speed = 1.5f;
				SetAlpha( 0.0f );
				currentStateTime = 0.65f;
			}
		}

		if ( State == 4 )
		{
			currentStateTime -= Time.deltaTime;
			if ( currentStateTime < 0.0f )
			{
				Reset();
			}
		}
	}
	
	private void SetAlpha( float alpha )
	{
		// The UISprite is looked up in the children on every call, and all four color channels are
		// set to alpha.
		UISprite sprite = gameObject.GetComponentInChildren< UISprite >();

		sprite.color = new Color( alpha, alpha, alpha, alpha );
	}
}
