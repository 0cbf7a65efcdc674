/*
 * Scrolls a credits object upward at 1.5 units per second, starting one second after each enable.
 * Awake records the starting y once. OnEnable moves the credits back there and stops scrolling
 * until the delay ends, so each showing starts from the top.
 */
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditScreenController : MonoBehaviour
{
	public GameObject m_credits;
	private bool m_scroll;
	private float m_StartY;
	private float speed = 1.5f;

	void Awake()
	{
		m_StartY = m_credits.transform.position.y;
	}

	private void OnEnable()
	{
		Vector3 pos = m_credits.transform.position;
		pos.y = m_StartY;
		m_credits.transform.position = pos;
		m_scroll = false;

		StartCoroutine(StartCreditsAfterPause());
	}

	IEnumerator StartCreditsAfterPause()
	{
		yield return new WaitForSeconds(1.0f);

		m_scroll = true;
	}

	public void Update()
	{
		if (m_scroll)
		{
			var tempPosition = m_credits.transform.position;
			tempPosition.y += speed * Time.deltaTime;
			m_credits.transform.position = tempPosition;
		}
	}
}
