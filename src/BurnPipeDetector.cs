/*
 * Sets the Tipler on fire each time one of its colliders enters this trigger.
 */
using UnityEngine;

public class BurnPipeDetector : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (PhysicHelper.ColliderIsTipler(other))
        {
            TiplerController.instance.SetOnFire();
        }
    }
}
