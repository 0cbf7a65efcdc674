/*
 * Moves a sprite away from the camera along world z at 10 units per second and fades it with
 * depth. It calls Reset when it passes z 150 or leaves the viewport. Start scatters it across the
 * upper screen. Reset repositions only when m_screenSpacedPositioned is set: it goes to the right
 * edge when TiplerController.instance.Direction is positive, otherwise the left edge.
 */
using UnityEngine;

public class BirdAnimation : MonoBehaviour 
{
	public Animator m_animator;
	public Animator m_additionalAnimator;
	public bool m_screenSpacedPositioned;
	

	private Camera m_camera;
	private Vector3 m_workVector = new Vector3();
	public SpriteRenderer m_spriteRenderer;
	
	public float m_waitTime = 15f;
	public float m_delayTime = 5f;
	
	void Start () 
	{
		m_camera = Camera.main;
		
		Reset();
		
		// Viewport x runs from -0.01 to 0.99 and y from 0.5 to 0.95. z is whatever m_workVector
		// already holds: Reset's depth when screen-spaced, otherwise 0.
		m_workVector.x = Random.Range(-0.01f, 0.99f);
		m_workVector.y = Random.Range(0.5f, 0.95f);
		
		m_workVector = m_camera.ViewportToWorldPoint(m_workVector);
		transform.position = m_workVector;
	}
	
	private void Update()
	{
		Vector3 workVector = transform.position;
		workVector.z += 10 * Time.deltaTime;
		transform.position = workVector;
		
		if (transform.position.z > 150f)
		{
			Reset();
		}
		
		m_workVector = m_camera.WorldToViewportPoint(transform.position);
		
		if (m_workVector.x <= 0f || m_workVector.x >= 1f || m_workVector.y >= 1f || m_workVector.y <= 0f)
		{
			Reset();
		}
		
		Color workColor = m_spriteRenderer.color;
		// Alpha falls linearly past z 80. For example, z 140 gives 1 - 60/150 = 0.6. Below z 80
		// the value exceeds 1.
		workColor.a = 1f - (transform.position.z - 80f)/150f;
		m_spriteRenderer.color = workColor;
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
		if (m_screenSpacedPositioned)
		{
			if (TiplerController.instance.Direction > 0)
			{
				m_workVector.x = 0.99f;
			}
			else
			{
				m_workVector.x = 0.001f;
			}
			
			m_workVector.y = Random.Range(0.65f, 0.95f);
			
			m_workVector = m_camera.ViewportToWorldPoint(m_workVector);
			
			
			// This is the integer overload, so depth is a whole number from 24 to 79.
			m_workVector.z = Random.Range(24, 80);
			
			transform.position = m_workVector;
		}
	}
}
