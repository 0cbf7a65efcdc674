/*
 * Keeps static lists of checkpoint-restoreable objects in early, normal and late groups and drives
 * saving and restoring them. SetCheckpoint records the reached pipe and asks every registered
 * object to store its state. RestoreToCheckpoint runs a coroutine that restores the early group,
 * waits for the end of the frame, moves the player and camera to the spawn point, freezes time,
 * then restores the normal and late groups. After that the player restarts either after 1.5
 * seconds of real time, or at once when no checkpoint is set. The lists are static, so
 * registrations made before or after this instance exists still count, until Reset clears them.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CheckpointManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one other code reaches.
    /// </summary>
    public static CheckpointManager instance;

    private CheckpointPipe m_checkpoint;

    private CameraFollow m_cameraFollow;
    private bool m_hasCheckpoint = false;

    static List<iCheckpointRestoreable> m_earlyCheckpointRestoreables = new List<iCheckpointRestoreable>();

    static List<iCheckpointRestoreable> m_allCheckpointRestoreables = new List<iCheckpointRestoreable>();
    static List<iCheckpointRestoreable> m_lateCheckpointRestoreables = new List<iCheckpointRestoreable>();

	/// <summary>
	/// Real time is needed because scaled time stops while timeScale is 0 during the restore.
	/// </summary>
	private float m_restoreTime = 0;

    void Awake()
    {
        instance = this;
    }

    public static void AddCheckpointRestoreable(iCheckpointRestoreable restoreable)
    {
        if (!m_allCheckpointRestoreables.Contains(restoreable))
        {
            m_allCheckpointRestoreables.Add(restoreable);
        }
    }

    public static void RemoveCheckpointRestoreable(iCheckpointRestoreable restoreable)
    {
        if (m_allCheckpointRestoreables.Contains(restoreable))
        {
            m_allCheckpointRestoreables.Remove(restoreable);
        }
    }

    public static void AddLATECheckpointRestoreable(iCheckpointRestoreable restoreable)
    {
        if (!m_lateCheckpointRestoreables.Contains(restoreable))
        {
            m_lateCheckpointRestoreables.Add(restoreable);
        }
    }

    public static void RemoveLATECheckpointRestoreable(iCheckpointRestoreable restoreable)
    {
        if (m_lateCheckpointRestoreables.Contains(restoreable))
        {
            m_lateCheckpointRestoreables.Remove(restoreable);
        }
    }

	public static void AddEARLYCheckpointRestoreable(iCheckpointRestoreable restoreable)
	{
		if (!m_earlyCheckpointRestoreables.Contains(restoreable))
		{
			m_earlyCheckpointRestoreables.Add(restoreable);
		}
	}

	public static void RemoveEARLYCheckpointRestoreable(iCheckpointRestoreable restoreable)
	{
		if (m_earlyCheckpointRestoreables.Contains(restoreable))
		{
			m_earlyCheckpointRestoreables.Remove(restoreable);
		}
	}

    public void SetCheckpoint (CheckpointPipe checkpoint)
    {
        m_hasCheckpoint = true;
        m_checkpoint = checkpoint;
        // Every group stores at the same moment; only restoring is split by group.
        for (int index = 0; index < m_allCheckpointRestoreables.Count; index ++)
        {
            m_allCheckpointRestoreables[index].StoreState();
        }
        for (int index = 0; index < m_lateCheckpointRestoreables.Count; index ++)
        {
            m_lateCheckpointRestoreables[index].StoreState();
        }
		for (int index = 0; index < m_earlyCheckpointRestoreables.Count; index ++)
		{
			m_earlyCheckpointRestoreables[index].StoreState();
		}
    }

    public bool HasCheckpoint()
    {
        return m_hasCheckpoint;
    }

    public void RestoreToCheckpoint()
    {
		StartCoroutine(RestoreCheckPoint());
    }

	public Vector3 GetSpawnPos()
	{
		Vector3 startPos = TiplerController.instance.StartPosition;
		// With no checkpoint reached, the spawn point is the player's start position.
		if (m_checkpoint != null)
		{
			startPos = m_checkpoint.m_restorePosition.transform.position;
		}
		return startPos;
	}

	IEnumerator RestoreCheckPoint()
	{
		for (int index = 0; index < m_earlyCheckpointRestoreables.Count; index ++)
		{
			m_earlyCheckpointRestoreables[index].RestoreState();
		}

		// This wait puts the early group's restore one frame ahead of the player, camera and other
		// groups.
		yield return new WaitForEndOfFrame();

		// Make sure we have shown the player this tut again after the upgrade screen.
		m_playerHasUsedCheckpoint = true;

		TiplerController.instance.enabled = false;

		Vector3 spawnPos = GetSpawnPos();

		TiplerController.instance.transform.position = spawnPos;

		m_cameraFollow = FindObjectOfType<CameraFollow>();
        var chaseWater = FindObjectOfType<ChaseWater>();

        // With rising water present, the camera keeps its x and only follows the spawn height.
        if (chaseWater == null)
        {
            m_cameraFollow.transform.position = new Vector3(spawnPos.x, spawnPos.y, m_cameraFollow.transform.position.z);
        }
        else
        {
            m_cameraFollow.transform.position = new Vector3(m_cameraFollow.transform.position.x, spawnPos.y, m_cameraFollow.transform.position.z);
        }
    
		m_cameraFollow.enabled = false;
		// Freezes scaled time for the rest of the restore; StartTipler sets it back to 1.
		Time.timeScale = 0;

		m_restoreTime = Time.realtimeSinceStartup;
		
		for (int index = 0; index < m_allCheckpointRestoreables.Count; index ++)
        {
            m_allCheckpointRestoreables[index].RestoreState();
        }
		
		for (int index = 0; index < m_lateCheckpointRestoreables.Count; index ++)
		{
			m_lateCheckpointRestoreables[index].RestoreState();
		}
		
		// Resuming at a checkpoint waits 1.5 seconds of real time, while a restart from the level
		// start resumes immediately.
		if (m_checkpoint != null)
		{
			StartCoroutine(StartTiplerAfterDelay());
		}
		else
		{
		 	StartTipler();
		}

		// With no checkpoint this is a full restart, so the used-checkpoint flag just set is
		// cleared again and non-persistent achievement progress is reset.
		if (m_checkpoint == null)
		{
			OnLevelStartReset();
			AchievementSystem.instance.ResetNonPersistentAchievementProgress();
		}
	}

    IEnumerator StartTiplerAfterDelay()
    {
        // Polled every frame end against real time; a restore at 100.0 seconds resumes on the
        // first frame end at or after 101.5.
        while (Time.realtimeSinceStartup - m_restoreTime < 1.5)
		{
			yield return new WaitForEndOfFrame();
		}

		StartTipler();
    }

	void StartTipler()
	{
		TiplerController.instance.enabled = true;
		m_cameraFollow.enabled = true;
		
		// If the level was paused meanwhile, time stays frozen.
		if (LevelController.instance.LevelState != LevelController.LevelStates.Paused)
		{
			Time.timeScale = 1;
		}
	}

	private static bool m_playerHasUsedCheckpoint = false;
	public bool PlayerHasUsedCheckpoint { get { return m_playerHasUsedCheckpoint; } }

	/// <summary>
	/// Registrations are dropped, so objects count again only after they re-register, such as in
	/// OnEnable.
	/// </summary>
	public static void Reset()
	{
		m_allCheckpointRestoreables.Clear();
		m_lateCheckpointRestoreables.Clear();
		m_earlyCheckpointRestoreables.Clear();
		
		OnLevelStartReset();
	}

	public static void OnLevelStartReset()
	{
		m_playerHasUsedCheckpoint = false;
	}
}
