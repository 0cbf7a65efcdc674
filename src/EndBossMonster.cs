/*
 * Only Activate does anything: it enables the jaw animator; Start and Update are empty.
 */
using UnityEngine;

public class EndBossMonster : MonoBehaviour 
{
	public Animator m_jawAnimator;
	public GameObject m_head;

	private void Start () 
	{
	}
	
	private void Update () 
	{
	}
	
	public void Activate()
	{
		m_jawAnimator.enabled = true;
	}
}
