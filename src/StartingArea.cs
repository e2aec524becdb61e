/*
 * Swings the starting area's two doors open. StartOpeningDoors sets a flag and plays the sound,
 * and Update then rotates the doors in opposite directions until the right door passes 90 degrees.
 * Reset closes them again.
 */
using UnityEngine;

public class StartingArea : MonoBehaviour
{
    public GameObject LeftDoor;
    public GameObject RightDoor;

    internal bool ShouldOpenDoors;

    public float OpenSpeed = 1f;

    public AudioSource DoorSound;

    public MeshRenderer MainMesh;
    public MeshRenderer CroppedMesh;

    /// <summary>
    /// Set in Start, so it is null until this object has started, and the last instance to start
    /// wins.
    /// </summary>
    public static StartingArea SharedInstance;

    void Start()
    {
        SharedInstance = this;
    }

    void Update()
    {
        if (ShouldOpenDoors)
        {
            LeftDoor.transform.RotateAround(Vector3.up, -1f * OpenSpeed * Time.deltaTime);
            RightDoor.transform.RotateAround(Vector3.up, OpenSpeed * Time.deltaTime);
            if (RightDoor.transform.eulerAngles.y > 90f)
            {
                ShouldOpenDoors = false;
            }
        }
    }

    public void Reset()
    {
        LeftDoor.transform.eulerAngles = Vector3.zero;
        RightDoor.transform.eulerAngles = Vector3.zero;
        ShouldOpenDoors = false;
        MainMesh.enabled = true;
        CroppedMesh.enabled = false;
    }

    public void StartOpeningDoors()
    {
        ShouldOpenDoors = true;
        DoorSound.Play();
    }
}
