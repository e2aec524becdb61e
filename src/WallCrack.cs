/*
 * Plays the wall death and impact sounds as soon as a crack is created, and bursts feathers when
 * the chicken suit is worn.
 */
using UnityEngine;

public class WallCrack : MonoBehaviour 
{
    public ParticleSystem Feathers;

    void Awake()
    {
        AudioManager.Play("knight_death_wall");
        Character.SharedInstance.PlayImpactDeathSound();

        if (SkinManager.SharedInstance.CurrentSkin == SkinManager.SkinTypes.ChickenSuit)
        {
            Feathers.Play();
        }
    }
}
