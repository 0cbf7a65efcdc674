/*
 * Counts near misses: when a living Tipler leaves this trigger, it raises the multiplier on a
 * BonusGameWinCollider. That collider is held statically and looked up once, by the first detector
 * to start.
 */
using UnityEngine;

public class BoulderNearMissDetector : MonoBehaviour 
{
	public static BonusGameWinCollider m_winCollider;

	void Start () 
	{
		if (m_winCollider == null)
		{
			m_winCollider = MonoBehaviour.FindObjectOfType<BonusGameWinCollider>();
		}
	}
	
	private void OnTriggerExit2D(Collider2D other)
	{
		if (PhysicHelper.ColliderIsTipler(other) && !TiplerController.instance.TiplerDead())
		{
			m_winCollider.IncreaseMultiplier();
		}
	}
}
