/*
 * A pooled coin that falls at m_ySpeed units per second once Reset has made it active. When it
 * passes a tenth of the screen height below the bottom edge it either deactivates or goes back to
 * the pool. Reset also makes its inner coin collectable again.
 */
using UnityEngine;

public class FallingCoin : PoolableObject
{
    public bool m_reuse = false;
    /// <summary>
    /// Starts false, so a coin never reset does not move.
    /// </summary>
    private bool m_active;
    public Coin m_coin;

    public float m_ySpeed = 50;

    private Vector3 m_workVector = new Vector3();

    Camera m_camera;

    // Use this for initialization
    void Awake()
    {
        m_camera = Camera.main;
    }

    public void Reset()
    {
        m_active = true;
        m_coin.Reset();
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves until the player exists.
        if (TiplerController.instance != null)
        {
            if (m_active)
            {
                m_workVector = transform.position;
                m_workVector.y -= m_ySpeed * Time.deltaTime;
                transform.position = m_workVector;

                // Viewport y below -0.1 is a tenth of the screen height under the bottom edge.
                if (m_camera.WorldToViewportPoint(transform.position).y < -0.1f)
                {
                    if (!m_reuse)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        PoolManager.instance.ReturnObject(this, true);
                    }
                }
            }
        }
    }
}
