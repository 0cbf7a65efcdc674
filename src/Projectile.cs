/*
 * Moves a pooled projectile horizontally once fired. It hands the projectile back to the pool
 * after it leaves the camera view by more than a quarter screen on either side.
 */
using UnityEngine;

public class Projectile : PoolableObject
{
    protected bool m_fired;

    public float m_horizontalSpeed = 30.0f;

    private Vector2 m_workVector = new Vector2();

    public virtual void Update()
    {
        if (m_fired)
        {
            m_workVector = transform.position;
            // Positive speed moves left; e.g. 30 at 60 fps is 0.5 units per frame.
            m_workVector.x -= m_horizontalSpeed * Time.deltaTime;
            transform.position = m_workVector;

            Vector3 screenPos = CameraFollow.instance.GameCamera.WorldToViewportPoint(transform.position);

            if (screenPos.x < -0.25f || screenPos.x > 1.25f)
            {
                PoolManager.instance.ReturnObject(this);
            }
        }
    }

    protected void Reset()
    {
        m_fired = false;
        transform.rotation = Quaternion.identity;
    }

    public void Fire()
    {
        // Detaches from the launcher so the flight happens in world space.
        transform.SetParent(null);

        m_fired = true;

        FireAdditionalLogic();
    }

    protected virtual void FireAdditionalLogic()
    {
       
    }
}
