/*
 * Sets the player's power-jump flag on entering this trigger and clears it on exit. No record is
 * kept of which pipe set it, so leaving any of them clears the flag.
 */
using UnityEngine;

public class PowerJumpDector : MonoBehaviour 
{

	void OnTriggerEnter2D(Collider2D other)
    {
		if(PhysicHelper.ColliderIsTipler(other))
		{
			TiplerController.instance.InPowerJumpPipe = true;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other))
		{
			TiplerController.instance.InPowerJumpPipe = false; 
		}
	}
}
