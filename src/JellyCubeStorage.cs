/*
 * Plain holder for the JellyCube lane, timer and position fields that SaveState and LoadState
 * copy.
 */
using UnityEngine;

public class JellyCubeStorage
{
    public Vector3 position;
    public bool isDead;
    public float elapsedTime;
    public Character.Lane CurrentLane;
    public Character.Lane NewLane;
    public float LaneChangeTimer;
    public bool isChangingLanes;
    public Vector3 targetPos;
}
