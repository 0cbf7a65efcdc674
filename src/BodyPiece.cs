/*
 * Plays a body-part burst. Pop shows the parent object and optional blood, picks a motion for the
 * piece type and lifts it to sorting order 10. While popping, Update moves the piece each frame
 * and spins it at 300 degrees per second. A Head rises and then falls under gravity; any other
 * piece flies straight at 25 units per second. Reset stops the motion, restores the sorting order
 * captured in Awake and hides the blood.
 */
using UnityEngine;

public class BodyPiece : MonoBehaviour
{

	public enum PieceType
	{
		Other = 0,
		Head = 1
	}


	bool m_isPopping = false;
	float m_angle = 0;
	Vector3 m_direction;
	Vector3 m_workVector3 = new Vector3();
	Vector3 m_rotationAxis = new Vector3(0, 0, 1);
	Vector3 m_gravity = new Vector3(0, -1, 0);
	Vector3 m_velocity = new Vector3();
	public SpriteRenderer m_spriteRenderer;
	int m_startOrderInLayer;

	public GameObject m_blood;

	public PieceType m_pieceType;

	void Awake()
	{
		// Stored so that Reset can put the piece back in its original draw order after Pop raises
		// it to 10.
		m_startOrderInLayer = m_spriteRenderer.sortingOrder;
	}

	public void Pop()
	{
		m_isPopping = true;

		transform.parent.gameObject.SetActive(true);

		if( m_blood != null)
        	m_blood.SetActive(true);

		if(m_pieceType == PieceType.Other)
		{
			//init random properties
			m_angle = Random.Range( 0, 360) *Mathf.Deg2Rad;
			m_direction = Vector3.zero;
			m_direction.x = Mathf.Cos( m_angle);
			m_direction.y = Mathf.Sin( m_angle);

			float roll = Random.Range( 0.0f, 1.0f);

			// About a 40% chance of also getting a depth drift between -3 and 0.
			if( roll > 0.6f)
			{
				m_direction.z = Random.Range( -3.0f, 0.0f);
			}
			else
			{
				m_direction.z = 0;
			}
		}
		else if ( m_pieceType ==  PieceType.Head)
		{
			m_angle = 90*Mathf.Deg2Rad;
			m_direction = Vector3.zero;
			m_direction.x = Mathf.Cos( m_angle);
			m_direction.y = Mathf.Sin( m_angle);
			m_direction.z = 0;

			// This velocity is added to the position whole each frame, so 0.7 is a distance per
			// frame.
			m_velocity.y = 0.7f;

		}

		m_spriteRenderer.sortingOrder = 10;

	}

	void Update()
	{
		if ( m_isPopping)
		{
			m_workVector3 = transform.position;

			if(m_pieceType == PieceType.Head)
			{
				// With gravity at -1 and 60 fps, each frame takes about 0.0167 off y, so the Head
				// turns downward after roughly 42 frames.
				m_velocity += m_gravity * Time.deltaTime;
				m_workVector3 += m_velocity;
			}
			else
			{
				m_workVector3 += ( m_direction * (25 * Time.deltaTime));
			}
	
			
			transform.position = m_workVector3;

			transform.Rotate( m_rotationAxis, 300 * Time.deltaTime);
		}
	}

    public void Reset()
    {
		m_isPopping = false;

		m_spriteRenderer.sortingOrder = m_startOrderInLayer;

		if( m_blood != null)
        	m_blood.SetActive( false);
    }
}
