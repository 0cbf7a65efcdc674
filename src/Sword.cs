/*
 * Drives one spike that shoots up fast to m_maxY and sinks slowly back to m_minY, restarting its
 * rise every m_timeBetweenSpike seconds. The timer always runs, but movement only updates while
 * OnScreenEnabler reports the sword on screen. SwordPipe configures it through Setup and
 * SetStartSpikeDelay.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
    public SpriteRenderer m_spriteRenderer;
    public BoxCollider2D m_boxCollider2D;

    private bool m_movingUp;

    private float m_maxY = 1.5f;
    private float m_minY = 0.0f;

    private Vector3 m_workVector = new Vector3();

    private float m_moveDownSpeed = 3.0f;
    private float m_moveUpSpeed = 15.0f;

    private float m_timeBetweenSpike = 1.2f;
    private float m_counter;

    private Camera m_camera;

    private OnScreenEnabler m_onScreenEnabler = new OnScreenEnabler();

    private void Awake()
    {
        // m_workVector carries the intended local position; starting from the authored one keeps x
        // and z fixed, so only y changes.
        m_workVector = transform.localPosition;
    }

    // Use this for initialization
    void Start()
    {
        m_camera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSpikeMovement();
        UpdateSpikeTimer();

        //Disable GameObject if CannonLaunched
        if (TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
        {
            this.gameObject.SetActive(false);
        }
    }

    private void UpdateSpikeMovement()
    {
        if (m_onScreenEnabler.CheckShouldUpdate(m_camera, gameObject))
        {
            if (m_movingUp)
            {
                // The current position is read before moving, so the clamp to m_maxY and the
                // switch to falling happen on the frame after the spike reaches it.
                if (transform.localPosition.y < m_maxY)
                {
                    m_workVector.y += m_moveUpSpeed * Time.deltaTime;
                }
                else
                {
                    m_workVector.y = m_maxY;
                    m_movingUp = !m_movingUp;
                }
            }
            else
            {
                if (transform.localPosition.y > m_minY)
                {
                    m_workVector.y -= m_moveDownSpeed * Time.deltaTime;
                }
                else
                {
                    // Stays at m_minY until the timer sets m_movingUp again.
                    m_workVector.y = m_minY;
                }
            }
            transform.localPosition = m_workVector;
        }
    }

    private void UpdateSpikeTimer()
    {
        m_counter += Time.deltaTime;

        if (m_counter > m_timeBetweenSpike)
        {
            // Modulo keeps the overshoot so spikes stay on period; e.g. a counter of 1.25 with a
            // period of 1.2 leaves 0.05.
            m_counter %= m_timeBetweenSpike;
            m_movingUp = true;
        }
    }

    public void SetStartSpikeDelay(float delay)
    {
        // A negative value delays the first rise; -0.4 with a period of 1.2 gives the first rise
        // after 1.6 s.
        m_counter = delay;
    }


    public void Setup(Sprite sprite, float maxY, float upSpeed, float downSpeed, float timeBetweenSpikes)
    {
        m_spriteRenderer.sprite = sprite;
        m_maxY = maxY;
        m_moveUpSpeed = upSpeed;
        m_moveDownSpeed = downSpeed;
        m_timeBetweenSpike = timeBetweenSpikes;


        // The collider matches the sprite's local bounds.
        m_boxCollider2D.size = new Vector2(sprite.bounds.size.x, sprite.bounds.size.y);
    }
}
