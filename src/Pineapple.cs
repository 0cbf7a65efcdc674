/*
 * A pineapple that, on the player's first touch, is marked collected, sets its animator flag,
 * plays its sound and tells LevelController. It joins the late checkpoint group, storing both its
 * collected flag and whether it was active. A restore undoes a collection made after the
 * checkpoint.
 */
using UnityEngine;

public class Pineapple : MonoBehaviour, iCheckpointRestoreable
{
	public Animator m_animator;
	private bool m_collected = false;
	public int m_id;
	public SFXPlayer m_collectSFX;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!m_collected && PhysicHelper.ColliderIsTipler(other))
		{
			m_collected = true;
			m_animator.SetBool("collected", true);
			m_collectSFX.PlayClip (false);

			LevelController.instance.SetPineappleCollected (true);
		}
	}

	/// <summary>
	/// Only deactivates the object; it stays registered and can be restored.
	/// </summary>
	public void DestroyPineapple()
	{
		gameObject.SetActive(false);
	}

	public void OnEnable()
	{
		CheckpointManager.AddLATECheckpointRestoreable(this);
		// A collected pineapple that is re-enabled switches itself straight back off.
		if (m_collected)
		{
            gameObject.SetActive(false);
		}
	}
	
	void Awake()
	{
		StoreState();
	}
	
	private bool m_storedHasBeenCollected;
    private bool m_storedActiveState;
	
	public void StoreState()
	{
		m_storedHasBeenCollected = m_collected;
		m_storedActiveState = gameObject.activeInHierarchy;
	}
	
	public void RestoreState()
	{
		if (m_collected != m_storedHasBeenCollected)
		{
			m_collected = m_storedHasBeenCollected;
			// Returns to the active state it had when the checkpoint was stored.
			gameObject.SetActive(m_storedActiveState);
			m_animator.SetBool("collected", false);
			// Jumps straight to the main animation with no blend, so no collected frames show.
			m_animator.CrossFade("PineappleMain", 0);

			LevelController.instance.SetPineappleCollected(false);
		}
	}
}
