/*
 * Stores three direction vectors; left, down and back read as the negation of right, up and
 * forward, and assigning one stores its negated value instead.
 */
using UnityEngine;

public struct AxisTripod
{
    public Vector3 right;
    public Vector3 up;
    public Vector3 forward;

    public Vector3 left
    {
        get { return -right; }
        set { right = -value; }
    }
    public Vector3 down
    {
        get { return -up; }
        set { up = -value; }
    }
    public Vector3 back
    {
        get { return -forward; }
        set { forward = -value; }
    }
}
