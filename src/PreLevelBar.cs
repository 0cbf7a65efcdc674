/*
 * Shows the slide-in bar for the selected level slot, with level number, pineapples, no-death
 * star, death count and present state, and starts the level on Play. Selection is static and
 * shared, so one slot is highlighted at a time, and a static flag stops a second load once one has
 * begun.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class PreLevelBar : MonoBehaviour {


    public Animator m_animator;

    public Text m_levelNumberText;

    public GameObject m_pineappleCollected1;
    public GameObject m_pineappleCollected2;
    public GameObject m_pineappleCollected3;
    public GameObject m_starCollected;
    public Image m_starUnCollected;
    public GameObject m_presentObj;
    public Image m_presentUncollected;
    public GameObject m_presentCollectedObj;

    public Text m_ripNumberText;

    private string m_sceneName;

    /// <summary>
    /// Static, so it holds across instances; Awake clears it when a scene with a bar loads.
    /// </summary>
    static bool m_levelIsLoading;

    public string SceneName
    {
        get
        {
            return m_sceneName;
        }
    }

    private ScreenTransitionImageEffect m_transitionEffect;

    public SFXPlayer m_tappedSFX;
    public SFXPlayer m_playLevelSFX;
    public SFXPlayer m_closeSFX;

    private void Awake()
    {
        m_levelIsLoading = false;
        m_transitionEffect = FindObjectOfType<ScreenTransitionImageEffect>();
    }

    public void PopulatePreLevelBar(LevelData? data, string sceneName, LevelItem item)
    {
        if (data.HasValue)
        {
            m_tappedSFX.PlayClip();

            SetLevelItemSelected(item);

            this.m_sceneName = sceneName;
            m_levelNumberText.text = LocalisationSystem.Instance.GetText("LABEL_LEVEL") + " " + data.Value.LevelNumber;

            LevelData.PlayerProfileLevelData playerProfileData = data.Value.PlayerProfileData;
            // Icons follow the thresholds 1, 2 and exactly 3, matching LevelItem.
            m_pineappleCollected1.SetActive(playerProfileData.PineapplesCollected >= 1);
            m_pineappleCollected2.SetActive(playerProfileData.PineapplesCollected >= 2);
            m_pineappleCollected3.SetActive(playerProfileData.PineapplesCollected == 3);
            m_starCollected.SetActive(playerProfileData.LevelCompletedNoDeath);
            m_starUnCollected.enabled = !playerProfileData.LevelCompletedNoDeath;

            m_ripNumberText.text = GameDataManager.instance.GetLevelDeathCount(sceneName).ToString();

            // An empty EndLevelScene or "NormalFinish" means no bonus game, which hides the
            // present entirely.
            bool hasBonusGame = !string.IsNullOrEmpty(data.Value.EndLevelScene);
            if (hasBonusGame)
            {
                hasBonusGame = !data.Value.EndLevelScene.Equals("NormalFinish");
            }
            
            bool prizeCollected = GameDataManager.instance.GetPrizeCollected(sceneName);

            m_presentObj.SetActive(hasBonusGame);
            // With a bonus game, exactly one of the uncollected image and the collected object is
            // visible.
            m_presentUncollected.enabled = hasBonusGame && !prizeCollected;
            m_presentCollectedObj.SetActive(hasBonusGame && prizeCollected);

            ShowBar();
        }
    }

    private void ShowBar()
    {
        AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        // Does nothing if the bar is already in the slide-in state. Otherwise the slide-in starts
        // at the mirror point of the current state, so a slide-out 0.3 of the way through starts
        // the slide-in at 0.7 and the bar reverses from where it is; a finished state, with
        // normalizedTime over 1, starts from 0.
        if (!stateInfo.IsName("PreLevelBarSlideIn"))
        {
            float timeOffset = 1f - stateInfo.normalizedTime;
            if (stateInfo.normalizedTime > 1f)
            {
                timeOffset = 0f;
            }

            m_animator.CrossFade("PreLevelBarSlideIn", 0f, 0, timeOffset);
        }
    }

    public void HideBar()
    {
        AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        // Only a bar in the slide-in state can be hidden; the same mirroring keeps the slide-out
        // from jumping.
        if (stateInfo.IsName("PreLevelBarSlideIn"))
        {
            m_closeSFX.PlayClip();
            float timeOffset = 1f - stateInfo.normalizedTime;
            if (stateInfo.normalizedTime > 1f)
            {
                timeOffset = 0f;
            }
            m_animator.CrossFade("PreLevelBarSlideOut", 0f, 0, timeOffset);
        }
    }

    public void InstantHideBar()
    {
        // An offset of 1 jumps straight to the end of the slide-out.
        m_animator.CrossFade("PreLevelBarSlideOut", 0f, 0, 1f);
    }

    public void PlayClicked()
    {
        // Infinite lives bypass the life count; otherwise zero lives opens the out-of-lives
        // screen.
        if (GameDataManager.instance.GetLives() > 0
            || GameDataManager.instance.GetHasInfiniteLives())
        {
            LoadLevel(m_sceneName);
        }
        else
        {
            ScreenManager.instance.m_outOfLivesScreen.Show();
        }
    }

    public void LoadLevel(string level)
    {
        // The first call wins; later calls are ignored until a new scene's Awake clears the flag.
        if (!m_levelIsLoading)
        {
            m_playLevelSFX.PlayClip();
            m_levelIsLoading = true;
            ScreenManager.m_focusLevelOnStart = level;
            GameDataManager.instance.SetLastLevelPlayed(level);
            AudioManager.instance.FadeOutBGMTrack(4f);
            m_transitionEffect.CloseAndChangeScene(level);
        }
    }

    static LevelItem m_selectedLevelItem = null;

    /// <summary>
    /// Deselects the previous slot, selects the new one and saves it as last played; selecting the
    /// same slot again does nothing.
    /// </summary>
    public static void SetLevelItemSelected(LevelItem item)
    {
        if (item != m_selectedLevelItem)
        {
            if (m_selectedLevelItem != null)
            {
                
                m_selectedLevelItem.SetSelected(false);
            }
            m_selectedLevelItem = item;
            m_selectedLevelItem.SetSelected(true);

            GameDataManager.instance.SetLastLevelPlayed(item.m_sceneName);
        }
    }
}
