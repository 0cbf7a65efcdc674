/*
 * Runs the reward sequence after a bonus game. stage1 takes the first prize from the pool and
 * saves it, fills the possible-prizes bar from what is left, and plays the gift burst. stage2
 * opens the present selection screen. A clicked present calls StartPresentOpeningSequence, and
 * later presents draw a random prize there. stage3, called from an animation, runs ScreenFlow to
 * reveal the prize and then either reopens the selection or ends the level. The prize fields and
 * the shown counter carry state between these steps, so the stages must run in that order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;

public class BonusGameWinFlow : MonoBehaviour 
{
    public GameObject[] m_confettiObjs;
    public GameObject m_present;
    public Image m_presentImage;
    public Animator m_animation;
    /// <summary>
    /// Hold the prize now being revealed. stage1 fills them with the first prize,
    /// StartPresentOpeningSequence overwrites them for each later present, and ScreenFlow reads
    /// them to choose which reveal panels to show.
    /// </summary>
    private int m_gold;
    private int m_hearts;
    private Costume m_costume;

    public GameObject m_costumeUI;
    public Text m_costumeNameText;
    public GameObject m_coinsUI;
    public Text m_coinsAmountText;
    public GameObject m_heartUI;
    public Text m_heartsAmountText;
    public GameObject[] m_endConfetti;
    public SFXPlayer m_giftBurstSFX;
    public SFXPlayer m_giftFartSFX;
    public Image m_costumeHeadImage;
    public GameObject m_presentParent;
    public GameObject m_presentParent1;
    public GameObject m_presentParent2;

    public GameObject[] m_presentOpenParticles;

    public SFXPlayer m_characterOpenSFX;
    public SFXPlayer m_coinOpenSFX;

    /// <summary>
    /// After stage1 this is the caller's own list, not a copy, so each ChoosePrize removal also
    /// shrinks the list the caller passed in.
    /// </summary>
    private List<Prize> m_possiblePrizes = new List<Prize>();

    public GameObject m_choosePresentScreen;

    public Button m_continueButton;

    public GameObject m_possiblePrizesBar;

    public GameObject m_internetErrorText;

    public SFXPlayer m_giftExplodeSFX;

    /// <summary>
    /// Trace: stage2 makes it 1 and the first present uses the stage1 prize. ScreenFlow raises it
    /// to 2 and then 3 as it reopens the screen, so the second and third presents draw random
    /// prizes. After the third reveal the value 3 ends the level.
    /// </summary>
    private int m_presentSelectShownAmount = 0;
    public int PresentSelectShownAmount { get { return m_presentSelectShownAmount; } }

    public BonusPrizeRow[] m_bonusPrizeRows; 

    public Button[] m_choosePresentButtons;
    private Sprite m_giftImage;
    /// <summary>
    /// Suffix for animator state names, set by the clicked button. PresentSqueeze relies on it
    /// still holding the color from StartPresentOpeningSequence.
    /// </summary>
    private string m_presentColor = string.Empty;

    public void stage1(List<Prize> prizes, GameObject buttPos, BonusGameWinCollider winCollider)
    {
        m_possiblePrizes = prizes;
        // The prize is taken before the bar is built, so the bar lists only prizes still left to
        // win. It is also saved at once, before any animation plays.
        Prize chosenPrize = ChoosePrize();
       

        m_gold = chosenPrize.m_coinPrize;
        m_costume = chosenPrize.m_costumePrize;
        m_hearts = chosenPrize.m_heartPrize;

        SavePrizeToProfile(chosenPrize);
        SetUpPossiblePrizeUI();

        for (int i = 0; i < m_confettiObjs.Length; i++)
        {
            m_confettiObjs[i].transform.position = buttPos.transform.position;
            m_confettiObjs[i].SetActive(true);
        }

        // waitBurst runs alongside the rest of this method, so SetupCostumePrize below runs
        // immediately rather than after the burst.
        StartCoroutine(waitBurst());

        SetupCostumePrize();
    }

    private void SetUpPossiblePrizeUI()
    {
        // Draws from a copy so that removals here leave the real pool alone, and each row removes
        // its pick so no prize appears twice. Each row shows one kind only, checked coins first,
        // then costume, then hearts, so a prize with both coins and a costume is shown as coins.
        List<Prize> tmpList = new List<Prize>(m_possiblePrizes);
        for (int i = 0; i < m_bonusPrizeRows.Length; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, tmpList.Count);
            Prize prize = tmpList[randomIndex];
            tmpList.RemoveAt(randomIndex);

            if (prize.m_coinPrize != 0)
            {
                m_bonusPrizeRows[i].m_coinText.transform.parent.gameObject.SetActive(true);
                m_bonusPrizeRows[i].m_coinText.text = prize.m_coinPrize.ToString();
            }
            else if (prize.m_costumePrize != Costume.None )
            {
                m_bonusPrizeRows[i].m_costumeImage.gameObject.SetActive(true);
                m_bonusPrizeRows[i].m_costumeImage.sprite = FindMiniHead(prize.m_costumePrize);
            }
            else if (prize.m_heartPrize != 0)
            {
                m_bonusPrizeRows[i].m_livesText.transform.parent.gameObject.SetActive(true);
                m_bonusPrizeRows[i].m_livesText.text = prize.m_heartPrize.ToString();
            }
        }
    }

    private Prize ChoosePrize(bool adPrize = false)
    {
        // An empty pool is only logged; nothing returns early here.
        if(m_possiblePrizes.Count == 0)
        {
            Debug.LogError("ERROR: Trying to get prize but we have non left");
        }

        // Without adPrize the first entry is always taken, so the free present's prize is the head
        // of the list in the caller's order. Ad presents pick at random: with 4 left,
        // Random.Range(0, 4) gives 0 to 3.
        int prizeIndex = 0;
       
        if (adPrize)
        {
            prizeIndex = UnityEngine.Random.Range(0, m_possiblePrizes.Count);
        }
        
        Prize prize = m_possiblePrizes[prizeIndex];
        m_possiblePrizes.RemoveAt(prizeIndex);

        return prize;
    }

    private void SetupCostumePrize()
    {
        Sprite[] mainSprites = AssetManager.instance.m_mainSprites;
        // Compares enum names as strings. For Costume.None the head image keeps whatever sprite it
        // had.
        if (m_costume.ToString() != Costume.None.ToString())
        {
            string costumeLookupName = CostumeKing.GetSpriteLookupName(m_costume);

            // Takes the first sprite in m_mainSprites whose name contains both this fragment and
            // the costume's lookup name. If none matches, the image sprite becomes null.
            string spriteFilename = "main_head_smile";
            Sprite costumespriteSelected = null;
            for (int i = 0; i < mainSprites.Length; i++)
            {
                Sprite spr = mainSprites[i];
                if (spr.name.Contains(spriteFilename) && spr.name.Contains(costumeLookupName))
                {
                    costumespriteSelected = spr;
                    break;
                }
            }

            m_costumeHeadImage.sprite = costumespriteSelected;
        }
    }

    private Sprite FindMiniHead(Costume costume)
    {
        Sprite[] mainSprites = AssetManager.instance.m_mainSprites;
        Sprite costumespriteSelected = null;

        if (costume.ToString() != Costume.None.ToString())
        {

            string costumeLookupName = CostumeKing.GetSpriteLookupName(costume);

            string spriteFilename = "miniHead";
            for (int i = 0; i < mainSprites.Length; i++)
            {
                Sprite spr = mainSprites[i];
                if (spr.name.Contains(spriteFilename) && spr.name.Contains(costumeLookupName))
                {
                    costumespriteSelected = spr;
                    break;
                }
            }
           
        }
        // Also reached for Costume.None, which logs and returns null.
        if (costumespriteSelected == null)
        {
            Debug.Log("ERROR: Couldnt find mini head for costume: " + costume);
        }
        return costumespriteSelected;
    }

    private IEnumerator waitBurst()
    {
        // Timing: the sound plays, then after 0.25 s the voice line and small shake fire. The
        // three present groups then appear 0.2 s apart, and at 0.65 s the GiftBurst state starts.
        m_giftFartSFX.PlayClip();
        yield return new WaitForSeconds(.25f);
        VOManager.instance.PlayBonusMonsterGiftVO();

        DoCameraShakeSmall();
        m_presentParent.SetActive(true);
        yield return new WaitForSeconds(.2f);
        m_presentParent1.SetActive(true);
        yield return new WaitForSeconds(.2f);
        m_presentParent2.SetActive(true);

        // A transition time of 0 switches state immediately.
        m_animation.CrossFade("GiftBurst", 0);
    }

    public void stage2()
    {
        m_presentParent.SetActive(false);
        m_presentParent1.SetActive(false);
        m_presentParent2.SetActive(false);

        // The screen is activated before the counter rises. BonusPresentButtons.OnEnable runs
        // during this activation and still sees the old value, which is 0 on the first opening.
        m_choosePresentScreen.SetActive(true);
        // Counts how many times the select screen has opened. BonusPresentButtons reads this to
        // require an ad after the first opening, and ScreenFlow stops offering presents once it
        // reaches 3.
        m_presentSelectShownAmount++;
    }

    public void StartPresentOpeningSequence(Sprite presentSprite, string color)
    {//When a present is clicked from present select screen

        m_choosePresentScreen.SetActive(false);

        // Only presents after the first get a fresh prize here; the first reveal uses the one
        // stage1 already saved. Passing adPrize true picks at random from what remains.
        if (m_presentSelectShownAmount > 1)
        {
            // A further present opens only after its ad, so its prize is chosen and saved here,
            // before the reveal.
            Prize p = ChoosePrize(true);

            m_gold = p.m_coinPrize;
            m_costume = p.m_costumePrize;
            m_hearts = p.m_heartPrize;

            SavePrizeToProfile(p);
            // Refreshes the large head image only. If m_costume is None, the previous head sprite
            // stays.
            SetupCostumePrize();
        }

        m_present.SetActive(true);
        m_giftImage = presentSprite;
        m_presentColor = color;

        // State names are built from the color, so color Blue plays PresentStampBlue. The animator
        // needs a state for each color the buttons use.
        m_animation.CrossFade("PresentStamp" + m_presentColor,0);
        m_giftBurstSFX.PlayClip();

    }

    public void PresentSqueeze()
    {//Called from animation event
        m_animation.CrossFade("PresentSqueeze" + m_presentColor, 0);
    }

    public void DoCameraShake()
    {//Called from animation event 
        // Arguments are magnitude, frequency and length in seconds. CameraShake ignores the
        // request while another shake is still running.
        CameraShake.Instance.DoCameraShake(125, 10, .3f);
    }
    public void DoCameraShakeSmall()
    {
        CameraShake.Instance.DoCameraShake(30, 10, .2f);
    }

   

    public void stage3()
    {//Gift burst anim has finished, open prize based of the one found earlier (called from stage2 anim)
        StartCoroutine(ScreenFlow());
    }

    private IEnumerator ScreenFlow()
    {
        // Returns the animator to its default state so the present animation stops before the
        // reveal.
        m_animation.CrossFade("New State", 0);
        m_present.gameObject.SetActive(false);
        // The present's transform position is treated as screen coordinates and mapped to world
        // space at z 0, where the burst particles are placed.
        Vector3 pos = Camera.main.ScreenToWorldPoint(m_present.transform.position);
        pos.z = 0;
        for (int i = 0; i < m_presentOpenParticles.Length; i++)
        {
            m_presentOpenParticles[i].transform.position = pos;
            m_presentOpenParticles[i].gameObject.SetActive(true);
        }

        // Reveal panels show in turn for whichever parts the prize has: costume for 3 s, coins for
        // 2 s, hearts for 2 s, then a 1 s pause. A costume-only prize takes 4 s in total.
        if (m_costume != Costume.None)
        {
            m_costumeNameText.text = LocalisationSystem.Instance.GetText(CostumeKing.GetDisplayLocalisationID(m_costume));

            m_costumeUI.gameObject.SetActive(true);
            m_characterOpenSFX.PlayClip();
            yield return new WaitForSeconds(3);
        }

        // Hidden even when no costume was shown, so a costume panel from an earlier present cannot
        // stay up.
        m_costumeUI.gameObject.SetActive(false);

        if (m_gold > 0)
        {
            m_coinsUI.gameObject.SetActive(true);
            m_coinsAmountText.text = m_gold.ToString();
            m_coinOpenSFX.PlayClip();
            yield return new WaitForSeconds(2);
        }

        if (m_hearts > 0)
        {
            m_heartUI.gameObject.SetActive(true);
            m_heartsAmountText.text = m_hearts.ToString();
            m_coinOpenSFX.PlayClip();
            yield return new WaitForSeconds(2);
        }

        yield return new WaitForSeconds(1);

        // Reopens the selection directly instead of through stage2, so the counter is raised here.
        // The screen is activated first, so the buttons' OnEnable sees at least 1 and asks for an
        // ad. Once the counter reaches 3, the flow closes and the level ends.
        if (m_presentSelectShownAmount < 3)
        {
            for (int i = 0; i < m_presentOpenParticles.Length; i++)
            {
                m_presentOpenParticles[i].gameObject.SetActive(false);
            }

            m_coinsUI.gameObject.SetActive(false);
            m_heartUI.gameObject.SetActive(false);

            m_choosePresentScreen.SetActive(true);


            m_presentSelectShownAmount++;

            // From the second opening on, the player can skip further presents with Continue.
            m_continueButton.gameObject.SetActive(true);
            m_possiblePrizesBar.gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
            LevelController.instance.EndLevel(true);
        }
    }

    public void ContinuePressed()
    {
        // Ends the level as a win without opening more presents. Prizes already picked were saved
        // when they were chosen.
        gameObject.SetActive(false);
        LevelController.instance.EndLevel(true);
    }

    
    //NEEDS to be called the SECOND the coins animation starts - to avoid the auto jump back when inside GameScene_MainCharacter to have a gap of time where the games saved and its at the right overworld pos
    //Also called for game de-focus (home button click)
    public void SavePrizeToProfile(Prize prize)
    {
        // The per-scene collected flag and its stat event apply only outside gambling scenes. The
        // stat fires only the first time this scene's prize is collected, and the flag is then set
        // every time.
        if(!LevelController.instance.IsGamblingScene)
        {
            if (!GameDataManager.instance.GetPrizeCollected(LevelDatabase.ActiveSceneName()))
            {
                StatSystem.StatEventHappened(StatEvent.GiftCollected);
            }
            GameDataManager.instance.SetPrizeCollected(LevelDatabase.ActiveSceneName());
        }
        

        
        // Coins are added even when zero, and PrizeCollected is raised for every saved prize.
        GameDataManager.instance.AddCoinsCollected(prize.m_coinPrize);
        LevelController.instance.PrizeCollected = true;

        if (prize.m_heartPrize != 0)
        {
            // Lives are read, increased and written back: 3 lives plus a 2-heart prize stores 5.
            GameDataManager.instance.SetLives(GameDataManager.instance.GetLives() + prize.m_heartPrize);
        }

        if (prize.m_costumePrize != Costume.None)
        {
            GameDataManager.instance.SetCostumePurchased(prize.m_costumePrize, true);
        }
    }


    private void Update()
    {
        // While Continue is visible, the error text shows whenever no rewarded video is ready,
        // which is when ad presents cannot be opened.
        if (m_continueButton.isActiveAndEnabled)
        {
            m_internetErrorText.gameObject.SetActive(m_continueButton.isActiveAndEnabled && !AdManager.instance.IsIncentivisedVideoAdReady());
        }
    }
}
