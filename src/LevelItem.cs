/*
 * Drives one level slot on the world screen. Setup resolves the slot's level data from its scene
 * name and works out whether the slot is unlocked. An unlocked slot either shows its saved
 * progress or, the first time it is seen, runs UnlockAnimation to fill the pipe and then records
 * that it was shown. Clicks and pointer-downs on an unlocked slot open the pre-level bar, which
 * marks the slot selected through SetSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class LevelItem : MonoBehaviour, IPointerDownHandler {


    public Image m_levelFillImage;
    public Image m_levelOutlineImage;
    public LevelItemPineapples m_pineapples;
    public string m_sceneName;
    public Color m_levelUnlockedColor;
    public bool m_unlockedByDefault;
    public GameObject m_completedNoDeathObj;

    private bool m_unlocked;

    public LevelSelectPipePiece m_pipePiece;

    public GameObject[] m_additionalPipePieces;
    public GameObject[] m_dottedLines;

    private PreLevelBar m_preLevelBar;

    /// <summary>
    /// Empty until Setup finds the scene in the level database; EndGameVolcano and LevelSelectSetup
    /// read it.
    /// </summary>
    private LevelData? m_levelData;
    public bool Unlocked
    {
        get
        {
            return m_unlocked;
        }
    }

    public LevelData? LevelData
    {
        get
        {
            return m_levelData;
        }
    }

    private WorldScrollViewSnapper m_scrollViewSnapper;

    public GameObject m_selectedHand;
    public Animator m_selectedAnimator;

    private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
    /// <summary>
    /// Added to the pipe fill each frame: from 0, steps of 0.09 give 0.99 after 11 frames, so the
    /// fill passes 1 on the twelfth.
    /// </summary>
    private float m_waterFillSpeed = 0.09f;

    public SFXPlayer m_waterFillSFX;

    public GamblingItem m_gamblingItem;

    public bool m_showReviewPromptWhenUnlocked;

    public MiniGameButton m_miniGameButton;

    public void Setup(bool unlocked, PreLevelBar preLevelBar)
    {
        m_preLevelBar = preLevelBar;

        // With no scene name or no matching level data, the slot is left as laid out in the scene.
        if (!string.IsNullOrEmpty(m_sceneName))
        {
            m_levelData = LevelDatabase.instance.GetLevelDataForScene(m_sceneName);
            if (m_levelData.HasValue)
            {
                // The level that LoadLevel or NextLevel set as the focus becomes the selected
                // slot.
                if (m_sceneName.Equals(ScreenManager.m_focusLevelOnStart))
                {
                    PreLevelBar.SetLevelItemSelected(this);
                }

                LevelData.PlayerProfileLevelData playerProfileData = m_levelData.Value.PlayerProfileData;
                // m_unlockedByDefault lets a slot unlock without a completed previous level.
                m_unlocked = unlocked || m_unlockedByDefault;

                // Only the first level of a world looks up the scroll snapper, which
                // UnlockAnimation uses to scroll right.
                if (m_levelData.Value.LevelNumber == 1)
                {
                    m_scrollViewSnapper = FindObjectOfType<WorldScrollViewSnapper>();
                }

                if (m_unlocked)
                {
                    // Sprites follow the thresholds 1, 2 and exactly 3; with 2 pineapples, the
                    // first two icons switch to collected.
                    if (playerProfileData.PineapplesCollected >= 1)
                    {
                        m_pineapples.m_pineapple1.sprite = m_pineapples.m_pineappleCollected;
                    }
                    if (playerProfileData.PineapplesCollected >= 2)
                    {
                        m_pineapples.m_pineapple2.sprite = m_pineapples.m_pineappleCollected;
                    }
                    if (playerProfileData.PineapplesCollected == 3)
                    {
                        m_pineapples.m_pineapple3.sprite = m_pineapples.m_pineappleCollected;
                    }
                    if (playerProfileData.LevelCompletedNoDeath)
                    {
                        m_completedNoDeathObj.SetActive(true);
                    }

                    if (m_gamblingItem != null)
                    {
                        m_gamblingItem.SetUnlocked();
                    }

                    if (m_miniGameButton != null)
                    {
                        m_miniGameButton.Unlock();
                    }

                    // A level already notified on the world screen gets full pipes at once.
                    // Otherwise the unlock animation plays and then records the notification, so
                    // it runs only once per level.
                    if (GameDataManager.instance.GetWorldScreenNotifiedLevel(m_sceneName))
                    {
                        if (m_pipePiece != null)
                        {
                            m_pipePiece.m_waterImage.fillAmount = 1f;
                            if (m_pipePiece.m_waterImage1 != null)
                            {
                                m_pipePiece.m_waterImage1.fillAmount = 1f;
                            }
                        }
                        SetupLevelUnlockDetails();
                    }
                    else
                    {
                        // Coroutines cannot start on an inactive object, so an inactive slot skips
                        // the animation and stays unnotified until a later Setup.
                        if (this.isActiveAndEnabled)
                        {
                            StartCoroutine(UnlockAnimation());
                        }
                    }
                }
                else
                {
                    SetEnabled(false);
                }
            }
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        if (m_pipePiece != null)
        {
            m_pipePiece.gameObject.SetActive(isEnabled);
            m_pipePiece.m_waterImage.gameObject.SetActive(isEnabled);
            if (m_pipePiece.m_waterImage1 != null)
            {
                m_pipePiece.m_waterImage1.gameObject.SetActive(isEnabled);
            }
        }
        // Dotted lines are the inverse of the other pieces: they are visible only when the slot is
        // disabled.
        for(int i = 0; i < m_dottedLines.Length; ++i)
        {
            m_dottedLines[i].SetActive(!isEnabled);
        }
        m_levelOutlineImage.enabled = isEnabled;
        m_levelFillImage.enabled = isEnabled;

        for (int i = 0; i < m_additionalPipePieces.Length; ++i)
        {
            m_additionalPipePieces[i].gameObject.SetActive(isEnabled);
        }
    }

    private void SetupLevelUnlockDetails()
    {       
        if (m_levelData.HasValue)
        {
            // The pineapple row appears only for completed levels; unlocked but unplayed levels
            // show only the unlocked colour.
            if (m_levelData.Value.PlayerProfileData.LevelCompleted)
            {
                m_pineapples.gameObject.SetActive(true);
            }
        }

        m_levelFillImage.color = m_levelUnlockedColor;
    }

    IEnumerator UnlockAnimation()
    {
        VOManager.instance.PlayLevelUnlockedVO();
        if (m_pipePiece != null)
        {
            // Waits a second, then fills the main water image and, if present, the second one
            // after it.
            yield return new WaitForSeconds(1f);
            m_waterFillSFX.PlayClip();
            while (m_pipePiece.m_waterImage.fillAmount < 1f)
            {
                m_pipePiece.m_waterImage.fillAmount += m_waterFillSpeed;
                yield return waitForEndOfFrame;
            }

            if (m_pipePiece.m_waterImage1 != null)
            {
                while (m_pipePiece.m_waterImage1.fillAmount < 1f)
                {
                    m_pipePiece.m_waterImage1.fillAmount += m_waterFillSpeed;
                    yield return waitForEndOfFrame;
                }
            }
        }

        // On the first level of any world but Tropical, the snapper scrolls right once the pipe is
        // full.
        if (m_levelData.Value.LevelNumber == 1)
        {
            if (m_levelData.Value.LevelTheme != LevelTheme.Tropical
                && m_scrollViewSnapper != null)
            {
                m_scrollViewSnapper.RightArrowClicked();
            }
        }

        SetupLevelUnlockDetails();
        GameDataManager.instance.SetWorldScreenNotifiedLevel(m_sceneName);
        PreLevelBar.SetLevelItemSelected(this);

        // For slots flagged for it, the review popup opens one second after the unlock.
        if (m_showReviewPromptWhenUnlocked)
        {
            yield return new WaitForSeconds(1f);
            ScreenManager.instance.m_reviewScreenController.OpenPopup();
        }
    }

    public void Clicked()
    {
        if (m_unlocked)
        {
            m_preLevelBar.PopulatePreLevelBar(m_levelData, m_sceneName, this);
        }
    }

    /// <summary>
    /// Selecting enables the animator and starts the throb; deselecting only cross-fades to the
    /// default state and leaves the animator on until TurnOfAnimator.
    /// </summary>
    public void SetSelected(bool selected)
    {
        if (selected)
        {
            m_selectedAnimator.enabled = selected;
            m_selectedAnimator.CrossFade("PipeSlowThrob", 0f);
        }
        else
        {
            m_selectedAnimator.CrossFade("PipeDefault", 0f);
        }
        m_selectedHand.SetActive(selected);
    }

    public void TurnOfAnimator()
    {
        m_selectedAnimator.enabled = false;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        Clicked();
    }
}
