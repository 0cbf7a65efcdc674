/*
 * Gates the mini game behind unlocking and a daily attempt count. Unlocking refreshes the 24-hour
 * window and the island visuals; each click spends one attempt and loads the "MiniGame" scene
 * through the pre-level bar.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MiniGameButton : MonoBehaviour
{
    public Button m_button;
    public Text m_text;

    private PreLevelBar m_preLevelBar;

    private DateTime m_rechargeTime;

    public GameObject m_lockedObj;
    public GameObject m_unlockObj;
    public GameObject m_readyObj;
    public GameObject m_readyIslandObj;
    public GameObject m_notReadIslandObj;

    private bool m_locked = true;

    public void Unlock()
    {
        m_locked = false;
        m_lockedObj.SetActive(false);
        UpdateStatus();
    }
    public void Start()
    {
        m_preLevelBar = FindObjectOfType<PreLevelBar>();
    }

    private void UpdateStatus()
    {
        m_rechargeTime = GameDataManager.instance.GetMiniGamePlayedTime();
        // Once the stored time has passed, attempts reset to 3 and the next reset is set 24 hours
        // from now.
        if (DateTime.Now > m_rechargeTime)
        {
            GameDataManager.instance.SetMiniGamePlayedTime(DateTime.Now.AddHours(24));
            GameDataManager.instance.SetMiniGameAttempt(3);
        }

        // The island switches to ready only when attempts remain and the button is unlocked.
        if (GameDataManager.instance.GetMiniGameAttempts() > 0 && !m_locked)
        {
            m_readyIslandObj.SetActive(true);
            m_notReadIslandObj.SetActive(false);
        }
    }

    public void Update()
    {
    }

    public void Clicked()
    {
        if (!m_locked)
        {
            int attempts = GameDataManager.instance.GetMiniGameAttempts();
            if (attempts > 0)
            {
                // The attempt is spent before the load begins.
                GameDataManager.instance.SetMiniGameAttempt(attempts - 1);
                m_preLevelBar.LoadLevel("MiniGame");
            }
        }
    }
}
