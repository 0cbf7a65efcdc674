/*
 * A moving pipe that slides along local x between two marker objects, reversing at each. Movement
 * runs only while the base class reports the pipe active, and the direction and signed speed are
 * saved and restored with checkpoints.
 */
using UnityEngine;

public class HorizontalMovingPipe : MovingPipe 
{
	Vector3 m_workVector3;

	public GameObject m_maxX;
	public GameObject m_minX;

	public bool m_reverseStartMovement;

	/// <summary>
	/// Tracks which bound to test; it flips together with the sign of m_speed.
	/// </summary>
	bool m_forwards = true;
	bool m_storeForwards;

	/// <summary>
	/// Overwritten by the StoreState call made during the base Awake.
	/// </summary>
	float m_storeSpeed = 1;

    public override void Start()
    {
        base.Start();

        // The base Awake has already stored state before this flip, so a restore to that first
        // snapshot brings back the unflipped direction and speed.
        if(m_reverseStartMovement)
		{
			FlipDir();
		}
    }

    public override void Update()
    {
        base.Update();

        if (m_isActive)
        {
            // m_speed is a signed velocity: positive moves towards m_maxX, negative towards
            // m_minX.
            m_workVector3.x = m_speed;
            m_workVector3.y = 0;
            transform.localPosition += m_workVector3 * Time.deltaTime;

            if (m_forwards)
            {
                // Example: speed 10, x at 4.9, max at 5, frame time 0.02 gives x 5.1, which is at
                // least 5, so speed becomes -10.
                if (transform.localPosition.x >= m_maxX.transform.localPosition.x)
                {
                    FlipDir();
                }
            }
            else
            {
                if (transform.localPosition.x <= m_minX.transform.localPosition.x)
                {
                    FlipDir();
                }

            }
        }
    }

	void FlipDir()
	{
		m_forwards = !m_forwards;
		// Negating the speed reverses the motion without changing its magnitude.
		m_speed *= -1;
	}

	public override void StoreState()
	{
		base.StoreState();
		m_storeForwards = m_forwards;
		m_storeSpeed = m_speed;
	}

	public override void RestoreState()
	{
		base.RestoreState();
		m_forwards = m_storeForwards;
		m_speed = m_storeSpeed;
	}
}
