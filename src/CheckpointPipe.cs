/*
 * Marks itself as the active checkpoint the first time the player is inside its detector: the
 * player smiles, sound and a voice line play, the flag animation runs and CheckpointManager stores
 * every object's state. That happens only once per pipe. Start picks the Christmas animator for
 * that theme. The pipe deactivates itself once the player is launched from a cannon.
 */
using UnityEngine;

public class CheckpointPipe : PipeBase {

    public TiplerDetector m_tiplerEnterDetector;
    public GameObject m_restorePosition;

    private bool m_hasChecked = false;

    public SFXPlayer m_sfx;

	public Animator m_checkedAnimator;
	public Animator m_normalAnimator;
	public Animator m_christmasAnimator;

	void Start()
	{
		// Whatever is assigned to m_checkedAnimator in the scene is overwritten here.
		m_checkedAnimator = m_normalAnimator;

		var theme = LevelDatabase.instance.GetLevelDataForActiveScene().Value.LevelTheme;
		if (theme == LevelTheme.Christmas)
		{
			m_checkedAnimator = m_christmasAnimator;
			m_christmasAnimator.gameObject.SetActive(true);
			m_normalAnimator.gameObject.SetActive(false);
		}
	}

	void Update ()
    {
        if (!m_hasChecked && m_tiplerEnterDetector.TiplerInside)
        {
			TiplerVisual.instance.Smile();

            m_sfx.PlayClip(false);
            m_hasChecked = true;
            CheckpointManager.instance.SetCheckpoint (this);
            VOManager.instance.PlayGeneralVO();
            m_checkedAnimator.CrossFade("FlagChecked", 0);
        }

        if (TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
        {
            gameObject.SetActive(false);
        }
	}
}
