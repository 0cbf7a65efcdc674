/*
 * Moves a body of water upward at m_speed units per second while the level is playing and it is
 * not paused, dragging m_sprite along beneath m_topWaterSprite. It registers in the early
 * checkpoint group, so its stored position is restored one frame before the player is moved back.
 * Start reads the camera, the player's starting height and the level theme, so SetWaterSize only
 * works after Start has run. With m_autoCatchup set, it jumps up to stay just below the screen
 * once the player has climbed more than 10 units.
 */
using UnityEngine;

public class ChaseWater : MonoBehaviour, iCheckpointRestoreable
{
    public SpriteRenderer m_sprite;
	public SpriteRenderer m_topWaterSprite;
    public GameObject m_waterLayer;

    private Camera m_camera;

    private Vector3 m_cameraMaxVector = new Vector3(1, 1, 0);
    private Vector3 m_cameraMinVector = new Vector3(0, 0, 0);

    private float m_startX;
    private Vector3 m_workVector = new Vector3();

    public float m_speed = 3;

	public bool m_autoCatchup = false;
    public float m_catchupScreenPercentage = -0.2f;
	private float m_startY;
	public Sprite m_tropicalWaterSprite;
	public Sprite m_hellWaterSprite;
	public Sprite m_nuclearWaterSprite;

	public void OnEnable()
	{
		CheckpointManager.AddEARLYCheckpointRestoreable(this);
	}

    void Awake()
    {
        m_startX = transform.position.x;
        // Stored here so that a restore with no checkpoint set returns the water to its scene
        // position.
        StoreState();
    }

	private bool m_pause = false;
	public void SetPaused(bool pause)
	{
		m_pause = pause;
	}

    void Start()
	{
        m_camera = Camera.main;
		// Baseline for the 10-unit climb that must happen before auto catch-up starts.
		m_startY = TiplerController.instance.transform.position.y;

		var theme = LevelDatabase.instance.GetLevelDataForActiveScene().Value.LevelTheme;

		switch (theme)
		{
			case LevelTheme.Hell: 
				m_sprite.sprite = m_hellWaterSprite;
				m_hellWaterSFX.gameObject.SetActive (true);
				break;
			case LevelTheme.Nuclear:
				m_sprite.sprite = m_nuclearWaterSprite;
				m_nuclearWaterSFX.gameObject.SetActive (true);
				break;
			// Tropical keeps the sprite assigned in the scene and only turns on its sound.
			case LevelTheme.Tropical:
				m_tropicalWaterSFX.gameObject.SetActive (true);
				break;
			default:
				break;
		}
    }

	public SFXPlayer m_tropicalWaterSFX;
	public SFXPlayer m_nuclearWaterSFX;
	public SFXPlayer m_hellWaterSFX;

	public void SetWaterSize()
	{
		UpdateWaterSize();
		m_waterLayer.gameObject.SetActive(true);
	}

	private Vector3 m_storedPosition;
    public void StoreState()
    {
        m_storedPosition = transform.position;
    }

    public void RestoreState()
    {
        transform.position = m_storedPosition;
    }

    void Update()
    {
		if (!m_pause && LevelController.instance.LevelState == LevelController.LevelStates.Playing)
        {
            m_workVector = transform.position;
            m_workVector.y += m_speed * Time.deltaTime;
            transform.position = m_workVector;

			Vector3 topWaterPos = m_topWaterSprite.transform.position;
			// Places the body sprite directly under the top sprite, overlapping it by 0.1 units so
			// no gap shows; with heights 4 and 2 the offset is 2 + 1 - 0.1 = 2.9.
			topWaterPos.y -= m_sprite.bounds.size.y / 2 + m_topWaterSprite.bounds.size.y / 2 - 0.1f;
			topWaterPos.x = m_sprite.transform.position.x;

			m_sprite.transform.position = topWaterPos;

			AutoCatchUp();
        }
    }

	private void UpdateWaterSize()
    {
		float zDistance = transform.position.z;
		// Depth from the camera to the water plane, so viewport corners map onto the water's z; a
		// camera at z -10 and water at 0 gives 10.
		m_cameraMaxVector.z = -m_camera.transform.position.z + zDistance ;
		Vector3 maxX = m_camera.ViewportToWorldPoint(m_cameraMaxVector);

		m_cameraMinVector.z = -m_camera.transform.position.z + zDistance;
		Vector3 minX = m_camera.ViewportToWorldPoint(m_cameraMinVector);

		float spriteSize = m_sprite.bounds.size.x * 10;

		float cameraWidth = maxX.x - minX.x;
		// Non-negative when ten sprite widths fit in the view; for example a width of 1 and a view
		// of 20 gives 0.5, and the x scale becomes 25.
		float difference = 1 - (spriteSize / cameraWidth);

		if (difference >= 0)
		{
			Vector3 localScale = m_sprite.transform.localScale;
			localScale.x = cameraWidth + 5;
			m_sprite.transform.localScale = localScale;
		}
    }

    private void AutoCatchUp()
    {
        if (m_autoCatchup && m_topWaterSprite != null)
        {
			if (TiplerController.instance.transform.position.y > m_startY + 10)
			{
				Vector3 viewportPos = m_camera.WorldToViewportPoint(m_topWaterSprite.transform.position);
				// The default of -0.2 means the top sprite has dropped more than a fifth of the
				// screen height below the bottom edge.
				if (viewportPos.y  < m_catchupScreenPercentage)
				{
					// Set to the middle of the screen.
					m_workVector.x = 0.5f;
					m_workVector.y = m_catchupScreenPercentage;
					m_workVector.z = -m_camera.transform.position.z + transform.position.z;
					m_workVector = m_camera.ViewportToWorldPoint(m_workVector);
					// Only the height changes; x returns to the start x, and the object's origin,
					// not the top sprite, lands on the viewport point.
					m_workVector.x = m_startX;
					transform.position = m_workVector;
				}
			}
        }
    }



}
