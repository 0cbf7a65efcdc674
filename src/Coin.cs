/*
 * A coin that, when the player touches it during play or the bonus game, hides itself, plays its
 * collected animation and sound, reports a stat and adds one coin. It joins the normal checkpoint
 * group and stores only its collected flag. A restore changes visuals and active state only when
 * that flag differs from the stored one.
 */
using UnityEngine;

public class Coin : MonoBehaviour, iCheckpointRestoreable
{

    private bool m_collected = false;

    public Animator m_coinAnimator;
    public Animator m_collectedAnimator;
	public SFXPlayer m_collectSFX;

    public SpriteRenderer m_coinSpriteRenderer;
    public BoxCollider2D m_boxCollider;


	void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_collected && PhysicHelper.ColliderIsTipler(other))
		{ 
			// A touch in any other level state is ignored and the coin stays collectable.
			if (LevelController.instance.LevelState == LevelController.LevelStates.Playing || LevelController.instance.LevelState == LevelController.LevelStates.BonusGame)
			{
	            m_collected = true;
	            m_coinAnimator.enabled = m_boxCollider.enabled = m_coinSpriteRenderer.enabled = false;
	            m_collectedAnimator.gameObject.SetActive(true);
	            m_collectSFX.PlayClip(false);
	
	            StatSystem.StatEventHappened(StatEvent.CoinCollected, null);
	
				LevelController.instance.AddCoins(1);
			}
        }
    }

    public void OnEnable()
    {
        CheckpointManager.AddCheckpointRestoreable(this);
    }

	void Awake()
    {
        StoreState();
    }

    private bool m_storedHasBeenCollected;
    public void StoreState()
    {
        m_storedHasBeenCollected = m_collected;
    }

    public void RestoreState()
    {
        if (m_collected != m_storedHasBeenCollected)
        {
            // Restore back to what it was when the checkpoint was set.
            m_collected = m_storedHasBeenCollected;
            // One assignment sets all three: visible and touchable only when not collected.
            m_coinAnimator.enabled = m_boxCollider.enabled = m_coinSpriteRenderer.enabled = !m_collected;

            m_collectedAnimator.gameObject.SetActive(m_collected);

            // A collected coin ends up wholly inactive, while an uncollected one is reactivated.
            gameObject.SetActive(!m_collected);
        }
    }

    /// <summary>
    /// Forces the uncollected state; it changes nothing if the coin is already uncollected.
    /// </summary>
    public void Reset ()
    {
        m_storedHasBeenCollected = false;
        RestoreState ();
    }
}
