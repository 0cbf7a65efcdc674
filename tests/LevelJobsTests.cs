using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the example's levels as a player would (touches through the stand-in Input).
/// </summary>
public abstract class LevelTest : GameTest, IDisposable
{
    /// <summary>A run has not worked if game code threw inside a message on the way (the engine keeps those).</summary>
    void IDisposable.Dispose()
    {
        try { Assert.Empty(Engine.Errors.Select(e => e.GetType().Name + ": " + e.Message)); }
        finally { Dispose(); }
    }

    protected const string PlainLevel = "Tropical_2_Lvl2";
    /// <summary>The tutorial level: the generic layout 250 to the left, the intro and the tutorials on it.</summary>
    protected const string TutorialLevel = "Tropical_1_Dim_Lvl1";

    /// <summary>A fixed seed makes the bonus runs (boulder rows, prizes) the same on every run.</summary>
    protected LevelTest() { UnityEngine.Random.InitState(1); }
    protected static TiplerController Hero { get { return TiplerController.instance; } }
    protected static LevelController Level { get { return LevelController.instance; } }
    protected static GameDataManager Data { get { return GameDataManager.instance; } }
    protected static float X { get { return Hero.transform.position.x; } }
    protected static LevelController.LevelStates State { get { return Level.LevelState; } }

    /// <summary>Boots, loads the level and runs until it is Playing (the hero near its start).</summary>
    protected void Play(string scene = PlainLevel)
    {
        BootToWorld();
        Load(scene, 1);
        RunUntil(() => State == LevelController.LevelStates.Playing);
    }

    /// <summary>Runs one frame at a time until the condition holds (at most max frames); returns it.</summary>
    protected static bool RunUntil(Func<bool> done, int max = 1500)
    {
        for (int i = 0; i < max && !done(); i++) Engine.Frame();
        return done();
    }

    /// <summary>As RunUntil, jumping whenever the floor ends just ahead of the hero.</summary>
    protected static bool RunJumping(Func<bool> done, int max = 1500)
    {
        for (int i = 0; i < max && !done(); i++)
        {
            Vector2 ahead = new Vector2(X + 2.5f * Hero.Direction, 1f);
            if (Hero.IsLanded && Physics2D.Raycast(ahead, Vector2.down, 3f, LayerMask.GetMask("Pipe")).collider == null) Tap(true, 5);
            else Engine.Frame();
        }
        return done();
    }

    protected static void RunTo(float x) { Assert.True(RunUntil(() => X >= x), "hero stopped at " + X); }
    protected static void Seconds(float s) { Engine.Frame(Mathf.CeilToInt(s / 0.02f)); }

    /// <summary>Jumps the gap of the generic level (x 50 to 54); the gap coin is taken on the way.</summary>
    protected static void JumpGap() { RunTo(47f); Tap(true, 5); }

    /// <summary>Jump (right held that many frames), then hold left until he is down again: a butt slam.</summary>
    protected static void Slam(int air = 8, int jump = 1)
    {
        Tap(true, jump);
        Engine.Frame(air);
        Engine.Press(1, new Vector2(Screen.width * 0.1f, Screen.height * 0.1f));
        Engine.Frame(2);
        RunUntil(() => Hero.IsLanded || Hero.transform.position.y < -5f, 60);
        Engine.Release(1);
        Engine.Frame();
    }

    /// <summary>Two held jumps, the second just past the start of the fall: the highest jump.</summary>
    protected static void DoubleJump() { Tap(true, 8); Engine.Frame(2); Tap(true, 8); }

    protected static void Duck(int frames) { Hold(false); Engine.Frame(frames); Let(false); }

    /// <summary>Runs to x, making each move at its x on the way (those behind the hero are past).</summary>
    protected static void Moves(float to, params (float x, Action move)[] moves)
    {
        foreach (var (x, move) in moves)
            if (x >= X && x < to) { RunTo(x); move(); }
        RunTo(to);
    }

    /// <summary>
    /// Level 5 as a player passes it, up to x: the gap, a double jump over the burn pipe (a held one only
    /// reaches it when burn is set), ducking under the arrow and the swinger's ball, double jumps over
    /// the swords and the fire pipe.
    /// </summary>
    protected static void Hazards(float to, bool burn = false)
    {
        Moves(to, (47f, () => Tap(true, 5)), (92f, burn ? () => Tap(true, 8) : DoubleJump), (112f, () => Duck(30)),
            (150f, () => Duck(30)), (163f, DoubleJump), (178.4f, DoubleJump));
    }

    /// <summary>
    /// Level 7 as a player passes it, up to x: over the gaps onto the turn pipe, round by the reverse
    /// pipes and the lower pipe, up the lift, a double jump onto the sliding pipe, a hop to the switch
    /// and a slam on its plate.
    /// </summary>
    protected static void Turns(float to)
    {
        Moves(to, (47f, () => Tap(true, 5)), (92f, () => Tap(true, 8)), (179.1f, DoubleJump), (200.3f, () => Tap(true, 8)),
            (211.1f, () => Slam(4, 4)));
    }

    protected static void Hold(bool right) { Engine.Press(right ? 2 : 1, new Vector2(Screen.width * (right ? 0.9f : 0.1f), Screen.height * 0.1f)); Engine.Frame(); }
    protected static void Let(bool right) { Engine.Release(right ? 2 : 1); Engine.Frame(); }
    protected static void Click(string name) { Assert.True(Engine.Click(Find(name)), name); Engine.Frame(); }
    protected static void Event(string name, string function) { Engine.AnimationEvent(Find(name), function); Engine.Frame(); }
    protected static bool Shown(string name) { return Find(name) != null; }

    /// <summary>
    /// The bonus run from the cannon's launch event to the win or a death, tapping while the first run's
    /// tutorial asks for taps, then jumping a boulder row when staying would be hit and a jump would not
    /// (boulders run left at 50, the hero right at 26; a jump held 6 frames rises 3.4, as one at 26 with no hold).
    /// </summary>
    protected static void RunBonus(Action landed = null)
    {
        Event("BonusCannonPipe", "RotateTowardsAngle");
        for (int i = 0; i < 800 && !Shown("BonusWinScreen") && !Hero.TiplerDead(); i++)
        {
            if (landed != null && Hero.State == TiplerController.TiplerState.CannonLaunched && Hero.IsLanded) { landed(); landed = null; }
            Boulder[] rows = Engine.All<Boulder>().Where(b => b.gameObject.activeInHierarchy && b.transform.position.x > X - 3f).ToArray();
            float y = Hero.transform.position.y, vy = Hero.IsLanded ? 0f : Hero.CurretVelocity.y;
            if (Shown("BonusGameTutorialPrompt")) Tap(true, 2);
            else if (Hero.State == TiplerController.TiplerState.CannonLaunched && Hit(rows, y, vy) && !Hit(rows, y, 26f)) Tap(true, 6);
            else Engine.Frame();
        }
    }

    /// <summary>Whether the hero's path (jumping at vy, or running on at 0) comes within 2 of a boulder (1.75 touches).</summary>
    static bool Hit(Boulder[] rows, float y, float vy)
    {
        for (float t = 0f; t < 0.7f; t += 0.02f)
        {
            Vector2 hero = new Vector2(X + 26f * t, Mathf.Max(1.5f, y + vy * t - 49f * t * t) - 0.25f);
            if (rows.Any(b => (new Vector2(b.transform.position.x - 50f * t, b.transform.position.y) - hero).sqrMagnitude < 2f * 2f)) return true;
        }
        return false;
    }

    /// <summary>Plays the generic level through to the end screen.</summary>
    protected static void Finish()
    {
        JumpGap();
        Assert.True(RunUntil(() => State == LevelController.LevelStates.EndScreen), "no end at " + X);
    }
}

/// <summary>One test a job of shared/jobs.md (12 to 28), plus the runs issues 4, 8 and 14 ask for.</summary>
public class LevelJobsTests : LevelTest
{
    [Fact]
    public void Job12_LevelLoad_SpawnsCameraOnHeroSetsThemeJoinsBonusSceneAndOpens()
    {
        Play();
        Assert.Equal(LevelController.LevelStates.Playing, State);
        Assert.Same(Hero.transform, CameraFollow.instance.m_target);
        Assert.Equal(LevelThemeKing.GetBackgroundColor(LevelTheme.Tropical), Camera.main.backgroundColor);
        Assert.StartsWith("TropicalBackground", GameObject.FindGameObjectWithTag("ThemeBackground").name);
        // The end piece (x 204, 20 wide) and the bonus start piece (10 wide) abut: 204 + 10 + 5.
        Assert.Equal(219f, GameObject.FindGameObjectWithTag("BonusRoot").transform.position.x, 3);
        Seconds(0.6f);
        Assert.Equal(0f, Camera.main.GetComponent<ScreenTransitionImageEffect>().maskValue);
    }

    [Fact]
    public void Job13_Hero_RunsJumpsAgainInTheAirDucksSlamsAndLands()
    {
        Play();
        Assert.Equal(20f, Hero.CurretVelocity.x, 3);
        Assert.True(Hero.IsLanded);
        Tap(true);
        Engine.Frame(10);
        Assert.False(Hero.IsLanded);
        float falling = Hero.CurretVelocity.y;
        Tap(true);
        Assert.True(Hero.CurretVelocity.y > falling + 10f, "no air jump");
        Assert.True(RunUntil(() => Hero.IsLanded, 100));
        Assert.InRange(Hero.transform.position.y, 1.4f, 1.6f);

        Hold(false);
        Engine.Frame(2); // the hero reads the sections InputManager set the frame before
        Assert.True(Hero.IsDucked);
        Assert.Equal(0.6f, Hero.m_collider.radius, 3);
        Let(false);
        Engine.Frame();
        Assert.Equal(1.25f, Hero.m_collider.radius, 3);

        Tap(true);
        Engine.Frame(8);
        Hold(false);
        Engine.Frame(2);
        Assert.True(Hero.IsButtBombing);
        Assert.False(Hero.IsDucked);
        Assert.True(RunUntil(() => Hero.IsLanded, 60));
        Assert.False(Hero.IsButtBombing);
    }

    [Fact]
    public void Job14_SpecialPipes_ReversePipesLiftSlideAndSwitchBridgeCarryTheHeroThroughLevel7()
    {
        Play("Tropical_7_Lvl7");
        Turns(100f);
        Assert.True(RunUntil(() => Hero.Direction < 0f, 100), "no turn");
        Assert.InRange(X, 128f, 135f);
        Assert.True(RunUntil(() => Hero.Direction > 0f, 300), "no turn back");
        Assert.Equal(-3.5f, Hero.transform.position.y, 1); // dropped to the lower pipe
        RunTo(163f);
        Assert.Equal(1.5f, Hero.transform.position.y, 0); // the lift took him up to the checkpoint pipe
        Turns(203f);
        Assert.True(Find("SlidePipe").transform.position.x < 200f, "the slide did not move"); // he came over on it
        Assert.False(Find("SwitchBridgePipe").transform.Find("Collider").gameObject.activeSelf);
        Turns(221f);
        Assert.True(Find("SwitchBridgePipe").transform.Find("Collider").gameObject.activeSelf);
        Assert.True(RunUntil(() => State == LevelController.LevelStates.EndScreen), "no end at " + X);
        Assert.Equal(25, Data.GetLives());
    }

    [Fact]
    public void Job15_Pickups_CoinsAndPineapplesAreCounted()
    {
        Play();
        RunTo(25f);
        Assert.Equal(3, Level.CoinsCollected);
        JumpGap();
        RunTo(75f);
        Assert.Equal(4, Level.CoinsCollected);
        Assert.Equal(3, Level.TotalPineapplesCollected);
    }

    [Fact]
    public void Job16_Death_CostsALifeAndRestoresTheCheckpointWithCoinsRolledBack()
    {
        Play();
        JumpGap();
        RunTo(91f);
        Slam(); // on the coin pipe (x 94 to 104): ten coins
        Assert.Equal(14, Level.CoinsCollected);
        RunTo(105f);
        Slam(); // through the drop-through pipe into the water
        Assert.True(Shown("BrokenSprite"));
        Assert.True(RunUntil(() => Hero.TiplerDead(), 100));
        Assert.Equal(24, Data.GetLives());
        Assert.Equal(1, Data.GetLevelDeathCount(PlainLevel));
        Assert.True(RunUntil(() => Hero.enabled && Time.timeScale == 1f && Hero.State == TiplerController.TiplerState.Normal, 300));
        Assert.Equal(84f, X, 0);
        Assert.Equal(4, Level.CoinsCollected);
        Assert.Equal(3, Level.TotalPineapplesCollected);
        Assert.False(Shown("BrokenSprite"));
        Assert.True(Find("DropThroughPipe").GetComponent<DropThroughPipe>().m_pipeCollider.enabled);
    }

    [Fact]
    public void Job17_LevelEnd_FinishPipeSavesProgressShowsItAndNextLevelLoads()
    {
        Play();
        Finish();
        Assert.True(Shown("LevelEndScreen"));
        Assert.Equal("Level 2", TextOf("LevelNumberText"));
        Assert.Equal("4", TextOf("LevelCoinsText"));
        Event("LevelEndScreen", "ProgessSensitiveAnimations");
        Seconds(4f);
        Assert.True(Shown("GoldPineapple3"));
        Assert.True(Shown("NoDeathStarFilled"));
        Assert.Equal("4", TextOf("TotalCoinsText"));

        Click("NextLevelButton");
        Engine.Frame(5);
        Assert.Equal("Tropical_3_Lvl3", SceneManager.GetActiveScene().name);
        Restart();
        BootToWorld();
        LevelData.PlayerProfileLevelData saved = LevelDatabase.instance.GetLevelDataForScene(PlainLevel).Value.PlayerProfileData;
        Assert.Equal(3, saved.PineapplesCollected);
        Assert.True(saved.LevelCompleted);
        Assert.True(saved.LevelCompletedNoDeath);
        Assert.Equal(4, Data.TotalCoins);
    }

    [Fact]
    public void Job18_BonusRun_CannonLaunchesNearMissesRaiseMultiplierAndPrizesAreSaved()
    {
        Play("Tropical_4_Lvl4");
        Finish4ToCannon();
        Assert.Equal(LevelController.LevelStates.BonusGame, State);
        Assert.Equal(TiplerController.TiplerState.CannonLaunching, Hero.State);
        Assert.False(Hero.gameObject.activeSelf);
        RunBonus(() =>
        {
            // A boulder as the generator sends them, passing 3.5 above the hero: a near miss.
            Boulder boulder = PoolManager.instance.GetObject<Boulder>();
            boulder.transform.position = new Vector3(X + 20f, Hero.transform.position.y + 3.5f, 0f);
            boulder.gameObject.SetActive(true);
        });
        Assert.True(Shown("BonusWinScreen"), "no win at " + X);
        int multiplier = int.Parse(TextOf("MultiplierText").Substring(1));
        Assert.True(multiplier > 1, "no near miss");
        Assert.Equal(25 * multiplier, Data.TotalCoins);

        Event("BonusWinScreen", "stage2");
        Click("PresentRed"); // the first present is free
        Event("BonusWinScreen", "stage3");
        Seconds(3.5f);
        Assert.True(Shown("PresentGreenAdIcon"));
        Click("BonusContinueButton");
        Assert.Equal(LevelController.LevelStates.EndScreen, State);
        Assert.Equal(25, Data.GetLives()); // no further prize without its ad
        Assert.Equal(25 * multiplier + Level.CoinsCollected, Data.TotalCoins);
        Assert.True(Data.GetPrizeCollected("Tropical_4_Lvl4"));
        Event("LevelEndScreen", "ProgessSensitiveAnimations");
        Seconds(3f);
        Assert.True(Shown("PresentFilled"));
    }

    static void Finish4ToCannon()
    {
        JumpGap();
        Assert.True(RunUntil(() => State == LevelController.LevelStates.BonusGame), "no cannon at " + X);
        Engine.Frame();
    }

    [Fact]
    public void Job19_Chase_WaterRisesWhilePlayingTheWallKillsAndTheLevelEnds()
    {
        Play("Tropical_6_Lvl6");
        Assert.True(Level.IsChaselevel);
        Assert.StartsWith("TropicalChaseBackground", GameObject.FindGameObjectWithTag("ThemeBackground").name);
        // The start zone holds the camera's x at 36 and draws it back until the zone's left edge (x -4) shows.
        Camera camera = Camera.main;
        Assert.Equal(36f, camera.transform.position.x, 1);
        Assert.True(camera.transform.position.z < -35f);
        Assert.InRange(camera.WorldToViewportPoint(new Vector3(-4f, 0f, 0f)).x, 0f, 0.05f);
        ChaseWater water = UnityEngine.Object.FindObjectOfType<ChaseWater>();
        Assert.True(water.m_waterLayer.activeSelf);
        float y = water.transform.position.y;
        Seconds(1f);
        Assert.Equal(y + 1.5f, water.transform.position.y, 1);
        Level.SetState(LevelController.LevelStates.Paused);
        y = water.transform.position.y;
        Seconds(0.5f);
        Assert.Equal(y, water.transform.position.y, 3);
        Level.SetState(LevelController.LevelStates.Playing);

        JumpGap();
        Assert.True(RunUntil(() => Hero.TiplerDead(), 300), "the first step's wall did not kill"); // no jump at it
        Assert.Equal(TiplerController.TiplerState.SpinDeath, Hero.State);
        Assert.Equal(24, Data.GetLives());
        Assert.True(RunUntil(() => Hero.enabled && Time.timeScale == 1f && !Hero.TiplerDead(), 300));
        foreach (float x in new[] { 88f, 108f, 128f, 148f }) { RunTo(x); Tap(true, 8); }
        Assert.True(RunUntil(() => State == LevelController.LevelStates.EndScreen), "no end at " + X);
        Assert.True(water.transform.position.y < 6f, "the water reached the last step"); // it rose behind him
    }

    [Fact]
    public void Job20_Tutorial_FreezesTheHeroUntilTheTouchSavesItAndDoesNotReturn()
    {
        BootToWorld();
        Click("TapToPlayButton"); // a new player goes into the tutorial level
        Assert.True(RunUntil(() => Level.LevelState == LevelController.LevelStates.Playing && Hero != null, 200));
        Assert.Equal(LocalisationSystem.Instance.GetText("INTRO_LINE1"), TextOf("IntroText"));
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.Tutorial, 300));
        Assert.True(Shown("JumpTutorialPrompt"));
        float x = X;
        Tap(true, 3); // too soon: the tutorial waits 0.75 s
        Seconds(1f);
        Assert.Equal(x, X, 2);
        Tap(true, 3);
        Assert.False(Shown("JumpTutorial"));
        Assert.True(Hero.CurretVelocity.y > 0f);
        Assert.True(Data.GetTutorialCompleted("TutorialJump"));

        Restart();
        Play(TutorialLevel);
        Assert.False(Shown("JumpTutorial"));
        RunTo(x + 2f);
        Assert.Equal(TiplerController.TiplerState.Normal, Hero.State);
    }

    [Fact]
    public void Job21_Camera_KeepsTheHeroInPlaceAndZonesChangeLockZoomAndOffset()
    {
        Play("Tropical_7_Lvl7");
        RunTo(25f);
        Camera camera = Camera.main;
        float place = camera.WorldToViewportPoint(Hero.transform.position).x;
        Assert.InRange(place, 0.15f, 0.35f); // at 0.15 plus the follow's lag
        RunTo(34f);
        Assert.Equal(place, camera.WorldToViewportPoint(Hero.transform.position).x, 2);
        Turns(110f); // the turn zone (x 60 to 140): x locked at 100, zoom -50
        Seconds(0.5f);
        Assert.Equal(100f, camera.transform.position.x, 0);
        Assert.Equal(-50f, camera.transform.position.z, 0);
        Turns(178f); // round the turn and up the lift, out of the zone
        Assert.Equal(-30f, camera.transform.position.z, 0);
        Assert.Equal(place, camera.WorldToViewportPoint(Hero.transform.position).x, 2);
        Turns(236f); // on the bridge, in the switch zone: the view 12.5 up
        Assert.InRange(camera.transform.position.y - Hero.transform.position.y, 11f, 13f);

        CameraShake.Instance.DoCameraShake(100f, 10f, 0.3f);
        Assert.True(CameraShake.Instance.GetIsCameraShaking());
        Seconds(0.4f);
        Assert.False(CameraShake.Instance.GetIsCameraShaking());
    }

    [Fact]
    public void Job22_Pause_StopsTimeResumeCountsDownAndMapReturnsToWorld()
    {
        Play();
        Click("PauseButton");
        Assert.True(Shown("PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(LevelController.LevelStates.Paused, State);
        Assert.Equal(0f, AudioManager.instance.m_bgmAudioSource.volume);
        float x = X;
        Engine.Frame(20);
        Assert.Equal(x, X, 3);

        Click("ResumeButton");
        Assert.Equal("3", TextOf("CountDownText"));
        Seconds(1f);
        Assert.Equal("2", TextOf("CountDownText"));
        Seconds(2f);
        Assert.Equal(LocalisationSystem.Instance.GetText("LABEL_GO"), TextOf("CountDownText"));
        Assert.Equal(0f, Time.timeScale);
        Seconds(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(LevelController.LevelStates.Playing, State);
        Engine.Frame(5);
        Assert.True(X > x);

        Click("PauseButton");
        Click("MapButton");
        Seconds(1f);
        Assert.Equal("WorldScreen", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job23_Achievements_StatEventsCountAreSavedReportedAndKeptAfterRestart()
    {
        Play(TutorialLevel);
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.Tutorial, 300)); // the jump tutorial, after 3 coins
        Seconds(1f);
        Tap(true, 3);
        var reported = new System.Collections.Generic.Dictionary<string, double>();
        Social.LoadAchievements(a => { foreach (var x in a) reported[x.id] = x.percentCompleted; });
        Assert.Equal(100.0, reported["achievement_first_flush"]);
        Assert.Equal(3.0, reported["achievement_coin_rush"]); // 3 of 100 coins in one level

        Restart();
        Play();
        Assert.True(Data.GetAchievementCompleted("achievement_first_flush"));
        int times; bool done;
        Data.GetRequirementData("achievement_coin_hoarder", "Coins", "CoinCollected", out times, out done);
        Assert.Equal(3, times);
        Data.GetRequirementData("achievement_coin_rush", "Coins", "CoinCollected", out times, out done);
        Assert.Equal(0, times); // the per-level count starts again with the level
    }

    [Fact]
    public void Job24_InfiniteLives_UnpaidPurchaseLeavesLivesAndAnApprovedOneSetsThem()
    {
        Play();
        Data.SetLives(1);
        RunTo(47f);
        Assert.True(RunUntil(() => Shown("OutOfLivesScreen"), 300), "no out-of-lives screen");
        Assert.Equal(0, Data.GetLives());
        Click("BuyInfiniteLivesButton");
        Assert.False(Data.GetHasInfiniteLives());
        Assert.Equal(0, Data.GetLives());
        Assert.True(Shown("OutOfLivesScreen"));

        UnityEngine.Purchasing.StoreStandIn.ApproveNextPurchase();
        Click("BuyInfiniteLivesButton");
        Assert.True(Data.GetHasInfiniteLives());
        Assert.False(Shown("OutOfLivesScreen"));
        Assert.True(RunUntil(() => Hero.enabled && Time.timeScale == 1f && !Hero.TiplerDead(), 300), "run did not carry on");
        Restart();
        BootToWorld();
        Assert.True(Data.GetHasInfiniteLives());
    }

    [Fact]
    public void Job25_RewardedAds_NeedCoinsAdPays200AndAnAdGatedPresentOpensAfterIt()
    {
        BootToWorld();
        ScreenManager.instance.OpenCharacterScreen();
        Engine.Frame();
        Click("GetCoinsButton");
        Assert.Equal("+200", TextOf("NeedCoinsAmountText"));
        Click("WatchAdButton");
        Assert.Equal(200, Data.TotalCoins);
        Assert.False(Shown("NeedCoinsScreen"));

        Load("Tropical_4_Lvl4", 1);
        RunUntil(() => State == LevelController.LevelStates.Playing);
        Finish4ToCannon();
        RunBonus();
        Assert.True(Shown("BonusWinScreen"), "no win at " + X);
        Event("BonusWinScreen", "stage2");
        Click("PresentRed");
        Event("BonusWinScreen", "stage3");
        Seconds(3.5f);
        Assert.True(Shown("PresentGreenAdIcon"));
        Click("PresentGreen");
        Assert.True(Shown("OpeningPresent"));
        Assert.False(Shown("ChoosePresentScreen"));
        Assert.True(Find("PresentGreen") == null || !Find("PresentGreen").GetComponent<Button>().interactable);
    }

    [Fact]
    public void Job26_TwitterShare_ScreenshotOncePostCarriesMessageAndFirstShareRewards()
    {
        Play();
        string shot = Path.Combine(Application.persistentDataPath, "Screenshot.png");
        for (int i = 0; i < 20 && !File.Exists(shot); i++) { Tap(true); Seconds(0.6f); }
        Assert.True(File.Exists(shot), "no screenshot");
        File.Delete(shot);
        for (int i = 0; i < 10; i++) { Tap(true); Seconds(0.6f); }
        Assert.False(File.Exists(shot));

        Restart();
        Play();
        Finish();
        int coins = Data.TotalCoins;
        Click("ShareButton");
        string post = File.ReadAllLines(Path.Combine(Application.persistentDataPath, "twitter_outbox.txt")).Single();
        Assert.Contains(new[] { "TWITTER_MESSAGE0", "TWITTER_MESSAGE1" }.Select(LocalisationSystem.Instance.GetText), m => post.Contains("\t" + m + "\t#"));
        Assert.EndsWith("/Screenshot.png", post);
        Assert.Equal(coins + 400, Data.TotalCoins);
        Assert.True(Shown("TwitterRewardScreen"));
        Assert.Equal("+400", TextOf("TwitterRewardText"));
        Click("TwitterRewardOkButton");
        Click("ShareButton");
        Assert.Equal(coins + 400, Data.TotalCoins);
        Assert.False(Shown("TwitterRewardScreen"));
    }

    [Fact]
    public void Job27_Themes_BonusPipeSpritesAndBackgroundFollowTheThemeAndPoolsReuse()
    {
        Play("Nuclear_4_Lvl4");
        Assert.Equal("Pipe_Nuclear_StraightMedium", Find("BonusStartPipe").GetComponent<EditorPipeControl>().m_spriteRenderer.sprite.name);
        Assert.Equal("Pipe_Nuclear_JointUp", Find("BonusStartJoint").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Shown("NuclearSet"));
        Assert.False(Shown("TropicalSet"));
        Assert.True(Find("ThemeSets").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("NuclearIdle"));
        GameObject background = GameObject.FindGameObjectWithTag("ThemeBackground");
        Assert.StartsWith("NuclearBackground", background.name);
        Assert.Equal(-1.5f, background.transform.position.y, 3);

        RunTo(45f);
        Renderer[] pieces = background.GetComponentsInChildren<SpriteRenderer>();
        float cameraX = Camera.main.transform.position.x;
        Assert.Contains(pieces, r => r.bounds.min.x <= cameraX && r.bounds.max.x >= cameraX);

        GunProjectile first = PoolManager.instance.GetObject<GunProjectile>();
        PoolManager.instance.ReturnObject(first);
        Assert.Same(first, PoolManager.instance.GetObject<GunProjectile>());
    }

    [Fact]
    public void Job28_EditingHelpers_PipeSpritesPolygonFillDottedLineAndRotation()
    {
        Play("Hell_1_Lvl1");
        // The level's own pipes come as the editor themed them.
        Assert.Equal("Pipe_Hell_StraightMedium", Find("Pipe1").GetComponent<EditorPipeControl>().m_spriteRenderer.sprite.name);

        // The flower bed stands as the editor spread it; at play it is off and has dropped its outline.
        DistributeOnPolygon polygon = Find("FlowerBed").GetComponent<DistributeOnPolygon>();
        Assert.False(polygon.enabled);
        Assert.Null(polygon.GetComponent<MeshRenderer>());
        Assert.Equal(new Vector3(8f, 4f, 0f), polygon.nodesRoot.Find("1").localPosition);
        polygon.polygonNodes.AddRange(new[] { new Vector3(0, 0), new Vector3(10, 0), new Vector3(10, 10), new Vector3(0, 10) });
        polygon.StartCoroutine(polygon.Distribute());
        Engine.Frame(2);
        // Of the grid x, y = 0, 4, 8 the square holds all (its left edge is inside), named row by row.
        Assert.Equal(9, polygon.nodesRoot.childCount);
        Assert.Equal(new Vector3(8f, 8f, 0f), polygon.nodesRoot.Find("8").localPosition);

        // The rope follows the windmill's tip as it turns at 30 degrees a second; a death turns it back.
        Transform windmill = Find("Windmill").transform;
        float start = windmill.eulerAngles.z;
        Seconds(1f);
        Assert.Equal(start + 30f, windmill.eulerAngles.z, 0);
        Vector3 tip = Find("WindmillTip").transform.position;
        Assert.Equal(new Vector3(tip.x, tip.y, 1f), Find("WindmillRope").GetComponent<LineRenderer>().GetPosition(1));
        Assert.True(RunUntil(() => Hero.TiplerDead(), 300), "no fall at the gap");
        Assert.True(RunUntil(() => X < 5f, 300), "no restore");
        Assert.InRange(windmill.eulerAngles.z, 0f, 5f); // as at the level's first checkpoint
    }

    [Fact]
    public void Issue4_CommandFile_PlaysTheTutorialsFinishesTheLevelAndReplaysItWithoutThem()
    {
        var outputs = PlayFile("first-level.txt");
        foreach (string tutorial in new[] { "Jump", "Fart", "Duck", "SlamJump", "Slam", "OnFire", "Cow" })
            Assert.Contains(") Tutorial\n", outputs.First(o => o.Contains(tutorial + "TutorialText=")));
        string all = string.Join("\n", outputs);
        Assert.Contains("screens: LevelEndScreen", all);
        Assert.Contains("coins this level: 14", all); // 4 on the run, 10 for the slam on the coin pipe
        Assert.Equal(TutorialLevel, SceneManager.GetActiveScene().name); // the replay, past the gap
        Assert.True(X > -195f && Hero.State == TiplerController.TiplerState.Normal, "replay at " + X);
        Restart();
        BootToWorld();
        Assert.True(Data.LoadLevelDataForScene(TutorialLevel).LevelCompleted);
        Assert.True(Data.GetIntroWatched());
        Assert.True(Data.GetTutorialCompleted("TutorialCow"));
        Assert.Equal(14, Data.TotalCoins);
    }

    [Fact]
    public void Issue14_CommandFile_BurnsOutHitsAChaseWallCrossesCameraZonesAndEndsLevels5To7()
    {
        string all = string.Join("\n", PlayFile("hazards-chase-turns.txt"));
        Assert.Contains("hero: (200.0, 1.5, 0.0) PopDeath", all); // burnt out on the level end pipe
        Assert.Contains("SpinDeath", all); // the chase wall
        Assert.Contains("camera: (36.0, 2.9, -39.0)", all); // the chase start zone
        Assert.Contains("camera: (100.0, -3.4, -50.0)", all); // the turn zone
        Assert.Contains("camera: (243.1, 13.2, -30.0)", all); // over the switch bridge
        foreach (string level in new[] { "Tropical_5_Lvl5", "Tropical_6_Lvl6", "Tropical_7_Lvl7" })
            Assert.True(Data.LoadLevelDataForScene(level).LevelCompleted, level);
        Assert.Equal(23, Data.GetLives());
    }

    /// <summary>Boots as Program.Main and runs the example's command file; returns what each command printed.</summary>
    System.Collections.Generic.List<string> PlayFile(string name)
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "example", name))) dir = Path.GetDirectoryName(dir);
        BootToWorld();
        var outputs = new System.Collections.Generic.List<string>();
        foreach (string line in File.ReadAllLines(Path.Combine(dir, "example", name)))
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            if (w[0] == "quit") break;
            outputs.Add(Program.Run(w));
        }
        return outputs;
    }

    [Fact]
    public void Issue8_MiniGame_FinishPaysCoinsTimesMultiplierOnceAndReturnsToMapOnce()
    {
        Play("MiniGame");
        MiniGameController mini = UnityEngine.Object.FindObjectOfType<MiniGameController>();
        Level.AddCoins(7);
        int loads = 0;
        SceneManager.sceneLoaded += (s, m) => { if (s.name == "WorldScreen") loads++; };
        Assert.True(RunJumping(() => State != LevelController.LevelStates.Playing), "mini-game never finished at " + X);
        int pay = Level.CoinsCollected * mini.Multiplier;
        Assert.True(mini.Multiplier > 1);
        Seconds(5f);
        Assert.Equal(pay, Data.TotalCoins);
        Assert.Equal(1, loads);
        Assert.Equal("WorldScreen", SceneManager.GetActiveScene().name);
    }
}
