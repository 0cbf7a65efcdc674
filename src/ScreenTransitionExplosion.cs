using UnityEngine;

/// <summary>
/// Explosion overlay played over the screen transition when leaving a level with a bang.
/// </summary>
public class ScreenTransitionExplosion : MonoBehaviour
{
	public static ScreenTransitionExplosion Instance;

	public GameObject m_explosionObj;
	public Animator m_animator;

	void Awake()
	{
		Instance = this;
	}

	public void DoExplosionTransition()
	{
		m_explosionObj.SetActive(true);
		m_animator.CrossFade("ScreenExplosion", 0f);
	}
}
