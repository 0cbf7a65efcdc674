/*
 * Breaks a rock when the Tipler enters its trigger. The rock sprite and collider turn off, the
 * Tipler is slowed, and each piece is shown, unparented and thrown with a random impulse.
 * Checkpoint restore shows the rock again and reparents and hides the pieces, but only if it broke
 * after the last store.
 */
using UnityEngine;

public class RockDetector : MonoBehaviour, iCheckpointRestoreable
{
    public SpriteRenderer m_rockSprite;

    public Rigidbody2D[] m_rockPieces;

    private bool m_hasActivated;

    public BoxCollider2D m_collider;
    
    
    public void OnEnable()
    {
        CheckpointManager.AddCheckpointRestoreable(this);
    }

    private void Awake()
    {
        StoreState();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (PhysicHelper.ColliderIsTipler(other))
        {
            m_hasActivated = true;

            m_rockSprite.enabled = false;

            TiplerController.instance.SlowDown();

            // Disabling the trigger keeps the break to one entry until RestoreState turns it back
            // on.
            m_collider.enabled = false;

            foreach (Rigidbody2D piece in m_rockPieces)
            {                
                piece.gameObject.SetActive(true);
                piece.transform.SetParent(null);

                // The angle runs from 30 to 150 degrees, an upward arc; e.g. 90 gives direction
                // (0, 1).
                float angle = 30.0f + Random.Range(0.0f, 120.0f);
                Vector2 force = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

                // Integer Random.Range excludes 10, so the impulse strength is 15 to 24.
                piece.AddForce(force * (15.0f + Random.Range(0, 10)), ForceMode2D.Impulse);
            }
        }

    }

    //Store State
    private bool m_storeHasActivated;

    private Transform m_rockParentTransform;

    public void StoreState()
    {            
        m_storeHasActivated = m_hasActivated;

        // Requires at least one entry in m_rockPieces. Restore puts every piece back under this
        // one parent.
        m_rockParentTransform = m_rockPieces[0].transform.parent;
    }

    public void RestoreState()
    {
        if (m_hasActivated != m_storeHasActivated)
        {
            m_hasActivated = m_storeHasActivated;

            if (!m_hasActivated)
            {
                m_rockSprite.enabled = true;
                m_collider.enabled = true;

                foreach (Rigidbody2D piece in m_rockPieces)
                {
                    piece.gameObject.SetActive(false);
                    piece.transform.SetParent(m_rockParentTransform);
                    piece.transform.localPosition = Vector3.zero;
                    piece.transform.localRotation = Quaternion.identity;
                }
            }
        }
    }
}
