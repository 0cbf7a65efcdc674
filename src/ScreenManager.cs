/*
 * Runs the front-end menu scene: it swaps which menu screen is visible and decides what to show
 * when the scene loads. Awake registers the static instance and, on the first load since the app
 * started, plays the splash video; later loads open the world screen, or the Christmas screen if
 * the last level played had the Christmas theme. Start then sets up the level select and gambling
 * screens, and reopens a gambling screen if SetReturnToGamblingScreen was called before the load.
 * Most Open methods call CloseAllScreens first, hiding the other screens before showing their own.
 */
using UnityEngine;
using System.Collections;
using Base.Managers;
using Career.Data.Levels;
using Career.Managers.Data;
using Career.Managers.Data.Audio;

public class ScreenManager : MonoBehaviour {

    public static ScreenManager instance;

    public GameObject m_worldScreen;
    public GameObject m_characterScreen;
    public GameObject m_arcadeScreen;
    public GameObject m_debugLevelSelect;
    public GameObject m_tropical;
    public GameObject m_credits;
    public GameObject m_intro;

    public GamblingScreenController m_gamblingScreen;
    public ReviewScreenController m_reviewScreenController;
    public CharacterSelectController m_characterSelectController;
    public CharacterUnlockedController m_characterUnlockedController;
    public RewatchScreenController m_rewatchScreenController;
    public OutOfLivesScreen m_outOfLivesScreen;
    public GameObject m_christmasSelectScreen;
    public Camera m_camera;
    public LevelSelectSetup[] m_levelSelectSetups;

    public WorldScrollViewSnapper m_worldScrollViewSnapper;
    private PreLevelBar m_preLevelBar;
    /// <summary>
    /// This field is static, like the two below, so it survives reloading this scene;
    /// SetReturnToGamblingScreen sets it before a load and Start consumes it.
    /// </summary>
    private static bool m_openGamblingScreen = false;

    /// <summary>
    /// Set once the splash has played, so later loads of the menu skip it.
    /// </summary>
    private static bool m_hasShowIntro = false;
    public ScreenTransitionImageEffect m_screenTransitionEffect;

    private static LevelTheme m_gamblingTheme = LevelTheme.Tropical;

    public static string m_focusLevelOnStart = string.Empty;

    public SFXPlayer m_characterIslandSFX;
    public SFXPlayer m_creditsIslandSFX;
    public SFXPlayer m_gambleIslandSFX;
    public SFXPlayer m_homeSFX;


    public GameObject m_blackOverlay;

    public AudioSource m_splashAudio;
    public NeedCoinsScreen m_needCoinScreen;
    void Awake()
    {
        instance = this;

        m_preLevelBar = GameObject.FindObjectOfType<PreLevelBar>();

        if (m_hasShowIntro == false)
        {
            StartCoroutine(PlaySplashVideo());
        }
        else
        {
            bool openChristmas = false;
            
            // Without a last played level, the world screen opens.
            if(string.IsNullOrEmpty(GameDataManager.instance.GetLastLevelPlayed()) == false)
            {
                LevelData? levelData = LevelDatabase.instance.GetLevelDataForScene(GameDataManager.instance.GetLastLevelPlayed());
                if (levelData.Value.LevelTheme == LevelTheme.Christmas)
                {
                    openChristmas = true;
                }
            }
            
            if (openChristmas == false)
            {
                OpenWorldScreen();          
            }
            else
            {
                ShowChristmasScreen();
            }

            
        }

        if (PersistentScripts.instance == null)
        {
            Instantiate(Resources.Load("PersistentScripts"));
        }
    }

    IEnumerator PlaySplashVideo()
    {
        // Waiting for the end of the frame lets Awake and the rest of startup finish before the
        // movie call.
        yield return new WaitForEndOfFrame();
        // CancelOnInput lets a tap end the movie; the audio, overlay and mask changes come after
        // this call.
        Handheld.PlayFullScreenMovie("SyroZo.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
        yield return new WaitForEndOfFrame();
        m_splashAudio.enabled = true;

        m_blackOverlay.SetActive(false);
        m_screenTransitionEffect.maskValue = 0;

        m_hasShowIntro = true;
    }
    // Use this for initialization
    void Start ()
    {
        GameObject.FindObjectOfType<ScreenTransitionImageEffect>().Open();

        LevelController.instance.SetNotGamblingScene();

        StaticClassesController.Reset();

        if(PersistentScripts.instance == null)
        {
            Instantiate(Resources.Load("PersistentScripts"));
        }

        // Stores the last played scene in the public static m_focusLevelOnStart for other
        // components to read.
        m_focusLevelOnStart =   GameDataManager.instance.GetLastLevelPlayed();     


        for (int i = 0; i < m_levelSelectSetups.Length; i++)
        {
            // The level select and gambling screens are set up before a gambling screen may be
            // reopened below.
            m_levelSelectSetups[i].Setup();
        }
        m_gamblingScreen.Setup();

        if(m_openGamblingScreen == true)
        {
            // Cleared first, so the return happens only once per call to
            // SetReturnToGamblingScreen.
            m_openGamblingScreen = false;
            OpenGamblingScreen(m_gamblingTheme);
        }

        AudioManager.instance.ClearBGMTrack();
	}

 
    public void OpenWorldScreenToSpecificWorld(LevelTheme theme)
    {
        OpenWorldScreen();   
        m_homeSFX.PlayClip();
        // The scroll position is set after the screen is active, snapping straight to the theme's
        // world.
        m_worldScrollViewSnapper.InstantSetToTheme(theme);
    }

    public void OpenWorldScreenWithSFX()
    {
        OpenWorldScreen();
        m_homeSFX.PlayClip();
        m_worldScrollViewSnapper.InstantSetToNode(0);
    }

    public void OpenWorldScreen()
    {
        CloseAllScreens();

        m_worldScreen.SetActive(true);
        AudioManager.instance.StopBGTrack();
        m_homeSFX.PlayClip();
    }
    public void OpenWorldScreenFromSplash()
    {
        bool loadTutorial = false;
        if (GameDataManager.instance.GetIntroWatched() == false)
        {
            // A first-time player who has not watched the intro gets the Tipler costume marked
            // unbought before the tutorial loads.
            GameDataManager.instance.SetCostumePurchased(Costume.Tipler, false);

            //hijack world one to start the tutorial
            System.Collections.Generic.Dictionary<int, string> dict = LevelDatabase.instance.GetWorldLevelOrder(LevelTheme.Tropical);
            string tut = string.Empty;
            // The tutorial is the level at key 1 of the Tropical world order; if that key is
            // missing, the normal world screen opens instead.
            if (dict.TryGetValue(1, out tut))
            {
                m_preLevelBar.LoadLevel(tut);
                loadTutorial = true;
            }                
        }
        if (loadTutorial == false)
        {
            OpenWorldScreen();
            VOManager.instance.PlayTapToPlayVO();
        }
    }

	public void OpenCharacterScreen()
    {
        m_characterIslandSFX.PlayClip();
        CloseAllScreens();
        m_characterScreen.SetActive(true);
    }

    public void OpenArcadeScreen()
    {
        CloseAllScreens();
        // Set after CloseAllScreens, which resets the background colour, so the arcade screen
        // keeps a black background.
        m_camera.backgroundColor = new Color(0f, 0f, 0f, 1f);
        m_arcadeScreen.SetActive(true);
    }

    public void OpenDebugLevelSelect()
    {
        CloseAllScreens();
        m_debugLevelSelect.SetActive(true);
    }

    public void OpenTropicalScreen()
    {
        CloseAllScreens();
        m_tropical.SetActive(true);
    }

    public void OpenCreditsScreen()
    {
        m_creditsIslandSFX.PlayClip();
        CloseAllScreens();
        m_credits.SetActive(true);
    }

    public void OpenTropicalGambling()
    {
        OpenGamblingScreen(LevelTheme.Tropical);
    }
    public void OpenNuclearGambling()
    {
        OpenGamblingScreen(LevelTheme.Nuclear);
    }
    public void OpenHellGambling()
    {
        OpenGamblingScreen(LevelTheme.Hell);
    }
    public void OpenGamblingScreen(LevelTheme theme)
    {
        m_gambleIslandSFX.PlayClip();
        CloseAllScreens();
        m_gamblingScreen.OpenScreen(theme);
    }

    public void ShowChristmasScreen()
    {
        CloseAllScreens();
        m_christmasSelectScreen.SetActive(true);
    }

    /// <summary>
    /// Shown without CloseAllScreens, so it appears over the current screen.
    /// </summary>
    public void OpenNeedCoinScreen()
    {
        m_needCoinScreen.ShowScreen();
    }

    private void CloseAllScreens()
    {
        m_camera.backgroundColor = new Color(0f, 0.9215686f, 1f, 1.000f);
        m_worldScreen.SetActive(false);     
        
        // Checked before the character screen is hidden, since activeInHierarchy turns false after
        // the SetActive call below; leaving that screen refreshes the purchase checks and gambling
        // indicators.
        if (m_characterScreen.activeInHierarchy == true)
        {
            m_characterSelectController.CheckCanBuyAnything();
            m_gamblingScreen.UpdateIndicators();
        }
        m_characterScreen.SetActive(false);
        m_arcadeScreen.SetActive(false);
        m_debugLevelSelect.SetActive(false);
        m_tropical.SetActive(false);
        m_credits.SetActive(false);
        m_preLevelBar.InstantHideBar();
        m_intro.SetActive(false);
        m_gamblingScreen.CloseScreen();
        m_christmasSelectScreen.gameObject.SetActive(false);
        m_needCoinScreen.CloseButtonClicked();
    }

    public void UnlockAll()
    {
        // The true argument includes inactive children, so level items on closed screens are
        // unlocked too.
        LevelItem[] levelItems = GetComponentsInChildren<LevelItem>(true);

        foreach (LevelItem levelItem in levelItems)
        {
            levelItem.Setup(true, m_preLevelBar);
            levelItem.SetEnabled(true);

            // Each level is saved with 3 pineapples, the most the level select icons display.
            GameDataManager.instance.SavePineapplesCollected(levelItem.m_sceneName, 3);
        }      
    }

    public void ToggleBGMMusic()
    {
        AudioManager.instance.ToggleBGMMusic();
    }


    public void ToggleVO()
    {
        AudioManager.instance.ToggleVO();
    }

    public void OpenMoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Ancient+Games+D+S&hl=en_GB");

    }
    public void DeleteData()
    {
        GameDataManager.instance.DeleteProfileData();
    }

    public void ShowAcheivementUI()
    {
        SocialManager.ShowAchievementUI();
    }

    /// <summary>
    /// Call before loading this scene to have Start open the gambling screen for the given theme.
    /// </summary>
    public static void SetReturnToGamblingScreen(LevelTheme theme)
    {
        m_gamblingTheme = theme;
        m_openGamblingScreen = true;
    }
}
