/*
 * Runs the level-complete screen. On enable it stops the background track, shows the level number,
 * splits the coin total into the amount before this level and this level's coins, and plays the
 * completion voice-over. ProgessSensitiveAnimations starts a coroutine that stamps each earned
 * reward and then counts the level coins into the total. Update starts the end music once the
 * voice-over has finished, and the buttons restart the level or load the next one in the same
 * world.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class LevelEndScreenController : MonoBehaviour
{
    public Animator m_screenAnimator;
    public GameObject m_goldPineapple;
    public Animator m_goldPineappleStampAnim;
    public SFXPlayer m_pineappleSFX;
    public GameObject m_goldPineapple1;
    public Animator m_goldPineapple1StampAnim;
    public SFXPlayer m_pineappleSFX1;
    public GameObject m_goldPineapple2;
    public Animator m_goldPineapple2StampAnim;
    public SFXPlayer m_pineappleSFX2;
    public GameObject m_presentFilled;
    public Animator m_presentFilledStampAnim;
    public Image m_presentUnfilled;
    public GameObject m_noDeathStarFilled;
    public Animator m_noDeathStarFilledStampAnimation;
    public Image m_noDeathStarUnfilledImage;
    public SFXPlayer m_starSFX;
    public Text m_levelNumberText;

    /// <summary>
    /// Empty when the active scene is not in the level database; then the level label is left as
    /// is, no present shows and NextLevel does nothing.
    /// </summary>
    private LevelData? m_currentlevelData;

    public Text m_totalCoinsText;
    /// <summary>
    /// Displayed coin values, moved in steps of 10 by the coroutine: the level value counts down to
    /// 0 while the total counts up to GameDataManager's total.
    /// </summary>
    private int m_coinTextValue;
    public Text m_totalLevelCoinsText;
    private int m_coinLevelTextValue;

    private WaitForSeconds m_waitForQuarterSec = new WaitForSeconds(0.25f);
    private WaitForSeconds m_waitFor1Sec = new WaitForSeconds(1f);
    private WaitForSeconds m_waitForTenthSec = new WaitForSeconds(0.1f);

    /// <summary>
    /// Each builder holds the text of one coin label; the coroutine swaps the old number for the
    /// new one with Replace.
    /// </summary>
    private StringBuilder m_totalCoinsBuilder = new StringBuilder();
    private StringBuilder m_levelCoinsBuilder = new StringBuilder();

    public Image m_pineappleNonfilled0Image;
    public Image m_pineappleNonfilled1Image;
    public Image m_pineappleNonfilled2Image;
    public SFXPlayer m_coinSFX;

    private bool m_hasBonusGame;

    private bool m_playingMusic;

    public Text m_twitterShareRewardText;
    public TwitterRewardScreen m_twitterRewardScreen;

    public void OnEnable()
    {
        AudioManager.instance.StopBGTrack();
        m_playingMusic = false;

        m_currentlevelData = LevelDatabase.instance.GetLevelDataForActiveScene();
        if (m_currentlevelData.HasValue)
        {
            m_levelNumberText.text = LocalisationSystem.Instance.GetText("LABEL_LEVEL") + " " + m_currentlevelData.Value.LevelNumber;
        }

        // TotalCoins already includes this level's coins, so the total label starts at the
        // pre-level amount; for example, a total of 500 with 40 collected shows 460 and 40.
        m_coinTextValue = GameDataManager.instance.TotalCoins - LevelController.instance.CoinsCollected;
        m_totalCoinsBuilder.Append(m_coinTextValue.ToString());
        m_totalCoinsText.text = m_totalCoinsBuilder.ToString();
        m_coinLevelTextValue = LevelController.instance.CoinsCollected;
        m_levelCoinsBuilder.Append(m_coinLevelTextValue.ToString());
        m_totalLevelCoinsText.text = m_levelCoinsBuilder.ToString();

        VOManager.instance.PlayLevelCompleteVO();

        bool hasBonusGame = HasBonusGame();
        // The present's stamp and its unfilled outline are shown only for levels with a bonus
        // game.
        m_presentFilledStampAnim.gameObject.SetActive(hasBonusGame);
        m_presentUnfilled.gameObject.SetActive(hasBonusGame);

        m_twitterShareRewardText.gameObject.SetActive(!GameDataManager.instance.GetHasTwitterShared());
        m_twitterShareRewardText.text = "+" + TwitterManager.instance.m_shareReward;
    }
    
    /// <summary>
    /// A scene with no level data has no bonus game.
    /// </summary>
    private bool HasBonusGame()
    {
        // An EndLevelScene of "NormalFinish" counts as no bonus game, as does an empty one.
        bool hasBonusGame = m_currentlevelData.HasValue && !string.IsNullOrEmpty(m_currentlevelData.Value.EndLevelScene);
        if (hasBonusGame)
        {
            hasBonusGame = !m_currentlevelData.Value.EndLevelScene.Equals("NormalFinish");
        }

        return hasBonusGame;
    }

    public void ProgessSensitiveAnimations()
    {
        StartCoroutine(ProgressStampAnimations());
    }

    /// <summary>
    /// Stamps each earned item in turn, 0.25 s apart, then counts the level coins into the
    /// total.
    /// </summary>
    IEnumerator ProgressStampAnimations()
    {
        yield return m_waitForQuarterSec;

        // Pineapple stamps use the thresholds 1, 2 and exactly 3, so 2 pineapples stamps the first
        // two and skips the third; each unfilled icon is hidden a quarter second after its stamp
        // starts.
        if (LevelController.instance.TotalPineapplesCollected >= 1)
        {
            m_goldPineapple.SetActive(true);
            m_goldPineappleStampAnim.enabled = true;
            m_pineappleSFX.PlayClip();
            yield return m_waitForQuarterSec;
            m_pineappleNonfilled0Image.enabled = false;
        }

        if (LevelController.instance.TotalPineapplesCollected >= 2)
        {
            m_goldPineapple1.SetActive(true);
            m_goldPineapple1StampAnim.enabled = true;
            m_pineappleSFX1.PlayClip();
            yield return m_waitForQuarterSec;
            m_pineappleNonfilled1Image.enabled = false;
        }

        if (LevelController.instance.TotalPineapplesCollected == 3)
        {
            m_goldPineapple2.SetActive(true);
            m_goldPineapple2StampAnim.enabled = true;
            m_pineappleSFX2.PlayClip();
            yield return m_waitForQuarterSec;
            m_pineappleNonfilled2Image.enabled = false;
        }

        if (LevelController.instance.PrizeCollected)
        {
            m_presentFilled.SetActive(true);
            m_presentFilledStampAnim.enabled = true;
            yield return m_waitForQuarterSec;
            m_presentUnfilled.enabled = false;
        }

        // The no-death star is earned when no checkpoint was used; its unfilled image hides at
        // once, before the wait.
        if (!CheckpointManager.instance.PlayerHasUsedCheckpoint)
        {
            m_noDeathStarFilled.SetActive(true);
            m_noDeathStarFilledStampAnimation.enabled = true;
            m_noDeathStarUnfilledImage.enabled = false;
            m_starSFX.PlayClip();
            yield return m_waitForQuarterSec;
        }

        m_screenAnimator.CrossFade("AnimateIn2", 0f);
        yield return m_waitFor1Sec;

        // Each 0.1 s tick moves up to 10 coins. With 25 level coins the label reads 15, 5, then 0,
        // while the total rises by 10 per tick and is clamped to GameDataManager's total, so it
        // ends exactly there.
        while (m_coinLevelTextValue > 0)
        {
            m_coinLevelTextValue -= 10;
            if (m_coinLevelTextValue < 0)
            {
                m_coinLevelTextValue = 0;
            }
            // Replace finds the number now shown and swaps it for the new one, keeping the builder
            // and the label in step.
            m_levelCoinsBuilder.Replace(m_totalLevelCoinsText.text, m_coinLevelTextValue.ToString());
            m_totalLevelCoinsText.text = m_levelCoinsBuilder.ToString();

            m_coinTextValue += 10;
            if (m_coinTextValue > GameDataManager.instance.TotalCoins)
            {
                m_coinTextValue = GameDataManager.instance.TotalCoins;
            }
            m_totalCoinsBuilder.Replace(m_totalCoinsText.text, m_coinTextValue.ToString());
            m_totalCoinsText.text = m_totalCoinsBuilder.ToString();
            
            m_coinSFX.PlayClip();

            yield return m_waitForTenthSec;
        }
    }

    public void RestartLevel()
    {
        AudioManager.instance.PlayRetrySFX();
        LevelController.instance.RestartLevel();
    }

    public void NextLevel()
    {
        if (m_currentlevelData.HasValue)
        {
            // Looks up the next level number in this world's order; the last level of a world has
            // no entry, so nothing is loaded.
            Dictionary<int, string> levelOrder = LevelDatabase.instance.GetWorldLevelOrder(m_currentlevelData.Value.LevelTheme);
            string nextSceneName = string.Empty;
            if (levelOrder.TryGetValue(m_currentlevelData.Value.LevelNumber + 1, out nextSceneName))
            {
                // Before loading, StaticClassesController is reset, and the next level is recorded
                // both as the focus level and as the last level played.
                StaticClassesController.Reset();
                ScreenManager.m_focusLevelOnStart = nextSceneName;
                GameDataManager.instance.SetLastLevelPlayed(nextSceneName);

                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextSceneName);
            }
        }
    }

    void Update()
    {
        // The end music waits for the voice-over started in OnEnable to finish and then starts
        // once; OnEnable clears the flag so it plays again each time the screen is shown.
        if (!m_playingMusic)
        {
            if (!VOManager.instance.VOPlaying())
            {
                AudioManager.instance.PlayBGMTrack("end_of_level");
                m_playingMusic = true;
            }
        }
    }
}
