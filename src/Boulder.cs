/*
 * A pooled end-level boulder that waits until the Tipler is cannon-launched and its own viewport x
 * is below 1.1. Then it slides left at m_xSpeed through its Rigidbody2D. Once past viewport x
 * -0.1, it is disabled, or returned to PoolManager when m_reuse is set.
 */
using UnityEngine;

public class Boulder : PoolableObject 
{
	public SpriteRenderer m_spriteRenderer;
	public Sprite[] m_boulderSprites;
	public float m_xSpeed = 50f;
	private bool m_active;
	
	public Animator m_animator;
	public bool m_reuse;
	private OnScreenEnabler m_onScreenEnabler = new OnScreenEnabler();
	private Vector3 m_workVector = new Vector3();
	
	private Camera m_camera;
	
	public SFXPlayer m_sfxPlayer;
	public Rigidbody2D m_rigidBody;
	
	private bool m_setup;
	
	private void Awake()
	{
		m_camera = Camera.main;
	}
	
	private void OnEnable()
	{
		// m_setup limits the random look and SFX start to the first enable, so a reused pooled
		// boulder keeps its variant.
		if (!m_setup)
		{
			// This is the integer overload, so it returns 0 to 3, one value per animation state.
			int index = Random.Range(0, 4);
			
			if (index == 0)
			{
				m_animator.CrossFade("BoulderA", 0f);
			}
			else if (index == 1)
			{
				m_animator.CrossFade("BoulderB", 0f);
			}
			else if (index == 2)
			{
				m_animator.CrossFade("BoulderC", 0f);
			}
			else if (index == 3)
			{
				m_animator.CrossFade("BoulderD", 0f);
			}
			
			m_sfxPlayer.Start();
			m_setup = true;
		}
	}
	
	private void Update()
	{
		if (TiplerController.instance != null)
		{
			if (!m_active)
			{
				if (TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched && m_camera.WorldToViewportPoint(transform.position).x < 1.1f)
				{
					// m_active is never cleared, so a reused boulder moves as soon as it is
					// enabled again.
					m_active = true;
				}
			}
			else
			{
				m_workVector = transform.position;
				m_workVector.x -= m_xSpeed * Time.deltaTime;
				
				m_rigidBody.MovePosition(m_workVector);
				
				// The animator runs only while OnScreenEnabler says the boulder should update.
				m_animator.enabled = m_onScreenEnabler.CheckShouldUpdate(m_camera, gameObject, false);
				
				if (m_camera.WorldToViewportPoint(transform.position).x < -0.1f)
				{
					if(!m_reuse)
					{
						gameObject.SetActive(false);
					}
					else
					{
						PoolManager.instance.ReturnObject(this, false);
					}
				}
			}
		}
	}
}
