/*
 * Checks the rules and edge cases underneath the menu journeys: costume and gambling prices
 * against saved coins, pineapple locks between worlds, the level database and its totals, stat
 * events and achievements, localisation parsing, which screen is open, and how volume and voice
 * lines interact. Each test builds its state through the GameDataManager setters, often followed
 * by Restart and BootToWorld or a WorldScreen reload so the game reads that state back, and then
 * drives the menus with Click and Run. Tropical gives the Tropical levels in play order, so tests
 * can refer to levels by position. Localisation tests write their own CSV and language data under
 * DataPath and point Resources at them only while LocalisationSystem is being created.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The mended faults (issues 3, 5, 6, 7, 9, 18, 20), then the rules, branches and error paths that jobs 1-11 rest on.
/// </summary>
public class MenuRulesTests : MenuTest
{
    /// <summary>
    /// Sorting by key turns the level-order dictionary into an array, so Tropical[0] is the level
    /// with the lowest key. The property is rebuilt on every access, so it always reflects the live
    /// LevelDatabase.
    /// </summary>
    static string[] Tropical { get { return LevelDatabase.instance.GetWorldLevelOrder(LevelTheme.Tropical).OrderBy(p => p.Key).Select(p => p.Value).ToArray(); } }
    /// <summary>
    /// Matches on the costume's id string, such as "chef" or "snowman", not on its display name.
    /// First throws if the shop has no such item.
    /// </summary>
    static CostumeItem Costume(string name) { return Engine.All<CostumeItem>().First(c => c.m_costume == name); }

    // ---- mended faults ----

    [Fact]
    public void Issue05_SavedCoinsTooFewForCostume_OpenNeedCoinsInsteadOfBuying()
    {
        // The 100 coins are saved and the game restarted, so the shop reads coins that were loaded
        // from storage, not coins added in this session.
        BootToWorld();
        Data.AddCoinsCollected(100);
        Restart();
        World();
        Assert.Equal(100, Data.TotalCoins);
        Click("CharacterIslandButton", 5);
        Run("drag UnlovedScroll -300");
        Engine.Frame(2);
        Assert.Equal("150", TextOf("CostumePriceText"));
        Assert.Null(Find("NeedCoinsScreen"));

        // 100 coins against a price of 150 opens the need-coins screen with "+200". The coins, the
        // owned flag and the current costume all stay as they were.
        Click("PurchaseButton");
        Assert.NotNull(Find("NeedCoinsScreen"));
        Assert.Equal("+200", TextOf("NeedCoinsAmountText"));
        Assert.Equal(100, Data.TotalCoins);
        Assert.False(Data.GetCostumePurchased(global::Costume.Scarecrow));
        Assert.Equal("bob", Data.PlayerCostume);
    }

    [Fact]
    public void Issue06_TestVOLocalisation_PlaysTheLocalisedTestClipWhenTheDebugListOpens()
    {
        // Opening the debug list is enough to start the voice test source playing the clip named
        // "test".
        World();
        Click("DebugButton");
        AudioSource source = Find("VOTest").GetComponent<AudioSource>();
        Assert.Equal("test", source.clip.name);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void Issue07_NuclearStage1_NeedsLastTropicalLevelAndEnoughPineapples()
    {
        World(d =>
        {
            // All Tropical levels are completed. Pineapples come to 6 × 3 + 1 = 19, one short of
            // the 20 that Nuclear stage 1 asks for.
            foreach (string scene in Tropical) d.SetLevelCompleted(scene);
            for (int i = 0; i < 6; i++) d.SavePineapplesCollected(Tropical[i], 3);
            d.SavePineapplesCollected(Tropical[6], 1);
        });
        // Reached without the pineapples, the map has scrolled itself one page on, once for this world.
        Engine.Frame(30);
        // -1920 moves the map one page on from where it scrolled itself. The locked screen is
        // shown and the theme is recorded as already shown, so it won't scroll by itself again.
        Run("drag WorldScrollView -1920");
        Engine.Frame(2);
        Assert.False(Item("Nuclear_Level1").Unlocked);
        Assert.NotNull(Find("LockedScreen"));
        Assert.Equal("19/20", TextOf("LockedPineapplesText"));
        Assert.True(Data.GetShownLockedScreenForTheme(LevelTheme.Nuclear));

        // Raising the seventh level to 2 pineapples makes the total 20, which unlocks Nuclear
        // level 1 after a reload. Hell level 1 stays locked.
        Data.SavePineapplesCollected(Tropical[6], 2);
        Load("WorldScreen", 10);
        Run("drag WorldScrollView -3840");
        Engine.Frame(2);
        Assert.True(Item("Nuclear_Level1").Unlocked);
        Assert.Null(Find("LockedScreen"));
        Assert.False(Item("Hell_Level1").Unlocked);
    }

    [Fact]
    public void Issue09_DebugList_MarksTheSavedPineapples()
    {
        World(d => d.SavePineapplesCollected("Tropical_2_Lvl2", 2));
        Click("DebugButton", 2);
        // The second debug icon is Tropical_2_Lvl2. With 2 pineapples saved, the first two
        // pineapple images are fully opaque and the third has alpha 0.
        DebugLoadScene icon = Program.FindNth("DebugLevelIcon", 2).GetComponent<DebugLoadScene>();
        Assert.Equal("Tropical_2_Lvl2", icon.m_text.text);
        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { icon.m_pineapple1.color.a, icon.m_pineapple2.color.a, icon.m_pineapple3.color.a });
    }

    [Fact]
    public void Issue20_CostumeShop_TheSnowmanIsNotForSaleAndShowsItsTickWhenGranted()
    {
        // Tipler owned and 0 coins: nothing can be bought, so the can-buy indicator is absent. 150
        // coins then make the Scarecrow affordable and the indicator appears once the shop has
        // been opened and closed again.
        World(d => d.SetCostumePurchased(global::Costume.Tipler, false)); // owned, as after the splash
        Click("CharacterIslandButton", 3);
        Click("CharacterBackButton");
        Assert.Null(Find("CanBuyNewIndicator"));
        Data.AddCoinsCollected(150); // the Scarecrow's price
        Click("CharacterIslandButton", 3);
        Click("CharacterBackButton");
        Assert.NotNull(Find("CanBuyNewIndicator"));

        // The Snowman has no price. Completing the last Christmas level grants it, and the shop
        // shows it as owned with its tick.
        Data.SetLevelCompleted("Christmas_3_Lvl3");
        Load("WorldScreen", 10);
        Click("CharacterIslandButton", 3);
        Assert.True(Costume("snowman").Purchased && Costume("snowman").m_tickIcon.activeSelf);
    }

    [Fact]
    public void Issue03_LevelDatabase_LooksUpLevelsWorldsAndTotals()
    {
        BootToWorld();
        LevelDatabase db = LevelDatabase.instance;
        // An unknown scene gives null, not an exception, and the world map is not a gameplay
        // level.
        Assert.Null(db.GetLevelDataForScene("NoSuchScene"));
        Assert.False(db.IsGameplayLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene()));
        LevelData gambling = db.GetLevelDataForScene("Nuclear_Gambling").Value;
        Assert.Equal(LevelTheme.Nuclear, gambling.LevelTheme);
        // Gambling and mini-game scenes have level data and a theme but are left out of each
        // world's level order, which is why Christmas counts 3 and Default counts none.
        Assert.DoesNotContain("Nuclear_Gambling", db.GetWorldLevelOrder(LevelTheme.Nuclear).Values);
        Assert.DoesNotContain("MiniGame", db.GetWorldLevelOrder(LevelTheme.Tropical).Values);
        Assert.Equal(3, db.GetWorldLevelOrder(LevelTheme.Christmas).Count);
        Assert.Empty(db.GetWorldLevelOrder(LevelTheme.Default));
        Assert.Equal(-1.5f, db.GetLevelDataForScene("Nuclear_2_Lvl2").Value.BackgroundYOffset);

        Data.SavePineapplesCollected("Tropical_1_Dim_Lvl1", 3);
        Data.SavePineapplesCollected("Hell_2_Lvl2", 2);
        Data.SetLevelCompletedNoDeath("Hell_2_Lvl2");
        // The totals add across worlds: 3 + 2 = 5 pineapples. The single no-death completion gives
        // 1 star.
        Assert.Equal(5, db.GetTotalPineapples());
        Assert.Equal(1, db.GetTotalStars());
        // Overwrites the Hell gambling scene's end-of-level scene, and GetLevelDataForScene reads
        // the change back at once.
        db.UpdateHellGamblingData("CannonBonusHell2", "hell_loop");
        Assert.Equal("CannonBonusHell2", db.GetLevelDataForScene("Hell_Gambling").Value.EndLevelScene);

        Load("Hell_2_Lvl2", 5);
        Assert.True(db.IsGameplayLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene()));
        // Once in Hell_2_Lvl2, the active-scene lookup returns the profile data saved for that
        // scene.
        Assert.Equal(2, db.GetLevelDataForActiveScene().Value.PlayerProfileData.PineapplesCollected);
    }

    [Fact]
    public void Issue03_CostumeLookups_FillTheShopTabs()
    {
        World();
        Click("CharacterIslandButton", 3);
        // The number text is the item's position over the size of the tab: the first of 2 in
        // Unloved, of 3 in Worthy and of 2 in Superior.
        Assert.Equal("Tipler", TextOf("CostumeNameText"));
        Assert.Equal("1/2", TextOf("CostumeNumberText"));

        Click("WorthyTab", 3);
        Assert.Equal("Astronaut", TextOf("CostumeNameText"));
        Assert.Equal("1/3", TextOf("CostumeNumberText"));
        Assert.Equal("500", TextOf("CostumePriceText"));
        Assert.Equal("X10", TextOf("PineapplesUnlockAmountText"));
        // The voice preview button appears for the Chef but not for the Astronaut.
        Assert.Null(Find("PreviewVOButton"));
        Run("drag WorthyScroll -300");
        Engine.Frame(2);
        Assert.Equal("Chef", TextOf("CostumeNameText"));
        Assert.Equal("2/3", TextOf("CostumeNumberText"));
        Assert.NotNull(Find("PreviewVOButton"));

        Click("SuperiorTab", 3);
        Assert.Equal("Wizard", TextOf("CostumeNameText"));
        Assert.Equal("2000", TextOf("CostumePriceText"));
        Assert.Equal("1/2", TextOf("CostumeNumberText"));
    }

    [Fact]
    public void Issue03_StatEvents_SaveProgressReportCompletionAndKeepIt()
    {
        BootToWorld();
        // Three coin events count toward an achievement without completing it. One tutorial event
        // completes its achievement and reports 100 percent to Social.
        for (int i = 0; i < 3; i++) StatSystem.StatEventHappened(StatEvent.CoinCollected);
        StatSystem.StatEventHappened(StatEvent.TutorialCompleted);
        Data.GetRequirementData("achievement_coin_hoarder", "Coins", "CoinCollected", out int times, out bool done);
        Assert.Equal(3, times);
        Assert.False(done);
        Assert.True(Data.GetAchievementCompleted("achievement_first_flush"));
        Assert.Equal(100.0, Reported().Single(a => a.id == "achievement_first_flush").percentCompleted);

        Restart();
        BootToWorld();
        // After the restart, repeating the tutorial event does not report the finished achievement
        // again. The coin count continues from the saved 3 to 4.
        StatSystem.StatEventHappened(StatEvent.TutorialCompleted);
        StatSystem.StatEventHappened(StatEvent.CoinCollected);
        Assert.DoesNotContain(Reported(), a => a.id == "achievement_first_flush");
        Data.GetRequirementData("achievement_coin_hoarder", "Coins", "CoinCollected", out times, out done);
        Assert.Equal(4, times);
    }

    /// <summary>
    /// Reads the achievements through the callback. If the callback has not run by the time
    /// LoadAchievements returns, the result is null.
    /// </summary>
    static IAchievement[] Reported()
    {
        IAchievement[] reported = null;
        Social.LoadAchievements(a => reported = a);
        return reported;
    }

    [Fact]
    public void Issue03_SFXPlayer_FollowsTheEffectsLevelUnlessPlayedIgnoringMute()
    {
        // Level 1 is marked as already notified so that no unlock voice line ducks the volumes
        // measured below.
        World(d => d.SetWorldScreenNotifiedLevel("Tropical_1_Dim_Lvl1"));
        SFXPlayer home = Find("HomeSFX").GetComponent<SFXPlayer>();
        AudioSource homeSource = home.GetComponent<AudioSource>();
        AudioSource offConfirm = Find("SfxOffSFX").GetComponent<AudioSource>();
        // With effects off, the home source goes to 0 while the off-confirmation sound plays at
        // full volume. PlayClip on the muted player leaves it at 0.
        Click("MusicToggleButton");
        Assert.Equal(0f, homeSource.volume);
        Assert.Equal(1f, offConfirm.volume);
        Assert.True(offConfirm.isPlaying);
        home.PlayClip();
        Assert.Equal(0f, homeSource.volume);

        Click("MusicToggleButton");
        Assert.Equal(1f, homeSource.volume);
        // Ducking for a voice line lowers effects players as well, to 0.4.
        AudioManager.instance.QuietMusicForVO();
        Assert.Equal(0.4f, homeSource.volume, 3);
    }

    [Fact]
    public void Issue18_SoundToggles_FlipTheSavedSettingWhileAVoiceLinePlaysOrTheGameIsPaused()
    {
        BootToWorld();
        // Once the intro has been watched, tap-to-play plays a voice line that ducks the music
        // master to 0.4.
        Data.SetIntroWatched();
        Restart();
        BootToWorld();
        Click("TapToPlayButton");
        Assert.Equal(0.4f, AudioManager.instance.MasterVolume, 3);
        // Pressing the music toggle during that line switches off both the music and the effects
        // settings and silences the music source, even though the volume was ducked.
        Click("MusicToggleButton");
        Assert.False(Data.GetBGMMusicEnable() || Data.GetSFXEnable());
        Assert.Equal(0f, AudioManager.instance.m_bgmAudioSource.volume);

        Load("Tropical_2_Lvl2");
        Click("PauseButton");
        // In the pause menu, the voice button turns the voice off and the music button turns music
        // and effects back on, so each button flips the saved setting it controls.
        Click("PauseVoiceButton");
        Click("PauseMusicButton");
        Assert.False(Data.GetVOEnable());
        Assert.True(Data.GetBGMMusicEnable() && Data.GetSFXEnable());
    }

    [Fact]
    public void Issue18_BuyLine_SpeaksTheBoughtCostumesLanguage()
    {
        // The coins and 2 pineapples on every Tropical level are meant to clear the prices and
        // pineapple locks of the three costumes bought here.
        World(d => { d.AddCoinsCollected(1500); d.SetWorldScreenNotifiedLevel(Tropical[0]); foreach (string scene in Tropical) d.SavePineapplesCollected(scene, 2); });
        Action<string, string, string> buy = (tab, drag, costume) =>
        {
            // StopVO comes first so that the clip checked after each purchase is the buy line and
            // not one left over from earlier.
            VOManager.instance.StopVO();
            Click(tab + "Tab", 3);
            if (drag != null) { Run("drag " + tab + "Scroll " + drag); Engine.Frame(2); }
            Click("PurchaseButton");
            Assert.Equal(costume, Data.PlayerCostume);
        };
        Click("CharacterIslandButton", 3);
        buy("Worthy", "-300", "chef");
        Assert.Equal("vo_fr_BuyCostume", VOManager.instance.m_audioSource.clip.name);
        buy("Unloved", "-300", "scarecrow");
        Assert.Equal("vo_en_BuyCostume", VOManager.instance.m_audioSource.clip.name);

        // A level in the Chef loads every folder in French; the Astronaut's line is English again.
        Data.SetPlayerCostume("chef");
        Load("Tropical_2_Lvl2");
        Load("WorldScreen", 10);
        Click("CharacterIslandButton", 3);
        buy("Worthy", null, "astronaut");
        Assert.Equal("vo_en_BuyCostume", VOManager.instance.m_audioSource.clip.name);
    }

    // ---- the profile ----

    [Fact]
    public void GameDataManager_FreshProfileDefaults()
    {
        BootToWorld();
        Assert.Equal("bob", Data.PlayerCostume);
        // A fresh profile starts with 25 lives, 3 mini-game attempts, a played time already in the
        // past and all three sound settings on.
        Assert.Equal(25, Data.GetLives());
        Assert.Equal(0, Data.TotalCoins);
        Assert.False(Data.GetHasInfiniteLives());
        Assert.True(Data.GetBGMMusicEnable() && Data.GetSFXEnable() && Data.GetVOEnable());
        Assert.Equal(3, Data.GetMiniGameAttempts());
        Assert.True(Data.GetMiniGamePlayedTime() < DateTime.Now);
        Assert.Equal("", Data.GetLastLevelPlayed());
        Assert.False(Data.GetIntroWatched());
    }

    [Fact]
    public void GameDataManager_KeepsProgressPerScene_RefusesUnknownScenes_DeleteWaitsForReload()
    {
        BootToWorld();
        // An unknown scene is only logged, and no PlayerPrefs key is written for it.
        Data.SavePineapplesCollected("NoSuchScene", 2);
        Assert.Contains(Engine.Log, l => l.Contains("not in level database") && l.EndsWith("NoSuchScene"));
        Assert.False(PlayerPrefs.HasKey(ProfileKeys.TotalPineapplesCollected + "NoSuchScene"));
        Data.SetLevelCompleted("Tropical_3_Lvl3");
        Data.IncrementDeathCount("Tropical_3_Lvl3");
        Data.IncrementDeathCount("Tropical_3_Lvl3");
        Data.SetInfiniteLives();

        // After Restart, completion and deaths come back for each scene, and a scene that was
        // never touched reads as not completed with 0 deaths.
        Restart();
        BootToWorld();
        Assert.True(LevelDatabase.instance.GetLevelDataForScene("Tropical_3_Lvl3").Value.PlayerProfileData.LevelCompleted);
        Assert.False(LevelDatabase.instance.GetLevelDataForScene("Tropical_2_Lvl2").Value.PlayerProfileData.LevelCompleted);
        Assert.Equal(2, Data.GetLevelDeathCount("Tropical_3_Lvl3"));
        Assert.Equal(0, Data.GetLevelDeathCount("Tropical_2_Lvl2"));
        Assert.True(Data.GetHasInfiniteLives());
        // With infinite lives saved, GetLives reads 1 after the restart.
        Assert.Equal(1, Data.GetLives());

        Data.AddCoinsCollected(50);
        // Deleting the profile leaves the loaded 50 coins in memory. Only the Restart that follows
        // reads the emptied storage back as 0.
        Data.DeleteProfileData();
        Assert.Equal(50, Data.TotalCoins);
        Restart();
        BootToWorld();
        Assert.Equal(0, Data.TotalCoins);
        Assert.False(Data.GetHasInfiniteLives());
    }

    // ---- localisation ----

    /// <summary>Writes a localisation table and language data of the test's own under a Resources root.</summary>
    string LocalisationRoot(string csv)
    {
        // Every file written here sits in the folder layout that LoadLocalisation hands to
        // Resources. The font file is left empty, so only its name is used.
        string root = Path.Combine(DataPath, "Resources");
        Directory.CreateDirectory(Path.Combine(root, "Localisation"));
        Directory.CreateDirectory(Path.Combine(root, "Fonts"));
        File.WriteAllText(Path.Combine(root, "Localisation", "Localisations.csv"), csv);
        File.WriteAllText(Path.Combine(root, "Localisation", "LanguageData.json"),
            "{\"Languages\":[{\"Name\":\"French\",\"FontResourcePath\":\"Fonts/FrenchFont\",\"RightToLeft\":\"true\"}]}");
        File.WriteAllText(Path.Combine(root, "Fonts", "FrenchFont.ttf"), "");
        return root;
    }

    LocalisationSystem LoadLocalisation(string root, SystemLanguage language)
    {
        // The current root is kept so the finally block can put it back. Later loads in the same
        // test then read the game's own files again.
        string shipped = Resources.Root;
        Restart();
        // The system language has to be set before Instance is read, because the test expects it
        // to pick the column.
        Application.systemLanguage = language;
        Resources.Root = root;
        try { return LocalisationSystem.Instance; }
        finally { Resources.Root = shipped; }
    }

    [Fact]
    public void Localisation_ParsesQuotedCommasAndFallsBackToTheFirstLanguage()
    {
        // The table covers quoted commas, a key with no text, a repeated key, an empty line, a
        // single-field row, a CRLF line ending, a short row, a trailing comma and a header with a
        // trailing space after French.
        string root = LocalisationRoot("KEY,English,French \n" +
            "GREETING,\"Hello, friend\",\"Bonjour, ami\"\n" +
            "BLANK,,Vide\n" +
            "GREETING,Again,Encore\n\nLONE\n" +
            "QUOTED,Quoted,\"Cit\u00e9\"\r\nSHORT,Short\nTRAIL,Trail,\n" +
            "LAST,Last,Dernier");

        LocalisationSystem french = LoadLocalisation(root, SystemLanguage.French);
        // The repeated GREETING row is logged and the first row wins. The quoted cell comes back
        // without its quotes and with its comma.
        Assert.Equal("Bonjour, ami", french.GetText("GREETING"));
        Assert.Equal("Dernier", french.GetText("LAST"));
        Assert.Equal("NO TEXT FOUND", french.GetText("LONE"));
        Assert.Equal("Cit\u00e9", french.GetText("QUOTED"));
        // A row without a French cell gives "MISSING_LOCALISATION", while a key with no cells at
        // all gives "NO TEXT FOUND".
        Assert.Equal("MISSING_LOCALISATION", french.GetText("SHORT"));
        Assert.Contains(Engine.Log, l => l.Contains("Multiple key GREETING"));
        Assert.Equal("FrenchFont", LocalisationSystem.m_font.name);
        Assert.True(LocalisationSystem.m_RightToLeft);

        // German has no column, so the first language, English, is used. English has no language
        // data entry here, so the font is null.
        LocalisationSystem fallback = LoadLocalisation(root, SystemLanguage.German);
        Assert.Equal(SystemLanguage.English, LocalisationSystem.m_currentLanguage);
        Assert.Equal("Hello, friend", fallback.GetText("GREETING"));
        Assert.Equal("MISSING_LOCALISATION", fallback.GetText("BLANK"));
        Assert.Equal("Trail", fallback.GetText("TRAIL"));
        Assert.Null(LocalisationSystem.m_font);
    }

    // ---- menus ----

    [Fact]
    public void ScreenManager_OpensOneScreenAtATime_AchievementsReachSocial()
    {
        World();
        string[] screens = { "WorldScreen", "CharacterScreen", "ArcadeScreen", "CreditsScreen", "DebugLevelSelectScreen", "ChristmasScreen", "TropicalScreen" };
        // Checks that the open screen is the only one of the seven listed that Find returns.
        Action<string> only = open => Assert.Equal(new[] { open }, screens.Where(s => Find(s) != null));
        foreach (string[] b in new[] {
            new[] { "CharacterIslandButton", "CharacterScreen", "CharacterBackButton" },
            new[] { "ArcadeButton", "ArcadeScreen", "ArcadeBackButton" },
            new[] { "CreditsIslandButton", "CreditsScreen", "CreditsBackButton" },
            new[] { "ChristmasButton", "ChristmasScreen", "ChristmasBackButton" },
            new[] { "DebugButton", "DebugLevelSelectScreen", "DebugBackButton" },
            new[] { "TropicalButton", "TropicalScreen", "TropicalBackButton" } })
        {
            Click(b[0]);
            only(b[1]);
            // Only the arcade screen turns the camera background black.
            if (b[1] == "ArcadeScreen") Assert.Equal(Color.black, ScreenManager.instance.m_camera.backgroundColor);
            Click(b[2]);
            only("WorldScreen");
        }
        Click("AchievementsButton");
        Assert.Contains(Engine.Log, l => l.StartsWith("ShowAchievementsUI"));
    }

    [Fact]
    public void ScreenManager_ReturnsToChristmasAfterAChristmasLevel_AndToGamblingOnce()
    {
        BootToWorld();
        // With a Christmas level saved as the last one played, the map opens on the Christmas
        // screen instead of the world screen.
        Data.SetLastLevelPlayed("Christmas_1_Lvl1");
        Load("WorldScreen", 10);
        Assert.NotNull(Find("ChristmasScreen"));
        Assert.Null(Find("WorldScreen"));
        Assert.True(Item("Christmas_Level1").Unlocked);

        // The gambling return happens once: the first reload opens the Nuclear gambling screen,
        // priced at 125, and the next reload does not.
        ScreenManager.SetReturnToGamblingScreen(LevelTheme.Nuclear);
        Load("WorldScreen", 10);
        Assert.NotNull(Find("GamblingScreen"));
        Assert.Equal("125", TextOf("GamblingEasyPriceText"));
        Load("WorldScreen", 10);
        Assert.Null(Find("GamblingScreen"));
    }

    [Fact]
    public void LevelItem_NewUnlocksAnimateOnce_Level4AsksForReview()
    {
        // Completing the first three Tropical levels unlocks level 4. Its pipe starts empty and
        // fills within 150 frames, and the review popup then opens.
        World(d => { for (int i = 0; i < 3; i++) d.SetLevelCompleted(Tropical[i]); });
        LevelItem fourth = Item("Tropical_Level4");
        Assert.True(fourth.Unlocked);
        Assert.Equal(0f, fourth.m_pipePiece.m_waterImage.fillAmount);
        Engine.Frame(150);
        Assert.NotNull(Find("ReviewPopup"));
        Assert.True(Data.GetWorldScreenNotifiedLevel(Tropical[3]));

        // On the second visit the level is already notified, so the pipe is full straight away and
        // no review popup appears.
        Load("WorldScreen", 2);
        Assert.Equal(1f, Item("Tropical_Level4").m_pipePiece.m_waterImage.fillAmount);
        Engine.Frame(150);
        Assert.Null(Find("ReviewPopup"));
    }

    [Fact]
    public void PreLevelBar_ShowsPresentAndStar_IgnoresLockedLevels()
    {
        World(d =>
        {
            d.SetLevelCompleted(Tropical[2]);
            d.SetPrizeCollected(Tropical[3]);
            d.SetLevelCompletedNoDeath(Tropical[3]);
        });
        // Tropical[3] is level 4. Collecting its present and a no-death completion switch the
        // empty present and empty star images off.
        Click("Tropical_Level4");
        Assert.Equal("Level 4", TextOf("PreLevelNumberText"));
        Assert.NotNull(Find("PreLevelPresentCollected"));
        Assert.False(Find("PreLevelPresentEmpty").GetComponent<Image>().enabled);
        Assert.NotNull(Find("PreLevelStar"));
        Assert.False(Find("PreLevelStarEmpty").GetComponent<Image>().enabled);
        // Level 5 is still locked, so clicking it leaves the bar on level 4.
        Click("Tropical_Level5");
        Assert.Equal("Level 4", TextOf("PreLevelNumberText"));
    }

    [Fact]
    public void PreLevelBar_PlayNeedsALifeOrInfiniteLives()
    {
        // With 0 lives, Play opens the out-of-lives screen and stays on the map.
        World(d => d.SetLives(0));
        Click("Tropical_Level1");
        Click("PlayButton", 60);
        Assert.Equal("WorldScreen", Scene);
        Assert.NotNull(Find("OutOfLivesScreen"));

        // Infinite lives close that screen on the next frame, and Play then loads the level.
        Data.SetInfiniteLives();
        Engine.Frame();
        Assert.Null(Find("OutOfLivesScreen"));
        Click("PlayButton", 60);
        Assert.Equal("Tropical_1_Dim_Lvl1", Scene);
    }

    [Fact]
    public void CostumeItem_PineappleLock_OwnedKeepsIt_SceneCostumeGrantedOnce()
    {
        World(d =>
        {
            // 9 pineapples leave the Astronaut locked behind its X10 requirement. The Chef is
            // owned, so it keeps its tick with no lock.
            for (int i = 0; i < 3; i++) d.SavePineapplesCollected(Tropical[i], 3);
            d.SetCostumePurchased(global::Costume.Chef, false);
        });
        Click("CharacterIslandButton", 3);
        Assert.True(Costume("astronaut").Locked);
        Assert.True(Costume("astronaut").m_lockedIcon.activeSelf);
        Assert.False(Costume("chef").Locked);
        Assert.True(Costume("chef").m_tickIcon.activeSelf);
        CostumeItem snowman = Costume("snowman");
        // Until its world is completed, the Snowman is locked, shows "???" as its name and has
        // price 0.
        Assert.True(snowman.Locked && snowman.LockedtillWorldCompleted);
        Assert.Equal("???", snowman.Name);
        Assert.Equal(0, snowman.Price);

        Data.SetLevelCompleted("Christmas_3_Lvl3");
        Load("WorldScreen", 10);
        Click("CharacterIslandButton", 3);
        Assert.True(Costume("snowman").Purchased && !Costume("snowman").Locked);
        Assert.True(Data.GetCostumePurchased(global::Costume.Snowman));
        Assert.Equal("You finished the Christmas levels! The Snowman is yours.", TextOf("UnlockedText"));
        Assert.Equal("main_head_smile_snowman", Find("UnlockedHeadImage").GetComponent<Image>().sprite.name);

        // After OK, the unlocked screen does not show again on later visits.
        Click("UnlockedOkButton");
        Load("WorldScreen", 10);
        Click("CharacterIslandButton", 3);
        Assert.Null(Find("CharacterUnlockedScreen"));
    }

    [Fact]
    public void Gambling_TooFewCoinsOpenNeedCoins_OnePurchaseWhileLoading()
    {
        // 20 coins are below the easy price of 25, so the island stays in its not-ready animation
        // and the game opens the need-coins screen.
        World(d => { d.SetLevelCompleted(Tropical[0]); d.AddCoinsCollected(20); });
        Assert.True(Find("TropicalGamblingIsland").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("GamblingIsland"));
        Click("TropicalGamblingIsland");
        Click("GamblingEasyButton", 60);
        Assert.NotNull(Find("NeedCoinsScreen"));
        Assert.Equal(20, Data.TotalCoins);
        Assert.Equal("WorldScreen", Scene);

        // 20 + 40 = 60 coins make the island ready. Two quick clicks on the easy button charge
        // only once: 60 − 25 = 35.
        Data.AddCoinsCollected(40);
        Load("WorldScreen", 10);
        Assert.True(Find("TropicalGamblingIsland").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("GamblingIslandReady"));
        Click("TropicalGamblingIsland");
        Click("GamblingEasyButton");
        Click("GamblingEasyButton");
        Assert.Equal(35, Data.TotalCoins);
    }

    [Fact]
    public void MiniGameButton_LockedUntilLevel3_AttemptsRefillAfter24Hours()
    {
        World();
        Click("ArcadeButton");
        Assert.NotNull(Find("MiniGameLocked"));
        // Before the unlock, the arcade shows the lock, the button loads nothing and the attempt
        // count stays at 3.
        Click("MiniGameButton", 60);
        Assert.Equal("WorldScreen", Scene);
        Assert.Equal(3, Data.GetMiniGameAttempts());

        Data.SetLevelCompleted(Tropical[1]);
        Data.SetMiniGameAttempt(0);
        // With 0 attempts and a played time one hour ahead, the game stays unavailable.
        Data.SetMiniGamePlayedTime(DateTime.Now.AddHours(1));
        Load("WorldScreen", 10);
        Click("ArcadeButton");
        Assert.Null(Find("MiniGameReadyIsland"));
        Click("MiniGameButton", 60);
        Assert.Equal("WorldScreen", Scene);

        // A played time one second in the past refills the attempts to 3 and moves the played time
        // about 24 hours ahead.
        Data.SetMiniGamePlayedTime(DateTime.Now.AddSeconds(-1));
        Load("WorldScreen", 10);
        Click("ArcadeButton");
        Assert.NotNull(Find("MiniGameReadyIsland"));
        Assert.Equal(3, Data.GetMiniGameAttempts());
        Assert.InRange(Data.GetMiniGamePlayedTime(), DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24.1));
    }

    [Fact]
    public void EndGameBonusButton_OpensAt42Stars()
    {
        BootToWorld();
        // The three worlds' levels make up the 42 stars. Skipping the first leaves 41, which keeps
        // the bonus button from taking a click.
        string[] worlds = new[] { LevelTheme.Tropical, LevelTheme.Nuclear, LevelTheme.Hell }.SelectMany(t => LevelDatabase.instance.GetWorldLevelOrder(t).Values).ToArray();
        foreach (string scene in worlds.Skip(1)) Data.SetLevelCompletedNoDeath(scene);
        Load("WorldScreen", 10);
        Click("ArcadeButton");
        Assert.Equal("41 / 42", TextOf("BonusLevelStarsText"));
        Assert.False(Engine.Click(Find("BonusLevelButton")));

        Data.SetLevelCompletedNoDeath(worlds[0]);
        Load("WorldScreen", 10);
        Click("ArcadeButton");
        Assert.Null(Find("BonusLevelLock"));
        Click("BonusLevelButton", 60);
        Assert.Equal("BonusLevel1", Scene);
    }

    [Fact]
    public void EndGameVolcano_EruptsAfterLastHellLevelAndOffersTheEndVideo()
    {
        // Completing the last Hell level starts the volcano's eruption animation. Clicking the
        // volcano offers the end video, and Rewatch logs its playback and closes the popup.
        World(d => d.SetLevelCompleted("Hell_14_Lvl14"));
        Assert.True(Find("Volcano").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("VolcanoErrupt"));
        Click("Volcano");
        Assert.NotNull(Find("RewatchPopup"));
        Click("RewatchButton");
        Assert.Contains("PlayFullScreenMovie EndVideo.mp4", Engine.Log);
        Assert.Null(Find("RewatchPopup"));
    }

    [Fact]
    public void VOManager_SpeaksTheCostumeLanguageAndDucksTheMusic()
    {
        BootToWorld();
        // The Chef costume makes tap-to-play speak the French line, and that line ducks both the
        // music and effects masters to 0.4.
        Data.SetPlayerCostume("chef");
        Data.SetIntroWatched();
        Restart();
        BootToWorld();
        Click("TapToPlayButton");
        Assert.NotNull(Find("WorldScreen"));
        Assert.Equal("vo_fr_TapToPlay", VOManager.instance.m_audioSource.clip.name);
        Assert.Equal(0.4f, AudioManager.instance.MasterVolume, 3);
        Assert.Equal(0.4f, AudioManager.instance.SFXMasterVolume, 3);

        // After stopping the voice line, one frame brings the master back to 1.
        VOManager.instance.StopVO();
        Engine.Frame();
        Assert.Equal(1f, AudioManager.instance.MasterVolume);
        // With music toggled off, a voice line that plays keeps the music master at 0 rather than
        // ducking it to 0.4.
        Click("MusicToggleButton");
        VOManager.instance.PlayLevelCompleteVO();
        Assert.True(VOManager.instance.VOPlaying());
        Assert.Equal(0f, AudioManager.instance.MasterVolume);
    }
}
