/*
 * Builds the boot scene and the world-screen menu scene in code. BuildBoot makes the Bootflow
 * object, with the persistent-scripts prefab and a GameController. BuildWorldScreen first
 * registers builders for two prefab paths that it later loads with Resources.Load. It then makes
 * the canvas with its ScreenManager, the camera and the event system, and builds each screen below
 * the canvas. Each ScreenManager field and each button listener is pointed at the component it
 * drives. The Build helpers return their components so the caller can link them together, for
 * example a world's level item to its gambling island. The finished canvas and camera are passed
 * to Kit.Serialize.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The boot scene and the "WorldScreen" menu scene, built in code as Unity's scene files would hold them.
/// One canvas carries the ScreenManager and every menu screen, so ScreenManager.UnlockAll finds all level
/// items below it. The world map is a ScrollRect of four pages (0 home, 1 Tropical, 2 Nuclear, 3 Hell);
/// the Christmas levels have their own screen. On a first start the intro (splash, "tap to play") shows
/// and the world screen is closed; later loads open the world or Christmas screen from ScreenManager.Awake.
/// </summary>
public static class WorldScenes
{
    /// <summary>
    /// Each path is used twice: once to register its builder, and once to Resources.Load the prefab
    /// into the character screen or the debug list. Changing a constant keeps both uses in step.
    /// </summary>
    const string CostumeItemPrefab = "WorldScreen/CostumeItem";
    const string DebugLevelIconPrefab = "WorldScreen/DebugLevelIcon";

    public static void BuildBoot()
    {
        GameObject boot = new GameObject("Bootflow");
        // The cast to GameObject means Resources.Load must return a GameObject or nothing; any
        // other object type throws InvalidCastException.
        boot.AddComponent<Bootflow>().m_persistentScriptsPrefab = (GameObject)Resources.Load("PersistentScripts");
        boot.AddComponent<GameController>();
    }

    public static void BuildWorldScreen()
    {
        // Registration comes before anything else in this scene, so both paths are registered by
        // the time the character screen and the debug list load them further down.
        Engine.RegisterPrefab(CostumeItemPrefab, BuildCostumeItem);
        Engine.RegisterPrefab(DebugLevelIconPrefab, BuildDebugLevelIcon);

        // Made first, so its Start (which sets up the level items) runs before the map's own Starts.
        GameObject canvasObj = new GameObject("MenuCanvas");
        ScreenManager sm = canvasObj.AddComponent<ScreenManager>();
        Canvas canvas = canvasObj.AddComponent<Canvas>();
        Transform ui = canvasObj.transform;

        GameObject camObj = new GameObject("Main Camera");
        // The "MainCamera" tag is what Camera.main looks up, which Program.Describe uses for its
        // camera line. At z = -10 the camera sits in front of the UI built at z = 0.
        camObj.tag = "MainCamera";
        camObj.transform.position = new Vector3(0f, 0f, -10f);
        sm.m_camera = camObj.AddComponent<Camera>();
        sm.m_screenTransitionEffect = camObj.AddComponent<ScreenTransitionImageEffect>();
        // The canvas and the ScreenManager share this one camera.
        canvas.worldCamera = sm.m_camera;

        // Buttons and the drag triggers below only get pointer events while an EventSystem is in
        // the scene.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // The four island sounds live under one holder below the canvas, so they stay with the
        // menu.
        Transform sfx = Kit.Obj("MenuSFX", ui).transform;
        sm.m_homeSFX = Kit.Sfx(sfx, "HomeSFX");
        sm.m_characterIslandSFX = Kit.Sfx(sfx, "CharacterIslandSFX");
        sm.m_creditsIslandSFX = Kit.Sfx(sfx, "CreditsIslandSFX");
        sm.m_gambleIslandSFX = Kit.Sfx(sfx, "GambleIslandSFX");

        // The pre-level bar stays active (it slides in and out by animation): the map finds it by type.
        BuildPreLevelBar(ui);

        // World map
        sm.m_worldScreen = Kit.Obj("WorldScreen", ui, 0f, 0f, false);
        // Pages below are placed 1920 apart in scroll order (home at 0, Hell at 5760). A new page
        // would go at the next multiple of 1920.
        Transform world = sm.m_worldScreen.transform;
        GameObject scrollObj = Kit.Obj("WorldScrollView", world);
        ScrollRect scroll = scrollObj.AddComponent<ScrollRect>();
        scroll.content = Kit.Obj("WorldMapContent", scrollObj.transform).transform;
        sm.m_worldScrollViewSnapper = scrollObj.AddComponent<WorldScrollViewSnapper>();
        // The snapper's drag start and drag end come from the scroll object's event trigger, not
        // from ScrollRect itself.
        DragTrigger(scrollObj, sm.m_worldScrollViewSnapper.OnDrag, sm.m_worldScrollViewSnapper.OnDragEnd);
        Transform home = Kit.Obj("HomePage", scroll.content, 0f).transform;
        Transform tropicalPage = Kit.Obj("TropicalPage", scroll.content, 1920f).transform;
        Transform nuclearPage = Kit.Obj("NuclearPage", scroll.content, 3840f).transform;
        Transform hellPage = Kit.Obj("HellPage", scroll.content, 5760f).transform;
        Kit.Button(world, "RightArrowButton", sm.m_worldScrollViewSnapper.RightArrowClicked);

        // Each world names the theme before it: Nuclear follows Tropical and Hell follows Nuclear.
        // Tropical names itself, as the first world. All three worlds get 14 slots.
        LevelSelectSetup tropical = BuildWorld(tropicalPage, "Tropical", LevelTheme.Tropical, LevelTheme.Tropical, 14, false);
        LevelSelectSetup nuclear = BuildWorld(nuclearPage, "Nuclear", LevelTheme.Nuclear, LevelTheme.Tropical, 14, false);
        LevelSelectSetup hell = BuildWorld(hellPage, "Hell", LevelTheme.Hell, LevelTheme.Nuclear, 14, false);
        // Slot indexes start at 0, so index 0 is level 1 and index 3 is level 4.
        tropical.m_levelItems[0].m_unlockedByDefault = true;
        tropical.m_levelItems[3].m_showReviewPromptWhenUnlocked = true;

        // The hand pointer is a child of Tropical level 1 and is linked to that same item.
        Kit.Obj("HandPointer", tropical.m_levelItems[0].transform).AddComponent<HandPointer>().m_levelItem = tropical.m_levelItems[0];

        GameObject lockObj = Kit.Obj("WorldLock", world);
        LockedScreen locked = lockObj.AddComponent<LockedScreen>();
        locked.m_scrollViewSnapper = sm.m_worldScrollViewSnapper;
        // The locked screen is hidden at load. Its pineapple-count label is made inside it, and it
        // is given the snapper and the first Nuclear and Hell items.
        locked.m_lockedScreen = Kit.Obj("LockedScreen", lockObj.transform, 0f, 0f, false);
        locked.m_totalText = Label(locked.m_lockedScreen.transform, "LockedPineapplesText");
        locked.m_nuclearItem = nuclear.m_levelItems[0];
        locked.m_hellItem = hell.m_levelItems[0];

        // Home page: the islands and settings buttons.
        Button characterIsland = Kit.Button(home, "CharacterIslandButton", sm.OpenCharacterScreen);
        // The indicator starts hidden under the character island button. The character screen
        // receives it below as its m_canBuyNew.
        GameObject canBuyNew = Kit.Obj("CanBuyNewIndicator", characterIsland.transform, 0f, 0f, false);
        Kit.Button(home, "CreditsIslandButton", sm.OpenCreditsScreen);
        Kit.Button(home, "ArcadeButton", sm.OpenArcadeScreen);
        Kit.Button(home, "ChristmasButton", sm.ShowChristmasScreen);
        Kit.Button(home, "DebugButton", sm.OpenDebugLevelSelect);
        Kit.Button(home, "AchievementsButton", sm.ShowAcheivementUI);
        Kit.Button(home, "MusicToggleButton", sm.ToggleBGMMusic);
        Kit.Button(home, "VoiceToggleButton", sm.ToggleVO);
        // Kit.Button returns the Button, and the disabler is added to that same object.
        Kit.Button(home, "MoreGamesButton", sm.OpenMoreGames).gameObject.AddComponent<FreemiumObjectDisabler>();

        // A world's gambling island unlocks with that world's level 2.
        GamblingItem tropicalIsland = BuildGamblingIsland(tropicalPage, "TropicalGamblingIsland", sm.OpenTropicalGambling);
        GamblingItem nuclearIsland = BuildGamblingIsland(nuclearPage, "NuclearGamblingIsland", sm.OpenNuclearGambling);
        GamblingItem hellIsland = BuildGamblingIsland(hellPage, "HellGamblingIsland", sm.OpenHellGambling);
        // Index 1 is level 2 of each world. The same GamblingItem objects are later handed to the
        // gambling screen as its three indicators.
        tropical.m_levelItems[1].m_gamblingItem = tropicalIsland;
        nuclear.m_levelItems[1].m_gamblingItem = nuclearIsland;
        hell.m_levelItems[1].m_gamblingItem = hellIsland;

        // The volcano erupts once the last Hell level is completed and then offers the end video again.
        GameObject volcanoObj = Kit.Obj("Volcano", hellPage);
        volcanoObj.AddComponent<Image>();
        EndGameVolcano volcano = volcanoObj.AddComponent<EndGameVolcano>();
        // Index 13 is the fourteenth and last of the 14 Hell slots. If Hell's slot count changes,
        // this index must change with it.
        volcano.m_requiredCompletedLevel = hell.m_levelItems[13];
        volcano.m_animator = volcanoObj.AddComponent<Animator>();
        volcano.m_button = volcanoObj.AddComponent<Button>();
        // The volcano's button starts non-interactable. Its click goes to the volcano's own
        // Clicked.
        volcano.m_button.interactable = false;
        volcano.m_button.onClick.AddListener(volcano.Clicked);

        // Arcade: the mini-game machine (unlocked with Tropical level 3) and the 42-star bonus level.
        sm.m_arcadeScreen = Kit.Obj("ArcadeScreen", ui, 0f, 0f, false);
        Transform arcade = sm.m_arcadeScreen.transform;
        // Index 2 is Tropical level 3, which gets the arcade's mini-game button.
        tropical.m_levelItems[2].m_miniGameButton = BuildMiniGameButton(arcade);
        BuildBonusLevelButton(arcade);
        Kit.Button(arcade, "ArcadeBackButton", sm.OpenWorldScreenWithSFX);

        sm.m_characterScreen = Kit.Obj("CharacterScreen", ui, 0f, 0f, false);
        // The home-page indicator built above is passed into the character screen here.
        sm.m_characterSelectController = BuildCharacterScreen(sm.m_characterScreen, sm, canBuyNew);

        sm.m_gamblingScreen = BuildGamblingScreen(ui, tropicalIsland, nuclearIsland, hellIsland);

        // Christmas levels, set up again each time the screen opens so a new unlock animates.
        sm.m_christmasSelectScreen = Kit.Obj("ChristmasScreen", ui, 0f, 0f, false);
        // Christmas has 3 slots and sets up on enable. Its first slot has no pipe, because only
        // Nuclear and Hell give a first slot one.
        LevelSelectSetup christmas = BuildWorld(sm.m_christmasSelectScreen.transform, "Christmas", LevelTheme.Christmas, LevelTheme.Tropical, 3, true);
        christmas.m_levelItems[0].m_unlockedByDefault = true;
        Kit.Button(sm.m_christmasSelectScreen.transform, "ChristmasBackButton", sm.OpenWorldScreenWithSFX);
        // Each world's LevelSelectSetup is listed in the order Tropical, Nuclear, Hell, Christmas.
        sm.m_levelSelectSetups = new[] { tropical, nuclear, hell, christmas };

        sm.m_credits = Kit.Obj("CreditsScreen", ui, 0f, 0f, false);
        CreditScreenController credits = sm.m_credits.AddComponent<CreditScreenController>();
        credits.m_credits = Label(sm.m_credits.transform, "CreditsRoll", "Thanks for playing!").gameObject;
        Kit.Button(sm.m_credits.transform, "CreditsBackButton", sm.OpenWorldScreenWithSFX);

        sm.m_tropical = Kit.Obj("TropicalScreen", ui, 0f, 0f, false);
        // The button that opens this screen sits on the home page; its back button sits on the
        // screen itself.
        Kit.Button(home, "TropicalButton", sm.OpenTropicalScreen);
        Kit.Button(sm.m_tropical.transform, "TropicalBackButton", sm.OpenWorldScreenWithSFX);

        sm.m_debugLevelSelect = Kit.Obj("DebugLevelSelectScreen", ui, 0f, 0f, false);
        Transform debug = sm.m_debugLevelSelect.transform;
        DebugLevelSelectPopulator populator = sm.m_debugLevelSelect.AddComponent<DebugLevelSelectPopulator>();
        // This loads the DebugLevelIcon prefab registered at the top, so BuildDebugLevelIcon has
        // built it.
        populator.m_levelSelectIconPrefab = (GameObject)Resources.Load(DebugLevelIconPrefab);
        populator.m_contentChild = Kit.Obj("DebugLevelContent", debug);
        Kit.Button(debug, "UnlockAllButton", sm.UnlockAll);
        Kit.Button(debug, "DeleteDataButton", sm.DeleteData);
        Kit.Button(debug, "DebugBackButton", sm.OpenWorldScreenWithSFX);
        // LevelScenes.BuildVOTest adds its controls under the debug screen.
        LevelScenes.BuildVOTest(debug);

        GameObject needCoins = Kit.Obj("NeedCoinsScreen", ui, 0f, 0f, false);
        sm.m_needCoinScreen = needCoins.AddComponent<NeedCoinsScreen>();
        sm.m_needCoinScreen.m_amountText = Label(needCoins.transform, "NeedCoinsAmountText");
        Kit.Button(needCoins.transform, "WatchAdButton", sm.m_needCoinScreen.WatchAdClickeded);
        Kit.Button(needCoins.transform, "NeedCoinsCloseButton", sm.m_needCoinScreen.CloseButtonClicked);

        GameObject unlocked = Kit.Obj("CharacterUnlockedScreen", ui, 0f, 0f, false);
        sm.m_characterUnlockedController = unlocked.AddComponent<CharacterUnlockedController>();
        sm.m_characterUnlockedController.m_headImage = Kit.Image(unlocked.transform, "UnlockedHeadImage");
        sm.m_characterUnlockedController.m_text = Label(unlocked.transform, "UnlockedText");
        Kit.Button(unlocked.transform, "UnlockedOkButton", sm.m_characterUnlockedController.HideMenu);

        GameObject review = Kit.Obj("ReviewPopup", ui, 0f, 0f, false);
        sm.m_reviewScreenController = review.AddComponent<ReviewScreenController>();
        sm.m_reviewScreenController.m_reviewURL = "https://play.google.com/store";
        Kit.Button(review.transform, "ReviewButton", sm.m_reviewScreenController.ReviewClicked);
        Kit.Button(review.transform, "ReviewCloseButton", sm.m_reviewScreenController.ClosePopup);

        GameObject rewatch = Kit.Obj("RewatchPopup", ui, 0f, 0f, false);
        sm.m_rewatchScreenController = rewatch.AddComponent<RewatchScreenController>();
        Kit.Button(rewatch.transform, "RewatchButton", sm.m_rewatchScreenController.WatchClicked);
        Kit.Button(rewatch.transform, "RewatchCloseButton", sm.m_rewatchScreenController.ClosePopup);

        // Same layout as the "UI/OutOfLives" prefab: the component stays active and shows its screen.
        GameObject outOfLivesObj = Kit.Obj("OutOfLives", ui);
        // The Purchaser sits on the always-active parent next to the screen component, not on the
        // hidden screen.
        sm.m_outOfLivesScreen = outOfLivesObj.AddComponent<OutOfLivesScreen>();
        sm.m_outOfLivesScreen.m_purchaser = outOfLivesObj.AddComponent<Purchaser>();
        sm.m_outOfLivesScreen.m_screenObj = Kit.Obj("OutOfLivesScreen", outOfLivesObj.transform, 0f, 0f, false);
        Transform lives = sm.m_outOfLivesScreen.m_screenObj.transform;
        // The lives text starts at "0".
        Label(lives, "OutOfLivesText", "0");
        Kit.Button(lives, "BuyInfiniteLivesButton", sm.m_outOfLivesScreen.BuyInfiniteLivesClicked);
        Kit.Button(lives, "CloseOutOfLivesButton", sm.m_outOfLivesScreen.CloseClicked);

        // The intro (splash and "tap to play") is open at load; the overlay and title music wait for the
        // splash movie. Later loads close it with every other screen.
        sm.m_intro = Kit.Obj("IntroScreen", ui);
        Transform intro = sm.m_intro.transform;
        Label(intro, "TapToPlayText", "Tap to play");
        Kit.Button(intro, "TapToPlayButton", sm.OpenWorldScreenFromSplash);
        sm.m_splashAudio = Kit.Obj("SplashAudio", intro).AddComponent<AudioSource>();
        // The clip exists only to carry its name, so Program.Describe lists this source as
        // SplashAudio=SplashMusic while it plays. The source starts disabled.
        sm.m_splashAudio.clip = new AudioClip { name = "SplashMusic" };
        sm.m_splashAudio.enabled = false;
        sm.m_blackOverlay = Kit.Obj("BlackOverlay", intro);
        // The overlay is a plain black Image under the intro.
        sm.m_blackOverlay.AddComponent<Image>().color = Color.black;

        // Serialize runs last, after every child, listener and field is in place. The other
        // top-level objects (Bootflow aside, the EventSystem) are not passed to it.
        Kit.Serialize(canvasObj);
        Kit.Serialize(camObj);
    }

    /// <summary>A text that takes the language's font, as the scene's labels do.</summary>
    static Text Label(Transform parent, string name, string text = "")
    {
        // Uses Kit.Text and then adds UI_FontSwapper. Texts made with Kit.Text directly, such as
        // the play-button text and the debug level name, do not get the swapper.
        Text label = Kit.Text(parent, name, text);
        label.gameObject.AddComponent<UI_FontSwapper>();
        return label;
    }

    static PreLevelBar BuildPreLevelBar(Transform parent)
    {
        // The bar's collected markers and present start hidden; the empty-star image starts shown.
        GameObject go = Kit.Obj("PreLevelBar", parent);
        Transform t = go.transform;
        PreLevelBar bar = go.AddComponent<PreLevelBar>();
        bar.m_animator = go.AddComponent<Animator>();
        bar.m_levelNumberText = Label(t, "PreLevelNumberText");
        bar.m_pineappleCollected1 = Kit.Obj("PreLevelPineapple1", t, 0f, 0f, false);
        bar.m_pineappleCollected2 = Kit.Obj("PreLevelPineapple2", t, 0f, 0f, false);
        bar.m_pineappleCollected3 = Kit.Obj("PreLevelPineapple3", t, 0f, 0f, false);
        bar.m_starCollected = Kit.Obj("PreLevelStar", t, 0f, 0f, false);
        bar.m_starUnCollected = Kit.Image(t, "PreLevelStarEmpty");
        bar.m_presentObj = Kit.Obj("PreLevelPresent", t, 0f, 0f, false);
        bar.m_presentUncollected = Kit.Image(bar.m_presentObj.transform, "PreLevelPresentEmpty");
        bar.m_presentCollectedObj = Kit.Obj("PreLevelPresentCollected", bar.m_presentObj.transform, 0f, 0f, false);
        bar.m_ripNumberText = Label(t, "PreLevelDeathsText");
        Button play = Kit.Button(t, "PlayButton", bar.PlayClicked);
        // The play-button text takes its string from the localisation id "LABEL_GO" rather than
        // from a literal.
        Kit.Text(play.transform, "PlayButtonText").gameObject.AddComponent<UI_LocalisationText>().m_localisationID = "LABEL_GO";
        Kit.Button(t, "PreLevelCloseButton", bar.HideBar);
        bar.m_tappedSFX = Kit.Sfx(t, "LevelTappedSFX");
        bar.m_playLevelSFX = Kit.Sfx(t, "PlayLevelSFX");
        bar.m_closeSFX = Kit.Sfx(t, "PreLevelCloseSFX");
        return bar;
    }

    /// <summary>A world's level select: its slots in level order, each joined to the one before by a pipe
    /// (the first slot of the first world and of the Christmas screen has none).</summary>
    static LevelSelectSetup BuildWorld(Transform parent, string prefix, LevelTheme theme, LevelTheme previous, int slots, bool setupOnEnable)
    {
        GameObject go = Kit.Obj(prefix + "LevelSelect", parent);
        LevelSelectSetup setup = go.AddComponent<LevelSelectSetup>();
        setup.m_worldTheme = theme;
        setup.m_previousWorldTheme = previous;
        setup.m_setupOnEnable = setupOnEnable;
        setup.m_levelItems = new LevelItem[slots];
        // Only Nuclear and Hell join their first slot to the world before them. Tropical slot 0
        // gets no pipe, every later slot does, and Nuclear slot 0 gets one.
        bool firstHasPipe = theme == LevelTheme.Nuclear || theme == LevelTheme.Hell;
        for (int i = 0; i < slots; i++)
            setup.m_levelItems[i] = BuildLevelItem(go.transform, prefix + "_Level" + (i + 1), i * 120f, i > 0 || firstHasPipe);
        return setup;
    }

    static LevelItem BuildLevelItem(Transform parent, string name, float x, bool withPipe)
    {
        GameObject go = Kit.Obj(name, parent, x, 0f);
        Transform t = go.transform;
        LevelItem item = go.AddComponent<LevelItem>();
        item.m_levelOutlineImage = Kit.Image(t, name + "_Outline");
        item.m_levelFillImage = Kit.Image(t, name + "_Fill");
        // The fill starts grey. The unlocked blue is only stored in the item, not applied here.
        item.m_levelFillImage.color = new Color(0.6f, 0.6f, 0.6f, 1f);
        item.m_levelUnlockedColor = new Color(0.25f, 0.7f, 1f, 1f);

        // The pineapple row starts hidden, 60 below the slot. All three icons start with the
        // uncollected sprite.
        GameObject pineapplesObj = Kit.Obj(name + "_Pineapples", t, 0f, -60f, false);
        LevelItemPineapples pineapples = pineapplesObj.AddComponent<LevelItemPineapples>();
        pineapples.m_pineappleCollected = Kit.Asset("pineapple_collected");
        pineapples.m_pineappleUncollected = Kit.Asset("pineapple_uncollected");
        pineapples.m_pineapple1 = Kit.Image(pineapplesObj.transform, name + "_Pineapple1");
        pineapples.m_pineapple2 = Kit.Image(pineapplesObj.transform, name + "_Pineapple2");
        pineapples.m_pineapple3 = Kit.Image(pineapplesObj.transform, name + "_Pineapple3");
        pineapples.m_pineapple1.sprite = pineapples.m_pineapple2.sprite = pineapples.m_pineapple3.sprite = pineapples.m_pineappleUncollected;
        item.m_pineapples = pineapples;

        // The no-death star starts hidden, 60 above the slot.
        item.m_completedNoDeathObj = Kit.Obj(name + "_Star", t, 0f, 60f, false);
        if (withPipe)
        {
            // The pipe sits 60 to the left, toward the previous slot. Its water fill starts at 0,
            // so the pipe begins empty.
            GameObject pipeObj = Kit.Obj(name + "_Pipe", t, -60f, 0f);
            LevelSelectPipePiece pipe = pipeObj.AddComponent<LevelSelectPipePiece>();
            pipe.m_pipePieceImage = pipeObj.AddComponent<Image>();
            pipe.m_animator = pipeObj.AddComponent<Animator>();
            pipe.m_waterImage = Kit.Image(pipeObj.transform, name + "_PipeWater");
            pipe.m_waterImage.fillAmount = 0f;
            item.m_pipePiece = pipe;
            // One hidden dotted line is placed at the pipe's position.
            item.m_dottedLines = new[] { Kit.Obj(name + "_DottedLine", t, -60f, 0f, false) };
        }
        item.m_selectedHand = Kit.Obj(name + "_SelectedHand", t, 0f, 80f, false);
        // The selection animator is on the slot itself and starts disabled.
        item.m_selectedAnimator = go.AddComponent<Animator>();
        item.m_selectedAnimator.enabled = false;
        item.m_waterFillSFX = Kit.Sfx(t, name + "_WaterFillSFX");
        return item;
    }

    static GamblingItem BuildGamblingIsland(Transform parent, string name, UnityAction open)
    {
        // Islands start non-interactable, while the open action is already wired to the button.
        Button button = Kit.Button(parent, name, open);
        button.interactable = false;
        GamblingItem island = button.gameObject.AddComponent<GamblingItem>();
        island.m_button = button;
        island.m_lockObj = Kit.Obj(name + "Lock", button.transform);
        island.m_indicatorText = Label(button.transform, name + "Text");
        island.m_animator = button.gameObject.AddComponent<Animator>();
        return island;
    }

    static MiniGameButton BuildMiniGameButton(Transform parent)
    {
        // The button is made with no listener, because MiniGameButton does not exist yet. Clicked
        // is added once the component is on the button.
        Button button = Kit.Button(parent, "MiniGameButton", null);
        Transform t = button.transform;
        MiniGameButton mini = button.gameObject.AddComponent<MiniGameButton>();
        button.onClick.AddListener(mini.Clicked);
        mini.m_button = button;
        mini.m_text = Label(t, "MiniGameText");
        mini.m_lockedObj = Kit.Obj("MiniGameLocked", t);
        mini.m_unlockObj = Kit.Obj("MiniGameUnlocked", t);
        mini.m_readyObj = Kit.Obj("MiniGameReady", t);
        // The ready island starts hidden and the not-ready island shown. The locked, unlock and
        // ready objects all start active.
        mini.m_readyIslandObj = Kit.Obj("MiniGameReadyIsland", t, 0f, 0f, false);
        mini.m_notReadIslandObj = Kit.Obj("MiniGameNotReadyIsland", t);
        return mini;
    }

    static void BuildBonusLevelButton(Transform parent)
    {
        GameObject go = Kit.Obj("BonusLevelButton", parent, 0f, -200f);
        go.AddComponent<Image>();
        EndGameBonusButton bonus = go.AddComponent<EndGameBonusButton>();
        bonus.m_button = go.AddComponent<NonBlockingPointerDown>();
        // The event is created here before a listener is added to it. The bonus button reacts
        // through NonBlockingPointerDown rather than a Button.
        bonus.m_button.myUnityEvent = new UnityEvent();
        bonus.m_button.myUnityEvent.AddListener(bonus.Clicked);
        bonus.m_text = Label(go.transform, "BonusLevelStarsText");
        bonus.m_starObj = Kit.Obj("BonusLevelStar", go.transform);
        bonus.m_lockObj = Kit.Obj("BonusLevelLock", go.transform);
    }

    static CharacterSelectController BuildCharacterScreen(GameObject screen, ScreenManager sm, GameObject canBuyNew)
    {
        Transform t = screen.transform;
        CharacterSelectController shop = screen.AddComponent<CharacterSelectController>();
        shop.m_costumeItemPrefab = (GameObject)Resources.Load(CostumeItemPrefab);
        shop.m_canBuyNew = canBuyNew;

        // Each tab button's Image is kept so the shop can change how the tabs look.
        shop.m_unlovedTabImage = Kit.Button(t, "UnlovedTab", shop.UnlovedTabClicked).GetComponent<Image>();
        shop.m_worthyTabImage = Kit.Button(t, "WorthyTab", shop.WorthyTabClicked).GetComponent<Image>();
        shop.m_superiorTabImage = Kit.Button(t, "SuperiorTab", shop.SuperiorTabClicked).GetComponent<Image>();
        // Each call fills the tab's content field through the out parameter as well as returning
        // its ScrollRect.
        shop.m_unlovedScrollRect = CostumeScroll(shop, "Unloved", out shop.m_unlovedContent);
        shop.m_worthyScrollRect = CostumeScroll(shop, "Worthy", out shop.m_worthyContent);
        shop.m_superiorScrollRect = CostumeScroll(shop, "Superior", out shop.m_superiorContent);
        shop.m_selectedCostumePosition = Kit.Obj("SelectedCostumePosition", t);

        shop.m_costumeNameText = Label(t, "CostumeNameText");
        shop.m_costumeNumberText = Label(t, "CostumeNumberText");
        shop.m_costumeStatusText = Label(t, "CostumeStatusText");
        shop.m_pineapplesUnlockAmountObj = Kit.Obj("PineapplesUnlockAmount", t, 0f, 0f, false);
        shop.m_pineapplesUnlockAmountText = Label(shop.m_pineapplesUnlockAmountObj.transform, "PineapplesUnlockAmountText");

        shop.m_purchaseButton = Kit.Button(t, "PurchaseButton", shop.BuyButtonClicked);
        shop.m_purchaseButtonImage = shop.m_purchaseButton.GetComponent<Image>();
        shop.m_costumePriceText = Label(shop.m_purchaseButton.transform, "CostumePriceText");
        shop.m_purchaseButtonCoinImage = Kit.Image(shop.m_purchaseButton.transform, "PurchaseCoinImage");
        shop.m_purchaseButtonActiveSprite = Kit.Asset("button_buy_active");
        shop.m_purchaseButtonDisabledSprite = Kit.Asset("button_buy_disabled");
        shop.m_coinActiveSprite = Kit.Asset("coin_active");
        shop.m_coinDisabledSprite = Kit.Asset("coin_disabled");
        shop.m_purchaseButtonActiveTextColor = Color.white;
        // The disabled price text is mid-grey; the active text is white.
        shop.m_purchaseButtonDisabledTextColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        shop.m_previewVOButton = Kit.Button(t, "PreviewVOButton", shop.PreviewVOClicked).gameObject;
        shop.m_getCoinsButton = Kit.Button(t, "GetCoinsButton", sm.OpenNeedCoinScreen).gameObject;
        Kit.Button(t, "CharacterBackButton", sm.OpenWorldScreenWithSFX);

        shop.m_centeredSFX = Kit.Sfx(t, "CostumeCenteredSFX");
        shop.m_buySFX = Kit.Sfx(t, "CostumeBuySFX");
        shop.m_noMoneySFX = Kit.Sfx(t, "NoMoneySFX");
        shop.m_normalTabSFX = Kit.Sfx(t, "UnlovedTabSFX");
        shop.m_worthyTabSFX = Kit.Sfx(t, "WorthyTabSFX");
        shop.m_superiorTabSFX = Kit.Sfx(t, "SuperiorTabSFX");
        return shop;
    }

    static ScrollRect CostumeScroll(CharacterSelectController shop, string tab, out GameObject content)
    {
        // The scroll is made under the shop's own object, so it shows and hides with the character
        // screen.
        GameObject go = Kit.Obj(tab + "Scroll", shop.transform);
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        DragTrigger(go, shop.OnDrag, shop.OnDragEnd);
        content = Kit.Obj(tab + "Content", go.transform);
        // Costume items added to the content are laid out in a row, 300 apart, by the layout
        // group.
        content.AddComponent<HorizontalLayoutGroup>().spacing = 300f;
        scroll.content = content.transform;
        return scroll;
    }

    /// <summary>The scroll view's event trigger: a finger starting and ending a drag on it calls begin and end.</summary>
    static void DragTrigger(GameObject go, UnityAction begin, UnityAction end)
    {
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        EventTrigger.Entry beginEntry = new EventTrigger.Entry { eventID = EventTriggerType.BeginDrag };
        // The event data is dropped, so begin and end must take no arguments. Begin is added to
        // the trigger list before end.
        beginEntry.callback.AddListener(e => begin());
        EventTrigger.Entry endEntry = new EventTrigger.Entry { eventID = EventTriggerType.EndDrag };
        endEntry.callback.AddListener(e => end());
        trigger.triggers.Add(beginEntry);
        trigger.triggers.Add(endEntry);
    }

    static GamblingScreenController BuildGamblingScreen(Transform parent, GamblingItem tropical, GamblingItem nuclear, GamblingItem hell)
    {
        GameObject go = Kit.Obj("Gambling", parent);
        GamblingScreenController gambling = go.AddComponent<GamblingScreenController>();
        // As with OutOfLives, the controller's object stays active and only its inner screen
        // starts hidden.
        gambling.m_screenObj = Kit.Obj("GamblingScreen", go.transform, 0f, 0f, false);
        Transform t = gambling.m_screenObj.transform;
        gambling.m_backgroundImage = Kit.Image(t, "GamblingBackground");
        gambling.m_statueImage = Kit.Image(t, "GamblingStatue");
        gambling.m_statueTropical = Kit.Asset("statue_tropical");
        gambling.m_statueNuclear = Kit.Asset("statue_nuclear");
        gambling.m_statueHell = Kit.Asset("statue_hell");
        gambling.m_headAnimator = Kit.Anim(t, "GamblingHead");

        Button easy = Kit.Button(t, "GamblingEasyButton", gambling.EasyClicked);
        gambling.m_button1Text = Label(easy.transform, "GamblingEasyPriceText");
        gambling.m_prizeRange1Text = Label(easy.transform, "GamblingEasyPrizeText");
        Button medium = Kit.Button(t, "GamblingMediumButton", gambling.MediumClicked);
        gambling.m_button2Text = Label(medium.transform, "GamblingMediumPriceText");
        gambling.m_prizeRange2Text = Label(medium.transform, "GamblingMediumPrizeText");
        Button hard = Kit.Button(t, "GamblingHardButton", gambling.HardClicked);
        gambling.m_button3Text = Label(hard.transform, "GamblingHardPriceText");
        gambling.m_prizeRange3Text = Label(hard.transform, "GamblingHardPrizeText");
        Kit.Button(t, "GamblingBackButton", gambling.ReturnToWorldScreen);

        // These are the same GamblingItem objects that the level-2 items point to.
        gambling.m_tropicalIndicator = tropical;
        gambling.m_nuclearIndicator = nuclear;
        gambling.m_hellIndicator = hell;
        return gambling;
    }

    // The costume shop's item prefab; CharacterSelectController makes one per costume.
    static void BuildCostumeItem(GameObject root)
    {
        // The CostumeItem is added before the Button so that its Clicked can be wired straight
        // away. Head and body images are separate children.
        CostumeItem item = root.AddComponent<CostumeItem>();
        root.AddComponent<Image>();
        root.AddComponent<Button>().onClick.AddListener(item.Clicked);
        item.m_headImage = Kit.Image(root.transform, "CostumeHead");
        item.m_bodyImage = Kit.Image(root.transform, "CostumeBody");
        // The locked and tick icons both start hidden.
        item.m_lockedIcon = Kit.Obj("CostumeLockedIcon", root.transform, 0f, 0f, false);
        item.m_tickIcon = Kit.Obj("CostumeTickIcon", root.transform, 0f, 0f, false);
        Kit.Serialize(root);
    }

    // The debug list's button prefab; its pineapple icons start transparent.
    static void BuildDebugLevelIcon(GameObject root)
    {
        DebugLoadScene icon = root.AddComponent<DebugLoadScene>();
        root.AddComponent<Image>();
        root.AddComponent<Button>().onClick.AddListener(icon.Clicked);
        icon.m_text = Kit.Text(root.transform, "DebugLevelName");
        icon.m_pineapple1 = Kit.Image(root.transform, "DebugPineapple1");
        icon.m_pineapple2 = Kit.Image(root.transform, "DebugPineapple2");
        icon.m_pineapple3 = Kit.Image(root.transform, "DebugPineapple3");
        // The pineapple icons are gold but at alpha 0, so they are invisible until their alpha is
        // raised.
        icon.m_pineapple1.color = icon.m_pineapple2.color = icon.m_pineapple3.color = new Color(1f, 0.85f, 0.2f, 0f);
        Kit.Serialize(root);
    }
}
