/*
 * Drives the game headlessly through the first eleven player journeys and checks what the player
 * would see and what gets saved. MenuTest gives every test the same helpers. Most tests boot to
 * the world map, or call World to write saved data through the game first and then reload the map
 * so it is rebuilt from that data. Clicks go through Click, which asserts that the object took the
 * click and then advances a set number of frames so the results can settle before the asserts.
 * Scene names, object names and saved values are the only link between the steps, so each assert
 * relies on the frames given to the step before it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>What the menu tests share: the game's own state and the world map reached as after a level.</summary>
public abstract class MenuTest : GameTest
{
    /// <summary>
    /// Both properties are read fresh on each access, so after a Restart or a scene load they show
    /// the current singleton and the current active scene.
    /// </summary>
    protected static GameDataManager Data { get { return GameDataManager.instance; } }
    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// First throws if no LevelItem has that name, so a missing map item fails the test at this
    /// call, not at a later assert.
    /// </summary>
    protected static LevelItem Item(string name) { return Engine.All<LevelItem>().First(i => i.name == name); }

    /// <summary>One of the example's commands, as a player types it.</summary>
    protected static string Run(string command) { return Program.Run(command.Split(' ')); }

    /// <summary>
    /// Clicks the object that Find returns for the name and then advances the frames.
    /// </summary>
    protected static void Click(string name, int frames = 1) { Click(Find(name), frames); }
    protected static void Click(GameObject go, int frames = 1)
    {
        // Engine.Click returns false when the object does not accept the click, and this assert
        // turns that into a test failure with the given message.
        Assert.True(Engine.Click(go), "not clickable");
        // The default of one frame lets the click's handlers run. Callers that load a scene pass
        // larger counts, for example 60.
        Engine.Frame(frames);
    }

    /// <summary>Boots, saves through the game what `save` sets, then comes back to the map as after a level.</summary>
    protected void World(Action<GameDataManager> save = null)
    {
        // The profile has to be loaded before save runs, so that the setters write into the live
        // GameDataManager.
        BootToWorld();
        if (save != null) save(Data);
        // Reloading WorldScreen with 10 frames makes the map read back what save stored. Without
        // it, the map built during boot would still show the earlier state.
        Load("WorldScreen", 10);
        Assert.NotNull(Find("WorldScreen"));
    }
}

/// <summary>Jobs 1-11 of shared/jobs.md: the menus, the saved profile and the sound, each from its start.</summary>
public class MenuJobsTests : MenuTest
{
    /// <summary>
    /// Boot alone has to leave the world map active at build index 1, a single PersistentScripts
    /// object, the level tables filled and no logged errors.
    /// </summary>
    [Fact]
    public void Job01_Boot_CreatesPersistentScriptsAndLoadsWorldScreen()
    {
        BootToWorld();
        Assert.Equal("WorldScreen", Scene);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Single(Engine.All<PersistentScripts>());
        // The Hell lookup uses key 14 for the fourteenth level, so the level order is keyed by
        // level number and not by a zero-based index.
        Assert.Equal(14, LevelDatabase.instance.GetWorldLevelOrder(LevelTheme.Nuclear).Count);
        Assert.Equal("Hell_14_Lvl14", LevelDatabase.instance.GetWorldLevelOrder(LevelTheme.Hell)[14]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job02_SavedProfile_ComesBackAfterRestart()
    {
        // Every setter below writes a different part of the profile. Restart followed by
        // BootToWorld then shows which of them come back from storage.
        BootToWorld();
        Data.AddCoinsCollected(120);
        Data.SetLives(7);
        Data.SetPlayerCostume("chef");
        Data.SavePineapplesCollected("Tropical_2_Lvl2", 2);
        Data.SetLevelCompleted("Tropical_2_Lvl2");
        Data.SetLevelCompletedNoDeath("Tropical_2_Lvl2");
        Data.SetSFXEnabled(false);

        Restart();
        BootToWorld();
        Assert.Equal(120, Data.TotalCoins);
        Assert.Equal(7, Data.GetLives());
        Assert.Equal("chef", Data.PlayerCostume);
        LevelData.PlayerProfileLevelData level = LevelDatabase.instance.GetLevelDataForScene("Tropical_2_Lvl2").Value.PlayerProfileData;
        Assert.Equal(2, level.PineapplesCollected);
        Assert.True(level.LevelCompleted && level.LevelCompletedNoDeath);
        // Turning only the effects off leaves the music master at 1, so each setting is restored
        // on its own.
        Assert.Equal(0f, AudioManager.instance.SFXMasterVolume);
        Assert.Equal(1f, AudioManager.instance.MasterVolume);
    }

    [Fact]
    public void Job03_Localisation_GivesRowTextAndFont()
    {
        BootToWorld();
        Assert.Equal("Level", LocalisationSystem.Instance.GetText("LABEL_LEVEL"));
        // A missing id gives the fixed text "NO TEXT FOUND" rather than null or an exception.
        Assert.Equal("NO TEXT FOUND", LocalisationSystem.Instance.GetText("NO_SUCH_ID"));
        Assert.Equal("GO!", TextOf("PlayButtonText"));
        Assert.Equal("GameFont", Find("PreLevelNumberText").GetComponent<Text>().font.name);
    }

    [Fact]
    public void Job04_Menu_SplashThenTapToPlaySendsNewPlayerIntoTutorial()
    {
        BootToWorld();
        // On a fresh profile, boot logs the splash movie and leaves the map hidden until the tap.
        Assert.Contains("PlayFullScreenMovie SyroZo.mp4", Engine.Log);
        Assert.Null(Find("BlackOverlay"));
        Assert.True(Find("SplashAudio").GetComponent<AudioSource>().enabled);
        Assert.Null(Find("WorldScreen"));

        // 60 frames give the tutorial scene time to load. A player who has not watched the intro
        // is sent to the first Tropical level, not to the map.
        Click("TapToPlayButton", 60);
        Assert.Equal("Tropical_1_Dim_Lvl1", Scene);
        Assert.NotNull(TiplerController.instance);
    }

    [Fact]
    public void Job05_WorldMap_UnlocksFromSavedCompletionAndMarksNewUnlockNotified()
    {
        // Three pineapples and a no-death completion on level 1 should unlock level 2 only, draw
        // the third pineapple as collected and show the star.
        World(d =>
        {
            d.SavePineapplesCollected("Tropical_1_Dim_Lvl1", 3);
            d.SetLevelCompleted("Tropical_1_Dim_Lvl1");
            d.SetLevelCompletedNoDeath("Tropical_1_Dim_Lvl1");
        });
        LevelItem first = Item("Tropical_Level1"), second = Item("Tropical_Level2"), third = Item("Tropical_Level3");
        Assert.True(first.Unlocked && second.Unlocked);
        Assert.False(third.Unlocked);
        Assert.Equal("pineapple_collected", first.m_pineapples.m_pineapple3.sprite.name);
        Assert.NotNull(Find("Tropical_Level1_Star"));
        Assert.NotNull(Find("Tropical_Level3_DottedLine"));
        Assert.False(third.m_levelFillImage.enabled);
        Assert.Null(Find("HandPointer"));
        Assert.True(Find("TropicalGamblingIsland").GetComponent<Button>().interactable);
        // Level 2 is unlocked but not yet marked as notified, because its unlock animation has not
        // played yet.
        Assert.False(Data.GetWorldScreenNotifiedLevel("Tropical_2_Lvl2"));

        // After 100 frames the pipe into level 2 has filled, the level has been marked as notified
        // so the animation won't play again, and the level shows the unlocked colour.
        Engine.Frame(100);
        Assert.True(second.m_pipePiece.m_waterImage.fillAmount >= 1f);
        Assert.True(Data.GetWorldScreenNotifiedLevel("Tropical_2_Lvl2"));
        Assert.Equal(second.m_levelUnlockedColor, second.m_levelFillImage.color);

        // A drag of a page and a half snaps the map to the Nuclear page, locked: pineapples have/need.
        Assert.Null(Find("LockedScreen"));
        Run("drag WorldScrollView -3000");
        Engine.Frame(40);
        // The third argument compares the two values to 3 decimal places. The "3/20" below is the
        // 3 pineapples saved for level 1 against the 20 that the locked screen asks for.
        Assert.Equal(2f / 3f, Find("WorldScrollView").GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
        Assert.Equal("3/20", TextOf("LockedPineapplesText"));
    }

    [Fact]
    public void Job06_LevelStart_LevelItemFillsPreLevelBarAndPlayLoadsLevel()
    {
        // One death and two pineapples give a bar with "1" deaths, the second pineapple shown, no
        // third pineapple and no present.
        World(d =>
        {
            d.SavePineapplesCollected("Tropical_1_Dim_Lvl1", 2);
            d.IncrementDeathCount("Tropical_1_Dim_Lvl1");
        });
        Click("Tropical_Level1");
        Assert.Equal("Level 1", TextOf("PreLevelNumberText"));
        Assert.Equal("1", TextOf("PreLevelDeathsText"));
        Assert.NotNull(Find("PreLevelPineapple2"));
        Assert.Null(Find("PreLevelPineapple3"));
        Assert.Null(Find("PreLevelPresent"));

        Click("PlayButton", 60);
        Assert.Equal("Tropical_1_Dim_Lvl1", Scene);
        // Pressing Play records the level as the last one played, which the return to the map
        // reads later.
        Assert.Equal("Tropical_1_Dim_Lvl1", Data.GetLastLevelPlayed());
    }

    [Fact]
    public void Job07_CostumeShop_BuySelectAndDressTheHero()
    {
        // The map should open with 1000 coins and Tipler's owned flag set, so that the shop's
        // Unloved tab is what the drag moves through.
        World(d => { d.AddCoinsCollected(1000); d.SetCostumePurchased(Costume.Tipler, false); });
        Click("CharacterIslandButton", 5);
        Run("drag UnlovedScroll -300");
        Engine.Frame(5);
        Assert.Equal("Scarecrow", TextOf("CostumeNameText"));
        Assert.Equal("150", TextOf("CostumePriceText"));

        // Buying deducts the price (1000 − 150 = 850), marks the Scarecrow as owned and puts it on
        // at once.
        Click("PurchaseButton");
        Assert.Equal(850, Data.TotalCoins);
        Assert.True(Data.GetCostumePurchased(Costume.Scarecrow));
        Assert.Equal("scarecrow", Data.PlayerCostume);
        Assert.Equal("Selected", TextOf("CostumeStatusText"));

        // Run passes the item's number to the example's click command. Items 1 and 2 switch
        // between the default costume and the one just bought.
        Run("click CostumeItem 1");
        Assert.Equal("bob", Data.PlayerCostume);
        Run("click CostumeItem 2");
        Assert.Equal("scarecrow", Data.PlayerCostume);

        // two more parts numbered alike in the sheet: each still finds its own costume sprite
        AssetManager.instance.m_mainSprites = AssetManager.instance.m_mainSprites.Concat(new[] { "bob-Hand-1", "bob-Foot-1", "scarecrow-Hand-1", "scarecrow-Foot-1" }
            .Select(n => new Sprite { name = "Characters_" + n })).ToArray();
        // Loading a level dresses the hero after the extra look-alike sprites have been added, so
        // the head sprite shows which name the lookup matched.
        Load("Tropical_1_Dim_Lvl1", 5);
        Assert.Equal("Characters_scarecrow-Head", Find("TiplerHead").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Job08_Gambling_TakesThePriceAndLoadsTheChosenBonus()
    {
        // Completing Tropical level 1 opens the Tropical gambling island, and 100 coins cover the
        // easy game.
        World(d => { d.SetLevelCompleted("Tropical_1_Dim_Lvl1"); d.AddCoinsCollected(100); });
        Click("TropicalGamblingIsland");
        Assert.Equal("25", TextOf("GamblingEasyPriceText"));
        Assert.Equal("25 - 30", TextOf("GamblingEasyPrizeText"));

        // The easy game costs 25 (100 − 25 = 75), loads the Tropical gambling scene and caps gold
        // at the upper end of the "25 - 30" prize.
        Click("GamblingEasyButton", 60);
        Assert.Equal(75, Data.TotalCoins);
        Assert.Equal("Tropical_Gambling", Scene);
        Assert.Equal("CannonBonusTropical 3", LevelDatabase.instance.GetLevelDataForScene("Tropical_Gambling").Value.EndLevelScene);
        Assert.True(LevelController.instance.IsGamblingScene);
        Assert.Equal(30, LevelController.instance.MaxGold);
    }

    [Fact]
    public void Job09_MiniGame_SpendsAnAttemptAndPaysCoinsTimesMultiplierOnce()
    {
        // The attempt count drops from a fresh 3 to 2 as soon as the mini game loads.
        World(d => d.SetLevelCompleted("Tropical_2_Lvl2"));
        Click("ArcadeButton");
        Assert.NotNull(Find("MiniGameReadyIsland"));
        Click("MiniGameButton", 60);
        Assert.Equal("MiniGame", Scene);
        Assert.Equal(2, Data.GetMiniGameAttempts());

        MiniGameController mini = Engine.All<MiniGameController>().Single();
        // The loop stops at the end screen or after 3000 frames. The 3000-frame cap keeps a game
        // that never ends from hanging the test.
        for (int i = 0; i < 3000 && LevelController.instance.LevelState != LevelController.LevelStates.EndScreen; i++)
        {
            // The falling coins are steered onto the hero, as a player running under them would.
            foreach (FallingCoin coin in Engine.All<FallingCoin>().Where(c => c.gameObject.activeInHierarchy))
                coin.transform.position = TiplerController.instance.transform.position;
            Engine.Frame();
        }
        // Both values are read before the 300 frames that return to the map, while the level
        // controller still holds this run's totals.
        int coins = LevelController.instance.CoinsCollected, multiplier = mini.Multiplier;
        Assert.True(coins > 0 && multiplier > 1, coins + " x " + multiplier);

        Engine.Frame(300);
        Assert.Equal("WorldScreen", Scene);
        // With a fresh profile at 0 coins, the total equals one payout of coins times multiplier.
        // A second payout would double it.
        Assert.Equal(coins * multiplier, Data.TotalCoins);
    }

    [Fact]
    public void Job10_CreditsScrollAndDebugListLoadsLevel()
    {
        World();
        Click("CreditsIslandButton");
        // The credits move upward while they play: over 100 frames the roll's y must rise by more
        // than one unit.
        float start = Find("CreditsRoll").transform.position.y;
        Engine.Frame(100);
        Assert.True(Find("CreditsRoll").transform.position.y > start + 1f);

        Click("CreditsBackButton");
        Click("DebugButton", 2);
        // The expected icon count is computed from the Tropical level count (count × 3 + 5), so it
        // still holds if that count changes.
        Assert.Equal(LevelDatabase.instance.GetWorldLevelOrder(LevelTheme.Tropical).Count * 3 + 5, Engine.All<DebugLoadScene>().Count());
        Run("click DebugLevelIcon 20");
        Engine.Frame(5);
        Assert.Equal("Nuclear_6_Lvl6", Scene);
    }

    [Fact]
    public void Job11_Sound_TogglesAreSavedAndRestored()
    {
        // Level 1 already shown unlocked, so no unlock line ducks the music.
        World(d => d.SetWorldScreenNotifiedLevel("Tropical_1_Dim_Lvl1"));
        Click("MusicToggleButton");
        Assert.Equal(0f, AudioManager.instance.MasterVolume);
        Assert.Equal(0f, AudioManager.instance.m_bgmAudioSource.volume);
        Click("VoiceToggleButton");
        Assert.Equal(0f, AudioManager.instance.VOMasterVolume);
        Assert.Equal(0f, VOManager.instance.m_audioSource.volume);

        // A track started while another fades out keeps its level.
        Click("MusicToggleButton");
        // A fade of one second is started and then interrupted after 10 frames by a new track.
        // After 60 more frames the new track must be at full volume, not left at the faded level.
        AudioManager.instance.PlayBGMTrack("tropical_loop");
        AudioManager.instance.FadeOutBGMTrack(1f);
        Engine.Frame(10);
        AudioManager.instance.PlayBGMTrack("BONUS_LOOP");
        Engine.Frame(60);
        Assert.Equal(1f, AudioManager.instance.m_bgmAudioSource.volume);
        // Music goes back off before the restart, so all three masters are expected to come back
        // as 0. The effects master coming back as 0 shows that the music toggle also saves effects
        // as off.
        Click("MusicToggleButton");

        Restart();
        BootToWorld();
        Assert.Equal(0f, AudioManager.instance.MasterVolume);
        Assert.Equal(0f, AudioManager.instance.SFXMasterVolume);
        Assert.Equal(0f, AudioManager.instance.VOMasterVolume);
    }
}
