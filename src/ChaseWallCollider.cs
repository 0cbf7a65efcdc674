/*
 * Kills the player with the wall death type as soon as the player's collider enters this trigger.
 */
using UnityEngine;

public class ChaseWallCollider : MonoBehaviour
{
    void OnTriggerEnter2D (Collider2D other)
    {  
        if (PhysicHelper.ColliderIsTipler (other))
        {
            LevelController.instance.Death (LevelController.DeathType.Wall );
        }
    }
}
