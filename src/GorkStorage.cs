/*
 * Plain holder for the Gork fields that SaveState copies and LoadState restores; it keeps no
 * target.
 */
using UnityEngine;

public class GorkStorage
{
    public Gork.CritterState	CurrentState;
    public int		currentPatrolPoint = 0;
    public int		nextPatrolPoint = 0;
    public float	CurrentSpeed = 0.0f;
    public bool	PlayingPatrolAnimation;
    public Vector3 position;
    public Quaternion rotation;
    public bool isDead;
}
