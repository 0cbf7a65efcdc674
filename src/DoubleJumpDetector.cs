/*
 * Sets the player's double-jump flag on entry and remembers this detector as the last one entered.
 * On exit the flag is cleared only when this detector is still that last one.
 */
using UnityEngine;

public class DoubleJumpDetector : MonoBehaviour 
{
	public static DoubleJumpDetector m_lastEnteredPipe;
	void OnTriggerEnter2D(Collider2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other))
		{
			TiplerController.instance.InDoubleJumpPipe = true;
			m_lastEnteredPipe = this;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other))
		{
			if(m_lastEnteredPipe != null)
			{
				// If the player overlaps two of these pipes, leaving the older one keeps the flag
				// set because the newer one is recorded.
				if(m_lastEnteredPipe == this)
				{
					TiplerController.instance.InDoubleJumpPipe = false;
				}
			}
		}
	}
}
