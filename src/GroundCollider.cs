/*
 * Reports whether a short downward ray from this object hits layerMask. The result is cached until
 * LateUpdate marks it dirty, so repeated calls in one frame cast only once.
 */
using UnityEngine;

public class GroundCollider : MonoBehaviour
{
    public LayerMask layerMask;
    public Rigidbody2D m_rigidBody;

    public float distance = 0.25f;
    private Vector2 m_direction = new Vector2(0, -1);

    private bool isGrounded;
    private bool isDirty;
    public bool m_scaleRayWithVeloctiy = true;

    void Start()
    {
        isGrounded = false;
        isDirty = true;
    }

    void LateUpdate()
    {
        isDirty = true;
    }

    public bool IsGrounded()
    {
        if (!isDirty) return isGrounded;// No need to recalculate

        isGrounded = false;

        // Falling faster lengthens the ray to a tenth of the downward speed, at least 0.25. A
        // velocity of -8 gives 0.8, and -1 gives 0.1, raised to 0.25.
        if (m_scaleRayWithVeloctiy)
        {
            if (m_rigidBody.velocity.y < 0)
            {
                distance = Mathf.Abs(m_rigidBody.velocity.y / 10);
                if (distance < 0.25f) distance = 0.25f;
            }
            else
            {
                distance = 0.25f;
            }
        }

        isGrounded = Physics2D.Raycast(transform.position, m_direction, distance, layerMask);
        isDirty = false;

        return isGrounded;
    }
}
