/*
 * Puts out a burning Tipler when it enters this trigger, records the CowPipeUsed stat and
 * activates m_activateObj. A Tipler that is not on fire passes through with no effect.
 */
using UnityEngine;

public class FireHydrantDetector : MonoBehaviour
{
    public GameObject m_activateObj;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (PhysicHelper.ColliderIsTipler(other))
        {
            if (TiplerController.instance.OnFire)
            {
                TiplerController.instance.SetNotOnFire(true);
                StatSystem.StatEventHappened(StatEvent.CowPipeUsed);
                m_activateObj.SetActive(true);
            }
        }
    }
}
