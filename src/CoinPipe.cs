/*
 * A pipe that pays out coins when the player butt-bombs into its trigger: once, or on every such
 * hit when multi-toggle is set. Activation swaps the collect animation object for the activated
 * object and adds the coins. It also raises one coin-collected stat per coin. The activated flag
 * is snapshotted in Awake and on each checkpoint store, and RestoreState rebuilds the visuals from
 * that snapshot.
 */
using UnityEngine;

public class CoinPipe : PipeBase, iCheckpointRestoreable
{
	public bool m_multiToggle;
	bool m_hasBeenActivated;

    public Animator m_collectAnimation;
    public GameObject m_activateObj;

	public int m_coinsToGive = 10;

	bool m_storedHasBeenActivated;

	public SFXPlayer m_activateSFX;

    void OnEnable()
	{
		CheckpointManager.AddCheckpointRestoreable(this);
	}

	public override void Awake()
	{
		base.Awake();
	    StoreState();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// With multi-toggle on, every butt-bomb entry pays out again, even after the first.
		if(!m_hasBeenActivated || m_multiToggle)
		{
			if(PhysicHelper.ColliderIsTipler(other) && TiplerController.instance.IsButtBombing)
			{
                m_collectAnimation.gameObject.SetActive(false);
                m_activateObj.SetActive(true);

				m_hasBeenActivated = true;
				LevelController.instance.AddCoins(m_coinsToGive);
				VOManager.instance.PlayGeneralVO();
				m_activateSFX.PlayClip();

                // One stat event per coin, so a payout of 10 counts as 10 collected coins.
                for(int i = 0; i < m_coinsToGive; i++)
                {
                    StatSystem.StatEventHappened(StatEvent.CoinCollected);
                }
			}
		}
	}

	public void StoreState()
	{
        m_storedHasBeenActivated = m_hasBeenActivated;
	}

	public void RestoreState()
	{
	    // Visuals are touched only when the flag differs from the snapshot, so a restore with no
	    // change does nothing.
	    if(m_hasBeenActivated != m_storedHasBeenActivated)
	    {
	        m_hasBeenActivated = m_storedHasBeenActivated;
            m_collectAnimation.gameObject.SetActive(!m_hasBeenActivated);
            m_activateObj.gameObject.SetActive(m_hasBeenActivated);
	    }
	}
}
