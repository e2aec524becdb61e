/*
 * Drops the gate along its up axis at the speed StartFall gives. It stops when local y reaches 3
 * or after MoveTime seconds. OnSpawned puts it back at local height 8 and clears the timer.
 */
using UnityEngine;

public class PortcullisMove : MonoBehaviour 
{
	public float MoveTime = 3;
	
	private Vector3 localStartPosition;
	
	internal float velocity;
	internal float moveTimer = 0;
	internal bool falling;
	
	private void Awake()
	{
		// Fixed start position, not read from the placed transform.
		localStartPosition = new Vector3(0,8,0);
	}
	
	private void Update () 
	{
		if (falling)
		{
			moveTimer += Time.deltaTime;
			if (moveTimer > MoveTime)
				falling = false;
			else
			{
				if (transform.localPosition.y > 3)
				{
					// Moves in world space along up at velocity units per second. At speed 10 and
					// 60 fps that is about 0.17 per frame.
					transform.position -= velocity * Time.deltaTime * transform.up;
				}
				else
					falling = false;
			}
		}
	}
	
	public void StartFall(float v)
	{
		velocity = v;
		falling = true;
	}
	
	private void OnSpawned()
	{
		falling = false;
		transform.localPosition = localStartPosition;
		moveTimer = 0;
	}
}
