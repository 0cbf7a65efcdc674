/*
 * When the Tipler enters the trigger, it plays the activate sound and animation, records the
 * HulkPipeActivated stat, speeds the Tipler up and shakes the camera. No flag stops this from
 * repeating on a later entry.
 */
using UnityEngine;

public class HulkDetector : MonoBehaviour
{
    public Animator m_activateAnimator;
    public SFXPlayer m_activateSFX;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (PhysicHelper.ColliderIsTipler(other))
        {
            m_activateSFX.PlayClip();

            StatSystem.StatEventHappened(StatEvent.HulkPipeActivated, null);

            TiplerController.instance.SpeedUp();

            //Start Camera Shake...
            CameraShake.Instance.DoCameraShake(50.5f, 15.5f, TiplerController.instance.m_speedUpLength / 2.0f, false);

            m_activateAnimator.Play("HulkPipeActivatedAnim");
        }
    }
}
