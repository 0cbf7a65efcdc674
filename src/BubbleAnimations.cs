/*
 * Replays a bubble's animators on a loop. By default this happens on a random timer; with
 * m_resetOnOffScreen it happens whenever the bubble is outside viewport x -0.1 to 1.1. Each replay
 * enables both animators, calls Play(0) on them and then Reset. Reset rerolls the wait and, when
 * m_screenSpacedPositioned is set, moves the bubble to a random screen x. TurnOffAnimator disables
 * both animators and also rewinds the additional one.
 */
using UnityEngine;

public class BubbleAnimations : MonoBehaviour 
{
	public Animator m_animator;
	public Animator m_additionalAnimator;
	private float m_time;
	private float m_targetTime;
	
	public bool m_screenSpacedPositioned;
	public bool m_resetOnOffScreen;

	public SpriteRenderer m_spriteRenderer;
	
	private Camera m_camera;
	
	public float m_waitTime = 15f;
	public float m_delayTime = 5f;
	
	private Vector3 m_workVector = new Vector3();
	
	void Start () 
	{
		// m_camera is assigned only here, so the off-screen mode also needs
		// m_screenSpacedPositioned.
		if (m_screenSpacedPositioned)
		{
			m_camera = Camera.main;
		}
		
		Reset();
		
		// This replaces Reset's roll with 0 to m_waitTime, so the first play can come sooner than
		// m_delayTime.
		m_targetTime = UnityEngine.Random.Range(0f, m_waitTime);
	}
	
	private void Update()
	{
		if (!m_resetOnOffScreen)
		{
			m_time += Time.deltaTime;
			
			if (m_time >= m_targetTime)
			{
				m_animator.enabled = true;
				m_animator.Play(0);
				
				if (m_additionalAnimator != null)
				{
					m_additionalAnimator.enabled = true;
					m_additionalAnimator.Play(0);
				}
				
				Reset();
			}
		}
		else
		{
			m_workVector = m_camera.WorldToViewportPoint(transform.position);
			
			if (m_workVector.x <= -0.1f || m_workVector.x >= 1.1f)
			{
				m_animator.enabled = true;
				m_animator.Play(0);
				
				if (m_additionalAnimator != null)
				{
					m_additionalAnimator.enabled = true;
					m_additionalAnimator.Play(0);
				}
				
				Reset();
			}
		}
	}
	
	public void TurnOffAnimator()
	{
		m_animator.enabled = false;
		
		if (m_additionalAnimator != null)
		{
			m_additionalAnimator.playbackTime = 0;
			m_additionalAnimator.enabled = false;

		}
	}
	
	private void Reset()
	{
		// Later waits fall between m_delayTime and m_waitTime, which is 5 to 15 s by default.
		m_targetTime = UnityEngine.Random.Range(m_delayTime, m_waitTime);
		m_time = 0;

		if (m_screenSpacedPositioned)
		{
			Vector3 workVector = transform.position;
			m_workVector = m_camera.WorldToViewportPoint(transform.position);
			
			// x is picked between -0.1 and 1.1, just past both screen edges. World y and z are
			// copied back afterwards, so only x changes.
			m_workVector.x = Random.Range(-0.1f, 1.1f);
			
			m_workVector = m_camera.ViewportToWorldPoint(m_workVector);
			
			m_workVector.y = workVector.y;
			m_workVector.z = workVector.z;
			
			transform.position = m_workVector;
		}
	}
}
