/*
 * When a collider identified as the Tipler enters this trigger, plays the hit sound and reports a
 * normal death to the level controller.
 */
using UnityEngine;

public class BoulderHitTipler : MonoBehaviour 
{
    public SFXPlayer m_sfxPlayer;

    void OnTriggerEnter2D(Collider2D other)
    {
        if(PhysicHelper.ColliderIsTipler(other))
        {
            m_sfxPlayer.PlayClip();
            LevelController.instance.Death(LevelController.DeathType.Normal);
        }
    }
}
