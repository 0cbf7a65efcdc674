/*
 * Runs the game scene's UI: the pause menu, the resume countdown, the end screen and the return to
 * the world screen. PauseGame saves the current level state, marks the level Paused and sets
 * Time.timeScale to 0. UnpauseGame puts back that saved state and time scale, so each unpause
 * should follow a pause. Resume does not unpause directly. It starts a countdown that Update
 * advances in unscaled time, and the last Update step unpauses the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;

//handle ui events in game scene.
public class GameUIController : MonoBehaviour
{
    //--members--//
    public GameObject m_levelEndScreen;
    public GameObject m_inGameUI;
    public GameObject m_pauseMenu;

    private LevelController m_levelController;
    private Blur m_blurEffect;
    /// <summary>
    /// Written by PauseGame and read back by UnpauseGame, so an unpause without an earlier pause
    /// restores a stale or default state.
    /// </summary>
    private LevelController.LevelStates m_stateBeforePause;
    public Canvas m_canvas;
    public SFXPlayer m_pauseSFX;
    public SFXPlayer m_unpauseSFX;
    public SFXPlayer m_achievementSFX;
    public ScreenTransitionImageEffect m_transitionEffect;
    public Camera m_finishScreenCamera;
    public Canvas m_screenCanvas;
    /// <summary>
    /// Set in Start from whichever transition effect is found first; ShowEndScreen replaces it with
    /// m_transitionEffect so later returns use the end-screen transition.
    /// </summary>
    private ScreenTransitionImageEffect m_normalTransitionEffect;



    public GameObject m_coinsHUD;
    public Text m_multiplierText;
    public Animator m_multiplierAnimator;
    public Button m_pauseButton;

    public GameObject m_countDownScreen;
    public Text m_countDownText;
    public Animator m_countDownAnimator;
    /// <summary>
    /// Seconds still to show on the countdown, reset to 3 by DoCountDown.
    /// </summary>
    int m_timeLeft = 3;
    /// <summary>
    /// Unscaled time gathered toward the next countdown tick.
    /// </summary>
    float m_counter;
    public SFXPlayer m_countdownSFX;
    public GameObject m_retryButton;		//go button.
    //--methods--//

    void Start(){
        m_canvas.worldCamera = Camera.main;

        m_levelController = LevelController.instance;

        m_blurEffect = Camera.main.gameObject.GetComponent<Blur>();
        m_normalTransitionEffect = FindObjectOfType<ScreenTransitionImageEffect>();

        if(m_blurEffect != null){
            m_blurEffect.enabled = false;
        }

        // The coin HUD is hidden in gambling scenes.
        m_coinsHUD.SetActive(!LevelController.instance.IsGamblingScene);
    }
    public void ReturnToMainMenuWithSFX()
    {
        AudioManager.instance.PlayNextSFX();
        ReturnToMainMenuLogic();
    }
    public void ReturnToMainMenu()
    {
        ReturnToMainMenuLogic();
    }

    public void ReturnToMainMenuWithExplosion()
    {
        ReturnToMainMenuLogic(true);
    }

    /// <summary>
    /// Restores sound and time scale and sets the level to Invalid before leaving, because the
    /// pause menu leaves Time.timeScale at 0. It then picks one exit: an explosion transition, a
    /// closing transition when m_transitionEffect is assigned, or else a direct async load of build
    /// index 1.
    /// </summary>
    private void ReturnToMainMenuLogic(bool explode = false)
    {
        AudioManager.instance.RestoreSound();

        TiplerController.instance.SetTiplerDead(false);

        //stop level timer
        m_levelController.StopCoroutines();
        m_levelController.SetState(LevelController.LevelStates.Invalid);



        Time.timeScale = 1;

        if (explode)
        {
            ScreenTransitionExplosion.Instance.DoExplosionTransition();

            FindObjectOfType<ScreenTransitionImageEffect>().CloseAndChangeScene("WorldScreen");

            m_pauseMenu.SetActive(false);
        }
        else if (m_transitionEffect != null)
        {
            m_normalTransitionEffect.CloseAndChangeScene("WorldScreen");
        }
        else
        {
            SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
        }
    }



    /// <summary>
    /// Moves the screen canvas onto the finish camera and marks the level EndScreen before swapping
    /// the in-game UI for the end screen.
    /// </summary>
    public void ShowEndScreen()
    {
        m_transitionEffect.enabled = true;
        m_finishScreenCamera.enabled = true;
        m_screenCanvas.worldCamera = m_finishScreenCamera;
        m_levelController.SetState(LevelController.LevelStates.EndScreen);
        m_normalTransitionEffect = m_transitionEffect;

        m_inGameUI.SetActive(false);
        m_levelEndScreen.SetActive(true);
    }


    IEnumerator GoToMainMenu()
    {
        // WaitForSeconds uses scaled time, so this wait does not advance while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(3f);
        ReturnToMainMenuLogic(true);
    }

    /// <summary>
    /// Does nothing when the player has no lives and no infinite lives, or while the countdown
    /// screen is showing.
    /// </summary>
    public void ShowPauseMenu()
    {
        //if no lives, no PauseGame
        if(GameDataManager.instance.GetLives() <= 0 && !GameDataManager.instance.GetHasInfiniteLives())
        {
            return;
        }

        //if countDownScreen active dont allow pause
        if (!m_countDownScreen.activeInHierarchy) {
            m_inGameUI.SetActive (false);

            m_pauseMenu.SetActive (true);

            if (m_blurEffect != null) {
                m_blurEffect.enabled = true;
            }

            PauseGame (true);
            m_pauseSFX.PlayClip (false);

            // Retry is hidden in mini games and gambling scenes.
            if (LevelController.instance.IsMiniGame || LevelController.instance.IsGamblingScene) {
                m_retryButton.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Time stays at 0 here; DoCountDown skips pausing again because the level is already Paused,
    /// and Update unpauses the game when the countdown ends.
    /// </summary>
    public void Resume()
    {

        m_pauseMenu.SetActive(false);
        UnBlur();
        DoCountDown();
        m_unpauseSFX.PlayClip(false);

    }

    public void UnBlur()
    {
        if(m_blurEffect != null)
        {
            m_blurEffect.enabled = false;
        }
    }

    public void PauseGame(bool enableBlur = false)
    {




        AudioManager.instance.PauseSound();

        // The state is saved before it is set to Paused; in the other order, the saved state would
        // be Paused and unpausing would stay paused.
        m_stateBeforePause = LevelController.instance.LevelState;
        LevelController.instance.SetState(LevelController.LevelStates.Paused);

        Time.timeScale = 0;

        if (enableBlur)
        {
            if(m_blurEffect != null)
            {
                m_blurEffect.enabled = true;
            }
        }
    }
    public void UnpauseGame(bool disableBlur = false)
    {
        AudioManager.instance.RestoreSound();

        LevelController.instance.SetState(m_stateBeforePause);

        Time.timeScale = 1;

        if (disableBlur)
        {
            if(m_blurEffect != null)
            {
                m_blurEffect.enabled = false;
            }
        }
    }

    public void ShowAcheivementUI()
    {
        //play sound
        m_achievementSFX.PlayClip(false);
        SocialManager.ShowAchievementUI();
    }

    public void ShowTwitterUI()
    {
        //play sound
        m_achievementSFX.PlayClip(false);
        TwitterManager.instance.Login();        
    }

    public void Retry()
    {

        // Blur is left as it is here; only time, sound and level state are restored before the
        // restart.
        UnpauseGame();
        LevelController.instance.RestartLevel();
    }

    public void ToggleMusic()
    {
        AudioManager.instance.ToggleBGMMusic();
    }

    public void ToggleVO()
    {
        AudioManager.instance.ToggleVO();
    }

    public void SetMultiplierText(int multiplier)
    {
        // For example, a multiplier of 3 shows "X3".
        m_multiplierText.text = "X" + multiplier;
        m_multiplierAnimator.CrossFade("MultiplierIncrease", 0.0f);
    }

    public void DisablePauseButton()
    {
        m_pauseButton.interactable = false;
        m_pauseButton.gameObject.SetActive(false);
    }


    /// <summary>
    /// When the app is sent to the background during Playing or BonusGame, and the pause button is
    /// active, the pause menu opens.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    { 
        if (pauseStatus)
        {
            //actual in-game only
            if (LevelController.instance.LevelState == LevelController.LevelStates.Playing ||
                LevelController.instance.LevelState == LevelController.LevelStates.BonusGame)
            {
                //if regular gameplay is being applied! not question screen!
                if (m_pauseButton.isActiveAndEnabled)
                {
                        ShowPauseMenu();
                }
            }
        }
    }

    //do countdown from 3 to GO
    public void DoCountDown()
    {
       	
			//pause only if not already paused
			if (LevelController.instance.LevelState != LevelController.LevelStates.Paused) {
				// Pausing here saves the current state, which the countdown's last step restores.
				PauseGame ();
				m_inGameUI.SetActive (false);
			}
		
    

        m_countDownScreen.gameObject.SetActive(true);
        m_pauseMenu.gameObject.SetActive(false);
		
        m_timeLeft = 3;
        m_countDownText.text = m_timeLeft.ToString();

        m_counter = 0;
        m_countdownSFX.PlayClip(false);
    }


    void Update()
    {
        if(m_countDownScreen.gameObject.activeInHierarchy)
        {
            // Unscaled time is needed because Time.timeScale is 0 during the countdown.
            m_counter += Time.unscaledDeltaTime;

            if(m_counter >= 1.0f)
            {
                if(m_timeLeft > 0)
                {
                    // The overshoot is kept, so 1.02 seconds leaves 0.02 toward the next tick.
                    // From 3, the ticks show 2, 1 and then GO, and the fourth tick closes the
                    // screen, about four seconds in all.
                    m_counter %= 1;
                    m_timeLeft--;

                    m_countDownAnimator.Play(0);

                    if(m_timeLeft == 0)
                    {
                        m_countDownText.text = LocalisationSystem.Instance.GetText("LABEL_GO");
                    }
                    else
                    {
                        m_countDownText.text = m_timeLeft.ToString();
                    }
                }
                else
                {
                    // Brings back the in-game UI and the level state saved when the game was
                    // paused.
                    m_countDownScreen.gameObject.SetActive(false);
					m_inGameUI.SetActive (true);
                    UnpauseGame();
                }
            }
        }
    }
}
