/*
 * A one-second treasure burst that faces the character's way, tilted 15 degrees about its own x
 * axis. It plays coins with the treasure-chest sound, and both gem systems as well when the
 * Extortion potion is equipped.
 */
using UnityEngine;

public class SwordCoinBurst : MonoBehaviour
{
    public ParticleSystem Coins;
    public ParticleSystem Gems;
    public ParticleSystem Gems2;

    // Use this for initialization
    void Start()
    {
        this.transform.rotation = Character.SharedInstance.CharacterVisualization.transform.rotation;
        this.transform.localEulerAngles += new Vector3(-15f, 0f, 0f);
        Destroy(this.gameObject, 1f);
        if (PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Extortion))
        {
            Gems.Play();
            Gems2.Play();
        }
        Coins.Play();
        AudioManager.Play("treasure_chest");
    }
}
