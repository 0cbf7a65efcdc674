/*
 * Catches a falling body that passed through a surface in one physics step. It casts a ray along
 * the path from the last step's position to the current one. On a hit, it puts the body just above
 * the surface, ends the butt bomb, makes the pipes solid and clears the vertical speed.
 */
using UnityEngine;

public class CollisionFixerUpper : MonoBehaviour, iCheckpointRestoreable {

	public CircleCollider2D m_collider;
	public Rigidbody2D m_rigidbody;
	public LayerMask m_mask;

	public InsideColliderChecker m_checker;

	Vector2 m_lastFramePos;



	public void OnEnable()
	{
		// Registered in the late list, so RestoreState runs after a checkpoint moves the body.
		CheckpointManager.AddLATECheckpointRestoreable( this);
	}

	void Awake()
	{
		m_lastFramePos = m_rigidbody.position;

		StoreState();
	}

	void FixedUpdate()
	{

		//only fix if we are not moving up, and we are the thing falling down the screen
		if( m_rigidbody.velocity.y <= 0 && TiplerController.instance.State != TiplerController.TiplerState.SpinDeath)
		{
			Vector2 dir = m_rigidbody.position - m_lastFramePos;

			float dist = dir.magnitude;

			RaycastHit2D hit = Physics2D.Raycast(m_lastFramePos, dir, dist, m_mask);

			if( hit.collider != null)
			{
				Vector2 pos = hit.point;
				// A factor of 1.1 leaves a gap below the circle; with a radius of 0.5 the centre
				// ends up 0.55 above the hit point.
				pos.y += m_collider.radius * 1.1f;

				m_rigidbody.position = pos;
				TiplerController.instance.EndButtBomb();
				TiplerController.instance.ForcePipesSolid();

				m_rigidbody.velocity = new Vector2( m_rigidbody.velocity.x, 0);
			}
		}

		// This is updated every step, so each ray covers only one step of movement.
		m_lastFramePos = m_rigidbody.position;
	}


		
	public void StoreState()
	{
	}

	public void RestoreState()
	{
		// Starting from the restored position keeps the next ray from spanning the checkpoint
		// jump.
		m_lastFramePos = m_rigidbody.transform.position;
	}
}
