/*
 * Restarts the animator's current base-layer state at a random point, so copies play out of step.
 */
using UnityEngine;

public class AnimationBeginRandomiser : MonoBehaviour 
{
	public Animator m_animator;
	
	private void Start () 
	{
		m_animator.Play(m_animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, UnityEngine.Random.Range(0f, 1f));
	}
}
