/*
 * A pooled coin that waits until the player is launched from a cannon and the coin is within a
 * tenth of a screen width past the right edge. It then moves left at m_xSpeed units per second.
 * Past a tenth of the screen left of the edge it deactivates or returns to the pool.
 */
using UnityEngine;

public class MovingCoin : PoolableObject
{
    public bool m_reuse = false;
    private bool m_active;
    public Coin m_coin;
    public Rigidbody2D m_rigidBody;

    public SFXPlayer m_sfxPlayer;

    public float m_xSpeed = 50;

    private bool m_setup = false;


    private Vector3 m_workVector = new Vector3();

    Camera m_camera;
    void OnEnable()
    {
        if (!m_setup)
        {
            m_setup = true;
        }
    }

    // Use this for initialization
    void Awake()
    {
        m_camera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (TiplerController.instance != null)
        {
            // Once active it stays active; Reset below resets only the inner coin.
            if (!m_active)
            {
                if (TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
                {
                    // Viewport x under 1.1 means at most a tenth of the screen width beyond the
                    // right edge.
                    if (m_camera.WorldToViewportPoint(transform.position).x < 1.1f) m_active = true;
                }
            }
            else
            {
                m_workVector = transform.position;
                m_workVector.x -= m_xSpeed * Time.deltaTime;
                // Moved through the rigidbody, so the change lands at the physics step, while the
                // off-screen test below reads the transform.
                m_rigidBody.MovePosition(m_workVector);

                if (m_camera.WorldToViewportPoint(transform.position).x < -0.1f)
                {
                    if (!m_reuse)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        // Passed false here, unlike FallingCoin which passes true.
                        PoolManager.instance.ReturnObject(this, false);
                    }
                }
            }
        }
    }

    public void Reset()
    {
        m_coin.Reset();
    }
}
