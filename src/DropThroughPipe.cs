/*
 * A pipe the player can smash by butt-bombing into its trigger. The pipe's collider then stops
 * blocking, so the player drops through. The intact sprite is swapped for the broken one, and
 * particles, camera shake, voice chance, a stat, a sound and, when the iOS haptic controller
 * exists, a heavy impact play. The smashed flag is snapshotted in Awake and on checkpoint store,
 * and restored along with the matching sprites and collider.
 */
using UnityEngine;


public class DropThroughPipe : PipeBase, iCheckpointRestoreable
{
	public GameObject m_normalSprite;
	public GameObject m_brokenSprite;
	public ParticleSystem[] m_particleSystems;

	bool m_hasSmashed; 

	public SFXPlayer m_smashSFX;

	bool m_storedHasSmashed;

    public void OnEnable()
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
		if(!m_hasSmashed && PhysicHelper.ColliderIsTipler(other) && TiplerController.instance.IsButtBombing)
		{
			// The collider's object is turned off at once so this same contact can pass through.
			m_pipeCollider.gameObject.SetActive(false);
			m_hasSmashed = true;
			SetBroken(m_hasSmashed);

			for(int i = 0; i < m_particleSystems.Length; i++)
			{
				m_particleSystems[i].Play();
			}

            CameraShake.Instance.DoCameraShake(125, 10, 0.45f);

			VOManager.instance.PlayGeneralVO();
			StatSystem.StatEventHappened(StatEvent.SmashedPipe);
			m_smashSFX.PlayClip();

            if(iOSHapticController.instance != null)
            {
                iOSHapticController.instance.TriggerImpactHeavy();
            }

		}
	}

	/// <summary>
	/// Re-enables only the collider's object on exit; SetBroken has already disabled the collider
	/// component while smashed, so the pipe stays passable.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other))
		{
			m_pipeCollider.gameObject.SetActive(true);
		}
	}

	void SetBroken(bool broken)
	{
		m_normalSprite.SetActive(!broken);
		m_pipeCollider.enabled = !broken;
		m_brokenSprite.SetActive(broken);
	}

	public void StoreState()
	{
		m_storedHasSmashed = m_hasSmashed;
	}

	public void RestoreState()
	{
		// SetBroken runs on every restore, not only on change, so sprites and collider always
		// match the restored flag.
		m_hasSmashed = m_storedHasSmashed;
		SetBroken(m_hasSmashed);
	}
}
