/*
 * A trigger that tells LevelController to kill the Tipler with m_deathType when the Tipler's
 * collider enters.
 */
using UnityEngine;

public class KillTipler : MonoBehaviour 
{
	public LevelController.DeathType m_deathType;
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (PhysicHelper.ColliderIsTipler(other))
		{
			LevelController.instance.Death(m_deathType);
		}
	}
}
