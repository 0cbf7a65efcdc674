/*
 * Makes the player bounce whenever the player's collider enters this trigger.
 */
using UnityEngine;

public class BouncePipeDector : MonoBehaviour
{

	void OnTriggerEnter2D(Collider2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other))
		{
			TiplerController.instance.Bounce();
		}
	}
}
