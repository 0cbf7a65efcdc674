/*
 * Decides when the player passes through Pipe-layer colliders. The ignore flag is set while the
 * player is airborne, moving up and any top checker overlaps. It clears once neither body nor top
 * checkers overlap, or once the player is falling and the ground ray hits, so the player lands.
 */
using UnityEngine;

public class JumpThroughCollisionChecker : MonoBehaviour
{
    public InsideColliderChecker[] m_topCheckers;
    public InsideColliderChecker m_bodyChecker;

    private bool m_ignoreCollision = false;
	public TiplerController m_tiplerController;
	public Rigidbody2D m_rigidBody;

	void Update ()
	{
		if (!m_tiplerController.IsGrounded())
		{
			if (m_rigidBody.velocity.y > 0)
			{
				for (int index = 0; index < m_topCheckers.Length; index++)
				{
					if (m_topCheckers[index].IsInsideLayer())
					{
						m_ignoreCollision = true;
						break;
					}
				}
			}
		}

		if (m_ignoreCollision)
		{
			bool topInside = false;
			for (int index = 0 ; index < m_topCheckers.Length; index ++)
			{
				if (m_topCheckers[index].IsInsideLayer())
				{
					topInside = true;
					break;
				}
			}

			if (!m_bodyChecker.IsInsideLayer() && !topInside)
			{
				m_ignoreCollision = false;
			}

			// Falling onto a surface ends the pass-through even while still overlapping, so the
			// player lands on it.
			if (m_rigidBody.velocity.y < 0)
			{
				if (m_tiplerController.GroundRaycastHit())
				{
					m_ignoreCollision = false;
				}
			}
		}
	}

	public bool IgnoreCollision()
	{
		return m_ignoreCollision;
	}


}
