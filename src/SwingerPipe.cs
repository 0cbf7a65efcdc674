/*
 * Spins the ball object only while the Tipler is inside a box of half-size m_enableDistance around
 * the pipe, and rewinds the ball's rotation on checkpoint restore. The pipe deactivates itself
 * once the Tipler is cannon launched.
 */
using UnityEngine;

public class SwingerPipe : PipeBase, iCheckpointRestoreable
{
    /// <summary>
    /// Scaled by deltaTime; 160 turns about 2.7 degrees a frame at 60 fps.
    /// </summary>
    public float m_degreesPerSecond = 160.0f;

    public GameObject m_ballObj;

    public Vector2 m_enableDistance;

    private Vector3 m_workVector3 = new Vector3();

    private TiplerController m_tipler;
    private bool m_isActive;

    public void OnEnable()
    {
        CheckpointManager.AddCheckpointRestoreable(this);
    }

    public override void Awake()
    {
        base.Awake();
        StoreState();
    }

    // Use this for initialization
    private void Start()
    {
        m_tipler = TiplerController.instance;
    }

    // Update is called once per frame
    private void Update()
    {

        // m_tipler is cached in Start; while it is null, m_isActive keeps its last value.
        if (m_tipler != null)
        {
            // Both axes must be in range; e.g. with m_enableDistance (10, 5), a Tipler 8 units
            // across and 6 up is out of range, so the ball stops.
            bool inRange = Mathf.Abs(transform.position.x - m_tipler.transform.position.x) <= m_enableDistance.x
                && Mathf.Abs(transform.position.y - m_tipler.transform.position.y) <= m_enableDistance.y;

            if (inRange)
            {
                if (!m_isActive)
                {
                    m_isActive = true;
                }
            }
            else if (m_isActive)
            {
                m_isActive = false;
            }
        }

        if (m_isActive)
        {
            m_workVector3.x = 0.0f;
            m_workVector3.y = 0.0f;
            // Degrees for this frame only, about z, reusing one vector each frame.
            m_workVector3.z = m_degreesPerSecond * Time.deltaTime;

            m_ballObj.transform.Rotate(m_workVector3);
        }

        //Disable GameObject if CannonLaunched
        if (TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
        {
            this.gameObject.SetActive(false);
        }
    }

    //Store State

    private Quaternion m_storeRotation;

    public void StoreState()
    {
        m_storeRotation = m_ballObj.transform.rotation;
    }

    public void RestoreState()
    {
        m_ballObj.transform.rotation = m_storeRotation;
    }
}
