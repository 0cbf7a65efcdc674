/*
 * Moves a pipe up and down between two marker objects by setting its rigidbody's vertical velocity
 * while the inherited m_isActive is true, reversing at each marker. It registers itself with
 * TiplerController while the Tipler is in its trigger. It also adds its direction and speed to the
 * inherited checkpoint state.
 */
using UnityEngine;

public class VerticalMovingPipe : MovingPipe
{
    private Vector3 m_workVector3;

    public GameObject m_maxY;
    public GameObject m_minY;

    public bool m_reverseStartMovement;

    public Rigidbody2D m_rigidBody;

    //Movement Values
    private bool m_upwards = true;

    //Store Variables...
    private bool m_storeUpwards;
    private float m_storeSpeed = 1.0f;

    public override void Start()
    {
        base.Start();

        if (m_reverseStartMovement)
        {
            FlipDir();
        }
    }

    public override void Update()
    {
        base.Update();

        if (m_isActive)
        {
            // The sign of m_speed gives the direction; e.g. a speed of 2 moves up until the local
            // y reaches the max marker, then FlipDir makes it -2.
            m_workVector3.y = m_speed;
            m_workVector3.x = 0.0f;

            m_rigidBody.velocity = m_workVector3;

            if (m_upwards)
            {
                if (transform.localPosition.y >= m_maxY.transform.localPosition.y)
                {
                    FlipDir();
                }
            }
            else
            {
                if (transform.localPosition.y <= m_minY.transform.localPosition.y)
                {
                    FlipDir();
                }
            }
        }
        else
        {
            // When inactive, velocity is zeroed so the pipe holds still rather than drifting.
            m_rigidBody.velocity = Vector3.zero;
        }
    }

    private void FlipDir()
    {
        m_upwards = !m_upwards;

        // The flag and the speed sign flip together and stay paired; m_upwards starting true
        // expects a positive starting speed.
        m_speed *= -1.0f;
    }


    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        if (PhysicHelper.ColliderIsTipler(other))
        {
            TiplerController.instance.VerticalMovingPipe = this;
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {
        base.OnTriggerExit2D(other);

        if (PhysicHelper.ColliderIsTipler(other))
        {
            // Clears only if this pipe is still the registered one, so leaving an old pipe after
            // entering another does not clear the new one.
            if (TiplerController.instance.VerticalMovingPipe == this)
            {
                TiplerController.instance.VerticalMovingPipe = null;
            }
        }
    }

    public override void StoreState()
    {
        base.StoreState();

        m_storeUpwards = m_upwards;
        // Speed is stored with the direction because its sign encodes the same thing.
        m_storeSpeed = m_speed;
    }

    public override void RestoreState()
    {
        base.RestoreState();

        m_upwards = m_storeUpwards;
        m_speed = m_storeSpeed;
    }
}
