/*
 * Tracks whether a Tipler collider is inside this trigger: set on enter, cleared on exit. The
 * public setter lets checkpoint code such as GunPipe overwrite the flag directly.
 */
using UnityEngine;

public class TiplerDetector : MonoBehaviour
{
    protected bool m_tiplerInside;

    public bool TiplerInside
    {
        get { return m_tiplerInside; }
        set { m_tiplerInside = value; }
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (PhysicHelper.ColliderIsTipler(other))
        {
            m_tiplerInside = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (PhysicHelper.ColliderIsTipler(other))
        {
            m_tiplerInside = false;
        }
    }

}
