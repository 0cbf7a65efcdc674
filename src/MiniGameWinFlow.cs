/*
 * Shows the coin result at the end of a mini game. Show multiplies the level's collected coins by
 * the mini game multiplier, adds them to the saved coins at once, disables pause, and runs a short
 * coin display before returning to the main menu. Start must have found both controllers before
 * Show is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MiniGameWinFlow : MonoBehaviour
{
    public GameObject[] m_confettiObjs;
    public Animator m_animation;

    public GameObject m_coinsUI;
    public Text m_coinsAmountText;
    public GameObject[] m_endConfetti;

    public GameObject[] m_presentOpenParticles;

    private MiniGameController m_miniGameController;
    private GameUIController m_gameUI;

    private int m_gold;

    void Start()
    {
        m_miniGameController = FindObjectOfType<MiniGameController>();
        m_gameUI = FindObjectOfType<GameUIController>();
    }

    public void Show()
    {
     
        // 12 coins with multiplier 3 adds 36. The coins are saved before the display, so they
        // stand even if the display is cut short.
        m_gold = LevelController.instance.CoinsCollected * m_miniGameController.Multiplier;
        GameDataManager.instance.AddCoinsCollected(m_gold);

        m_gameUI.DisablePauseButton();

        stage3();
    }

    public void stage3()
    {
        StartCoroutine(ScreenFlow());
    }

    private IEnumerator ScreenFlow()
    {

       
        m_coinsUI.gameObject.SetActive(true);
        m_coinsAmountText.text = m_gold.ToString();
        // Coins stay up for 2 s plus a 1 s pause, 3 s in total, before the flow closes.
        yield return new WaitForSeconds(2);
 

        yield return new WaitForSeconds(1);


        gameObject.SetActive(false);
        m_gameUI.ReturnToMainMenuWithSFX();
    }



  
}
