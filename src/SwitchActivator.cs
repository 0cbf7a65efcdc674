/*
 * A plate that activates its switch pipe when the player butt-bombs onto it with a physical
 * collision. It stays disarmed until the player's collision ends. StoreState keeps nothing; a
 * checkpoint restore only re-arms it.
 */
using UnityEngine;

public class SwitchActivator : MonoBehaviour, iCheckpointRestoreable {

	public SwitchPipe m_switchPipe;

	bool m_canTrigger = true;

    public void OnEnable()
	{
		CheckpointManager.AddCheckpointRestoreable(this);
	}

    void Awake()
    {
        StoreState();
    }

	public void OnCollisionEnter2D(Collision2D other)
	{
	    // Requires a real collision, not a trigger, and the player's butt-bomb state at the moment
	    // of contact.
	    if(m_canTrigger && PhysicHelper.ColliderIsTipler(other.collider) && TiplerController.instance.IsButtBombing)
	    {
			StatSystem.StatEventHappened(StatEvent.ActivatedSwitchPipe);
			m_switchPipe.ActivateSwitch();
	    	// Prevents repeat activation while the player keeps touching.
	    	m_canTrigger = false;
	    }
	}

	public void OnCollisionExit2D(Collision2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other.collider))
		{
			m_canTrigger = true;
		}
	}

	public void StoreState()
	{

	}

	public void RestoreState()
	{
		// Restoring re-arms regardless of state, since there is nothing stored.
		m_canTrigger = true;
	}
}
