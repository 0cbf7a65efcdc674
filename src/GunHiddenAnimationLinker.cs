/*
 * Forwards a parameterless FireGun call to the linked GunPipe's FireProjectile.
 */
using UnityEngine;

public class GunHiddenAnimationLinker : MonoBehaviour
{
    public GunPipe m_gunPipe;

    public void FireGun()
    {
        m_gunPipe.FireProjectile();
    }
}
