/*
 * Plays the lava death effect at this object's position and swaps the character's hit trigger
 * between its main trigger and a box trigger on this object.
 */
using UnityEngine;

public class RagdollAfterEffects : MonoBehaviour
{
    GameObject LavaDeath;
    internal BoxCollider BoxColl;

    /// <summary>
    /// Plays the sound, spawns the lava effect here for five seconds, and hides every renderer
    /// under the character.
    /// </summary>
    public void LavaExplosion()
    {
        AudioManager.Play("knight_death_lava");

        LavaDeath = (GameObject)Instantiate(Character.SharedInstance.LavaDeathEffect);
        LavaDeath.transform.position = transform.position;
        Destroy(LavaDeath, 5f);

        // hide the knight
        Renderer[] renderers = Character.SharedInstance.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
            renderer.enabled = false;
    }

    /// <summary>
    /// Reuses or adds a box collider and makes it a trigger, then turns off the character's main
    /// trigger box so only one of the two is active.
    /// </summary>
    public void EnableCollider()
    {
        BoxColl = gameObject.GetComponent<BoxCollider>();
        if (BoxColl == null)
        {
            BoxColl = gameObject.AddComponent<BoxCollider>();
        }

        BoxColl.enabled = true;
        BoxColl.isTrigger = true;
        Character.SharedInstance.MyTrigger.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Does nothing if this object has no box collider, which leaves the main trigger unchanged.
    /// </summary>
    public void DisableCollider()
    {
        BoxColl = gameObject.GetComponent<BoxCollider>();
        if (BoxColl != null)
        {
            BoxColl.enabled = false;
            Character.SharedInstance.MyTrigger.GetComponent<BoxCollider>().enabled = true;
        }
    }
}
