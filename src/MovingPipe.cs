/*
 * A pipe that becomes active when the player is within a box around it, optionally only after
 * being landed on. It deactivates when the player leaves unless a linked pipe still has the player
 * in range. Linked pipes are flagged active or inactive along with it, and its sound follows the
 * active state. Subclasses read m_isActive to move. Active state, position and landed flag are
 * saved and restored through the checkpoint manager.
 */
using UnityEngine;

public class MovingPipe : PipeBase, iCheckpointRestoreable
{
	protected bool m_isActive;
	public bool m_activateWhenLandedOn;
	bool m_hasBeenLandedOn;

	public float m_speed = 10;

	/// <summary>
	/// Set by linked pipes; while true it forces this pipe active every frame.
	/// </summary>
	bool m_sibilingActive;
	/// <summary>
	/// Half-extents of the activation box: x and y distances to the player are each compared
	/// against these.
	/// </summary>
	public Vector2 m_enableDistance;
	public MovingPipe[] m_linkedPipes;

	TiplerController m_tipler;

	public SFXPlayer m_sfx;

    public bool SibilingActive { set { m_sibilingActive = value; } }

	/// <summary>
	/// Position is saved in world space, and restores put the pipe back there.
	/// </summary>
	Vector3 m_storePosition = Vector3.zero;
	bool m_storeActiveState;
	bool m_storeHasLandedOn;

    public virtual void Start()
	{
		m_tipler = TiplerController.instance;
		SetSFX();
	}

	public void OnEnable()
	{
		CheckpointManager.AddCheckpointRestoreable(this);
	}

	public override void Awake()
	{
		base.Awake();
	    // Snapshots the starting state and position so a restore before any checkpoint returns
	    // here.
	    StoreState();
	}

	public virtual void Update()
	{
		if(m_tipler != null)
		{
			// Activation happens once, on the frame the player first enters range and CanActivate
			// allows it; the linked pipes are flagged first.
			if(TiplerInsideActiveZone())
			{
				if(!m_isActive)
				{
					if(CanActivate())
					{
						foreach(MovingPipe pipe in m_linkedPipes)
						{
							pipe.SibilingActive = true;
						}
						m_isActive = true;
						m_sfx.PlayClip();
					}
				}
			}
			else
			{
				if(m_isActive)
				{
					// Stays on if any linked pipe still has the player in range, so a linked group
					// shuts off together only when the player has left all their zones.
					bool turnOff = true;

					foreach(MovingPipe pipe in m_linkedPipes)
					{
						if(pipe.TiplerInsideActiveZone())
						{
							turnOff = false;
							break;
						}
					}

					if(turnOff)
					{
						foreach(MovingPipe pipe in m_linkedPipes)
						{
							pipe.SibilingActive = false;
						}

						m_isActive = false;
						m_sfx.StopClip();
					}
				}
			}
		}

		// Applied after the distance checks, so a linked pipe's flag overrides a turn-off from
		// this frame's checks.
		if(m_sibilingActive)
		{
			m_isActive = true;
		}

		// Disable the gameobject and restore it is
		// very bad for Enemy Spawner overriding position
		// thus should only be executed after cannon been finished
		if(TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
		{
			this.gameObject.SetActive(false);
		}
	}

	public virtual void StoreState()
	{
		m_storeActiveState = m_isActive;
		// Saved with transform.position, so moves by subclasses are undone on restore.
		m_storePosition = this.transform.position;
		m_storeHasLandedOn = m_hasBeenLandedOn;
	}

	public virtual void RestoreState()
	{
		m_isActive = m_storeActiveState;
		this.transform.position = m_storePosition;
		m_hasBeenLandedOn = m_storeHasLandedOn;
		SetSFX();
	}

	void SetSFX()
	{
		if(m_isActive)
		{
			m_sfx.PlayClip();
		}
		else
		{
			m_sfx.StopClip();
		}
	}

	public bool TiplerInsideActiveZone()
	{
		// Example: half-extents (5, 3), pipe at (10, 0), player at (14, 2): differences 4 and 2
		// are both within range, so the player is inside.
		return Mathf.Abs(this.transform.position.x - m_tipler.transform.position.x) <= m_enableDistance.x && Mathf.Abs(this.transform.position.y - m_tipler.transform.position.y) <= m_enableDistance.y;
	}

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other))
		{
			// Records this as the pipe the player is touching.
			TiplerController.instance.MovingPipe = this;
		}
	}

	protected virtual void OnTriggerExit2D(Collider2D other)
	{
		if(PhysicHelper.ColliderIsTipler(other))
		{
			// Clears only if the player still points at this pipe, so leaving an older pipe after
			// entering a newer one leaves the newer one recorded.
			if(TiplerController.instance.MovingPipe == this)
			{
				TiplerController.instance.MovingPipe = null;
			}
		}
	}

	bool CanActivate()
	{
		// Without the landed-on option this always allows activation; with it, LandedOn must have
		// been called first.
		if(!m_activateWhenLandedOn || (m_activateWhenLandedOn && m_hasBeenLandedOn))
		{
			return true;
		}

		return false;
	}

	public void LandedOn()
	{
		m_hasBeenLandedOn = true;
	}
}
