/*
 * A pipe that reverses the player's horizontal movement when the player is inside its detector,
 * firing once per entry. A fired pipe then toggles its linked switchables, only the first time
 * when one-shot is set. In mini-game mode it reports a cleared section to the mini-game controller
 * instead. The shot flag is snapshotted for checkpoints.
 */
using UnityEngine;

public class ReversePipe : PipeBase, iCheckpointRestoreable
{
	public TiplerDetector m_reverseColliderDetector;

	public Animator m_animator;

	[Tooltip("The objects who's state will change when Tipler hits reverse pipe")]
	public Switchable[] m_activateObjects;

	public bool m_oneShot;

	bool m_hasShot; 

	public SFXPlayer m_activateSFX;

	/// <summary>
	/// Arms the pipe; it is cleared on firing and set again on the first frame the player is
	/// outside, so staying inside fires only once.
	/// </summary>
	bool m_tiplerHasLeftSinceFired = true;

	public bool m_isMiniGame;

	MiniGameController m_miniGameController;

    public override void Awake()
    {
        base.Awake();

		// The controller is looked up only in mini-game mode.
		if(m_isMiniGame)
		{
			m_miniGameController = FindObjectOfType<MiniGameController>();
		}

		StoreState();
    }

	public void OnEnable()
	{
		CheckpointManager.AddCheckpointRestoreable(this);
	}

	public void OnDisable()
	{
	}

	void Update()
	{
		// Check if Tipler is inside the collider
		if(m_reverseColliderDetector.TiplerInside)
		{
			if(m_tiplerHasLeftSinceFired)
			{
			    // The direction comes from the pipe's mirrored x scale, negated. Animation, stat
			    // and sound follow only when the reversal reports success.
			    if(TiplerController.instance.ReverseMovement(-transform.localScale.x))
				{
					m_animator.Play(0);
					StatSystem.StatEventHappened(StatEvent.ReversePipeActivated);
					m_activateSFX.PlayClip();
				}
			
				// Disarmed whether or not the reversal succeeded, so switchables and section
				// clears still run on this entry.
				m_tiplerHasLeftSinceFired = false;
				if(!m_isMiniGame)
				{
					// Non-one-shot pipes toggle on every entry; one-shot pipes only while not yet
					// shot.
					if(!m_oneShot || !m_hasShot)
					{
						ActivateSwitchables();
						m_hasShot = true;
					}
				}
				else
				{
					// Each firing in mini-game mode counts as one cleared section.
					m_miniGameController.SectionCleared();
				}
			}
		}
		else
		{
			m_tiplerHasLeftSinceFired = true;
		}
	}

	void ActivateSwitchables()
	{
		for(int i = 0; i < m_activateObjects.Length; i++)
		{
			m_activateObjects[i].ToggledBySwitch();
		}
	}

	bool m_storeHasShot;
	public void StoreState()
	{
		m_storeHasShot = m_hasShot;
	}

	public void RestoreState()
	{
		// On a change since the snapshot, ToggledBySwitch is called on every switchable once more.
		if(m_storeHasShot != m_hasShot)
		{
			m_hasShot = m_storeHasShot;
			ActivateSwitchables();
		}
	}
}
