/*
 * Runs level scenes frame by frame through helpers inherited from LevelTest and checks what
 * LevelController, TiplerController, CheckpointManager, InputManager, the pipes and hazards, and
 * the save data in Data do in response. Each test starts a level with Play, Load or BootToWorld
 * and advances time with Engine.Frame, Seconds, RunTo or RunUntil. Waits go through RunUntil with
 * a step limit, so a broken rule fails an assert instead of hanging. Save data, lives, coins and
 * Time.timeScale are read straight after the action that should change them. The tests assume one
 * numbering of lives, coins and positions: for example 25 lives at the start, 24 after one death
 * and 4 coins for a plain finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the level jobs (12 to 28) rest on.</summary>
public class LevelRulesTests : LevelTest
{
    /// <summary>Records when CheckpointManager restores it: its list, where the hero is, the time scale.</summary>
    class Recorder : iCheckpointRestoreable
    {
        /// <summary>
        /// Every Recorder writes into one shared log, so the order of entries across the early,
        /// normal and late lists shows up in a single list.
        /// </summary>
        readonly List<string> m_log; readonly string m_name;
        public Recorder(List<string> log, string name) { m_log = log; m_name = name; }
        /// <summary>
        /// Nothing is stored; only the order and timing of the restore calls matter here.
        /// </summary>
        public void StoreState() { }
        /// <summary>
        /// Each entry holds the name, the rounded X value and the time scale at the moment of the
        /// call, e.g. "normal x84 t0".
        /// </summary>
        public void RestoreState() { m_log.Add(m_name + " x" + Math.Round(X) + " t" + Time.timeScale); }
    }

    [Fact]
    public void Checkpoint_RestoresEarlyBeforeTheHeroMovesThenNormalThenLateWithTimeStopped()
    {
        Play();
        JumpGap();
        RunTo(90f);
        var log = new List<string>();
        // Registered late, normal, early on purpose, so the expected log order comes from the
        // manager's lists and not from the order in which they were added.
        CheckpointManager.AddLATECheckpointRestoreable(new Recorder(log, "late"));
        CheckpointManager.AddCheckpointRestoreable(new Recorder(log, "normal"));
        CheckpointManager.AddEARLYCheckpointRestoreable(new Recorder(log, "early"));
        Level.Death(LevelController.DeathType.Normal);
        // Allows up to 200 steps for all three restore calls, which arrive on different frames.
        Assert.True(RunUntil(() => log.Count == 3, 200));
        // The early list runs where he died with time going; the others after he is moved, time stopped.
        Assert.Equal(new[] { "early x90 t1", "normal x84 t0", "late x84 t0" }, log);
        // After one second the time scale is still 0, and after two it is 1 again, so the hold
        // ends somewhere in between.
        Seconds(1f);
        Assert.Equal(0f, Time.timeScale); // held 1.5 s of real time after a checkpoint restore
        Seconds(1f);
        Assert.Equal(1f, Time.timeScale);
        // Only a restore from a checkpoint sets this flag; the test for a death before the
        // checkpoint expects it to stay false.
        Assert.True(CheckpointManager.instance.PlayerHasUsedCheckpoint);
    }

    [Fact]
    public void Checkpoint_DeathBeforeTheCheckpointRestartsAtTheStartAtOnceWithCountsRolledBack()
    {
        Play();
        RunTo(45f);
        // The pineapple before the gap has been taken, so the rollback checked below has something
        // to undo.
        Assert.Equal(1, Level.TotalPineapplesCollected);
        Assert.True(RunUntil(() => Hero.TiplerDead(), 100)); // into the gap
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.Normal, 200));
        Assert.InRange(X, -0.5f, 0.5f);
        Assert.Equal(1f, Time.timeScale);
        // Coins and pineapples go back to 0 and the pineapple object is visible again, so the
        // pickups themselves are reset and not only the counters.
        Assert.Equal(0, Level.CoinsCollected);
        Assert.Equal(0, Level.TotalPineapplesCollected);
        Assert.True(Shown("Pineapple1"));
        Assert.False(CheckpointManager.instance.PlayerHasUsedCheckpoint);
        // A second run over the same stretch collects the same 3 coins and 1 pineapple, which
        // proves the pickups work again after the reset.
        RunTo(45f);
        Assert.Equal(3, Level.CoinsCollected);
        Assert.Equal(1, Level.TotalPineapplesCollected);
    }

    [Fact]
    public void NoDeathStar_IsLostByACheckpointRestoreButNotByARestartFromTheStart()
    {
        Play();
        // The death in the gap is followed by a restart, and the finish after it still counts as a
        // run without a death.
        RunTo(45f); // dies in the gap: a restart from the start
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.Normal && X < 5f, 300));
        Finish();
        Assert.True(Data.LoadLevelDataForScene(PlainLevel).LevelCompletedNoDeath);

        Restart();
        Play("Tropical_3_Lvl3");
        JumpGap();
        RunTo(90f);
        Level.Death(LevelController.DeathType.Normal);
        // Waits until the checkpoint restore is over: hero enabled, time running and not dead.
        Assert.True(RunUntil(() => Hero.enabled && Time.timeScale == 1f && !Hero.TiplerDead(), 300));
        Assert.True(RunUntil(() => State == LevelController.LevelStates.EndScreen), "no end at " + X);
        LevelData.PlayerProfileLevelData saved = Data.LoadLevelDataForScene("Tropical_3_Lvl3");
        Assert.True(saved.LevelCompleted);
        // The level counts as completed, but the no-death flag stays false after a checkpoint
        // restore.
        Assert.False(saved.LevelCompletedNoDeath);
        // Triggers the end screen's animation event and waits three seconds so the star would have
        // been filled if it were earned.
        Event("LevelEndScreen", "ProgessSensitiveAnimations");
        Seconds(3f);
        Assert.False(Shown("NoDeathStarFilled"));
    }

    [Fact]
    public void EndLevel_KeepsTheBestPineappleCountAndCountsOnlyPineapplesBeyondIt()
    {
        BootToWorld();
        // Seeds a best of 2 pineapples, so this run's single pineapple is below the saved count.
        Data.SavePineapplesCollected(PlainLevel, 2);
        Load(PlainLevel, 1);
        RunTo(45f);
        Level.EndLevel(true); // as FinishPipe does, with one pineapple
        LevelData.PlayerProfileLevelData saved = Data.LoadLevelDataForScene(PlainLevel);
        // The saved count keeps the higher value, 2, but the 3 coins of this run are still added
        // to the total.
        Assert.Equal(2, saved.PineapplesCollected);
        Assert.True(saved.LevelCompleted);
        Assert.Equal(3, Data.TotalCoins);
        int times; bool done;
        Data.GetRequirementData("achievement_tropical_pineapples", "Pineapples", "PineappleCollected", out times, out done);
        // One pineapple is not more than the saved 2, so the achievement counter is not advanced.
        Assert.Equal(0, times);

        Restart();
        Play();
        Finish();
        // The full run collects 3 pineapples. The saved best goes up to 3, and only 3 - 2 = 1
        // counts toward the achievement.
        Assert.Equal(3, Data.LoadLevelDataForScene(PlainLevel).PineapplesCollected);
        Data.GetRequirementData("achievement_tropical_pineapples", "Pineapples", "PineappleCollected", out times, out done);
        Assert.Equal(1, times); // the third only
        // The first run added 3 coins and the full run adds 4, for a total of 7.
        Assert.Equal(3 + 4, Data.TotalCoins);
    }

    [Fact]
    public void Death_InTheBonusRunCostsNoLifeNorCountsAndEndsTheLevel()
    {
        Play("Tropical_4_Lvl4");
        JumpGap();
        Assert.True(RunUntil(() => State == LevelController.LevelStates.BonusGame));
        Event("BonusCannonPipe", "RotateTowardsAngle");
        Assert.True(RunUntil(() => Hero.gameObject.activeSelf, 100));
        // The expected vertical speed is 60 * sin 45° ≈ 42.43, checked to one decimal place.
        Assert.Equal(60f * Mathf.Sin(45f * Mathf.Deg2Rad), Hero.CurretVelocity.y, 1); // launched along the barrel, 45 degrees up
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.CannonLaunched, 200));
        Level.Death(LevelController.DeathType.Ball);
        Level.Death(LevelController.DeathType.Ball); // a second hazard in the same moment is ignored
        // The bonus death takes no life, so the count stays at the starting 25, and the level's
        // death count stays at 0.
        Assert.Equal(25, Data.GetLives());
        Assert.Equal(0, Data.GetLevelDeathCount("Tropical_4_Lvl4"));
        // The death ends the bonus level, and the level is still saved as completed.
        Assert.True(RunUntil(() => State == LevelController.LevelStates.EndScreen, 150));
        Assert.True(Data.LoadLevelDataForScene("Tropical_4_Lvl4").LevelCompleted);
        Event("LevelEndScreen", "ProgessSensitiveAnimations");
        Seconds(3f);
        Assert.True(Shown("PresentEmpty"));
        Assert.False(Shown("PresentFilled")); // no prize won
    }

    [Fact]
    public void Death_WithInfiniteLivesCostsNoLifeAndTheRunGoesOn()
    {
        BootToWorld();
        // With infinite lives set, GetLives reports 1.
        Data.SetInfiniteLives();
        Assert.Equal(1, Data.GetLives());
        Load(PlainLevel, 1);
        RunTo(45f);
        Assert.True(RunUntil(() => Hero.TiplerDead(), 100));
        // The death takes no life, but the level's death counter still goes up to 1.
        Assert.Equal(1, Data.GetLives());
        Assert.Equal(1, Data.GetLevelDeathCount(PlainLevel));
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.Normal, 200));
        // The count stayed at 1 and the run resumed, so no out-of-lives screen was created.
        Assert.Null(UnityEngine.Object.FindObjectOfType<OutOfLivesScreen>());
    }

    [Fact]
    public void Issue18_Death_AFallIntoTheWaterPlaysTheWaterDeathSound()
    {
        Play();
        // Waits up to 300 steps because the fall reaches the water only after a drop below the
        // gap.
        Assert.True(RunUntil(() => Hero.TiplerDead(), 300)); // into the gap, down to the water
        Assert.True(Find("WaterDeathSFX").GetComponent<AudioSource>().isPlaying);
        // Only the water sound plays; the wall death sound stays silent, so the death type chooses
        // the clip.
        Assert.False(Find("WallDeathSFX").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void OutOfLives_CloseInALevelReturnsToTheWorldMap()
    {
        Play();
        // With one life left, the first death uses it up and brings up the out-of-lives screen.
        Data.SetLives(1);
        RunTo(45f);
        Assert.True(RunUntil(() => Shown("OutOfLivesScreen"), 300));
        Click("PauseButton"); // no lives: no pause
        Assert.False(Shown("PauseMenu"));
        Click("CloseOutOfLivesButton");
        // Waits a second for the scene change before reading the active scene's name.
        Seconds(1f);
        Assert.Equal("WorldScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InputManager_OnlyTheBottomLeftAndRightCountAndEachTouchIsBegunHeldThenReleased()
    {
        Play();
        // Neither the bottom middle nor the upper right counts as a pressable section.
        Engine.Press(1, new Vector2(Screen.width * 0.5f, Screen.height * 0.1f)); // bottom middle
        Engine.Press(2, new Vector2(Screen.width * 0.9f, Screen.height * 0.7f)); // upper right
        Engine.Frame();
        Assert.False(InputManager.SectionTouched(ScreenSection.LeftBottom) || InputManager.SectionTouched(ScreenSection.RightBottom));
        Engine.Release(1); Engine.Release(2); Engine.Frame();

        // This point is at half the screen height but counts as LeftBottom, and the one at 70% of
        // the width counts as RightBottom, so the sections are wider and taller than their names
        // suggest.
        Engine.Press(3, new Vector2(Screen.width * 0.1f, Screen.height * 0.5f));
        Engine.Press(4, new Vector2(Screen.width * 0.7f, Screen.height * 0.1f));
        Engine.Frame();
        // On its first frame a touch reports touched but not held.
        Assert.True(InputManager.OnSectionTouched(ScreenSection.LeftBottom));
        Assert.True(InputManager.OnSectionTouched(ScreenSection.RightBottom));
        Assert.False(InputManager.OnSectionHeld(ScreenSection.LeftBottom));
        // On the next frame the same touch reports held and no longer touched.
        Engine.Frame();
        Assert.False(InputManager.OnSectionTouched(ScreenSection.LeftBottom));
        Assert.True(InputManager.OnSectionHeld(ScreenSection.LeftBottom));
        Engine.Release(3);
        Engine.Frame();
        // On the frame it is lifted, the touch reports released. A touch on the other side keeps
        // being held.
        Assert.True(InputManager.OnSectionReleased(ScreenSection.LeftBottom));
        Assert.False(InputManager.OnSectionHeld(ScreenSection.LeftBottom));
        Assert.True(InputManager.OnSectionHeld(ScreenSection.RightBottom));
        Engine.Frame();
        // The release is reported for one frame only.
        Assert.False(InputManager.OnSectionReleased(ScreenSection.LeftBottom));

        Level.SetState(LevelController.LevelStates.Paused); // paused: the sets keep their last frame
        Engine.Release(4);
        // While paused, the sets stop updating: two frames after the release, the right section
        // still reads as held.
        Engine.Frame(2);
        Assert.True(InputManager.OnSectionHeld(ScreenSection.RightBottom));

        Level.SetState(LevelController.LevelStates.Playing);
        // With no touches, the mouse button goes through the same begin and release sequence.
        Engine.SetMouse(new Vector2(Screen.width * 0.1f, Screen.height * 0.1f), true); // a mouse, no touch
        Engine.Frame();
        Assert.True(InputManager.OnSectionTouched(ScreenSection.LeftBottom));
        Engine.SetMouse(new Vector2(Screen.width * 0.1f, Screen.height * 0.1f), false);
        Engine.Frame();
        Assert.True(InputManager.OnSectionReleased(ScreenSection.LeftBottom));
    }

    [Fact]
    public void Issue26_InsideCheck_APipeWithTwoCollidersIsInsideUntilBothHaveLeft()
    {
        Play();
        InsideColliderChecker body = Hero.m_insideColliderCheck;
        // A pipe is built at the hero's body checker, on the pipe layer, with two overlapping
        // trigger boxes.
        GameObject pipe = Kit.Obj("JointPipe", null, X, body.transform.position.y);
        pipe.layer = Kit.PipeLayer;
        BoxCollider2D lower = Kit.Box(pipe, 40f, 8f, 0f, -2f, true), upper = Kit.Box(pipe, 40f, 8f, 0f, 2f, true);
        // Two frames are given after each change so the physics trigger enter and exit calls have
        // run.
        Engine.Frame(2);
        Assert.True(body.IsInsideLayer());
        // Only the lower box is turned off. The checker is still inside the upper one, so it must
        // still report inside.
        lower.enabled = false; // the body checker is still in the upper one
        Engine.Frame(2);
        Assert.True(body.IsInsideLayer());
        upper.enabled = false;
        Engine.Frame(2);
        Assert.False(body.IsInsideLayer());
    }

    [Fact]
    public void Tipler_ThreeTapsInTheAirJumpTwiceAndTheDoubleJumpPipeJumpsWithItsFart()
    {
        Play();
        RunTo(5f);
        Tap(true);
        // Eight frames are left between taps so each jump has started before the next tap.
        Engine.Frame(8);
        Tap(true);
        Engine.Frame(8);
        float vy = Hero.CurretVelocity.y;
        // The third tap gives no new jump, so gravity has already made the vertical speed lower
        // than before it.
        Tap(true); // the third: no more jumps until he lands
        Assert.True(Hero.CurretVelocity.y < vy);
        Assert.True(RunUntil(() => Hero.IsLanded, 100));

        JumpGap();
        // At x 116 he is on the double jump pipe, whose tap shows the fart effect and gives a
        // vertical speed above 10.
        RunTo(116f); // on the double jump pipe (x 114 to 124)
        Assert.False(Shown("FartJumpFX"));
        Tap(true);
        Assert.True(Shown("FartJumpFX"));
        Assert.True(Hero.CurretVelocity.y > 10f);
    }

    [Fact]
    public void Tipler_PowerJumpPipeBoostsTheJumpUntilHeLands()
    {
        Play();
        JumpGap();
        RunTo(126f); // on the power jump pipe (x 124 to 134)
        Tap(true);
        Engine.Frame();
        // A tap on the power jump pipe puts him into Boosting, with the boost particles shown.
        Assert.Equal(TiplerController.TiplerState.Boosting, Hero.State);
        Assert.True(Shown("BoostParticle"));
        Engine.Frame();
        // While boosting, the horizontal speed is 40, twice the 20 of a normal run.
        Assert.Equal(40f, Hero.CurretVelocity.x, 3);
        Assert.True(RunUntil(() => Hero.IsLanded, 200));
        // Landing ends the boost state and hides the particles.
        Assert.NotEqual(TiplerController.TiplerState.Boosting, Hero.State);
        Assert.False(Shown("BoostParticle"));
    }

    [Fact]
    public void Tipler_SlamInTheAirNeedsLeftLetGoAfterLeavingTheGround()
    {
        Play();
        RunTo(5f);
        // Holding on the ground ducks him. Hold and Let with false act on the side the comments
        // call left.
        Hold(false);
        Engine.Frame(2);
        Assert.True(Hero.IsDucked);
        Tap(true, 4); // jump while ducking, left still held
        Engine.Frame(6);
        // He is in the air from the jump, but a slam does not start while left is still held from
        // the duck.
        Assert.False(Hero.IsLanded);
        Assert.False(Hero.IsButtBombing);
        // Left is released and pressed again in the air, and only then does the butt bomb start.
        Let(false);
        Hold(false);
        Engine.Frame(2);
        Assert.True(Hero.IsButtBombing);
        Assert.True(RunUntil(() => Hero.IsLanded, 60));
        // The slam effect is shown on landing.
        Assert.True(Shown("SlamFX"));
    }

    [Fact]
    public void CoinPipe_PaysTenForTheFirstSlamOnlyAndNothingForRunningOver()
    {
        Play();
        JumpGap();
        RunTo(105f); // over the coin pipe (x 94 to 104) without a slam
        // Running over the coin pipe without a slam leaves only the 4 coins along the course.
        Assert.Equal(4, Level.CoinsCollected);

        Restart();
        Play();
        JumpGap();
        RunTo(89f);
        Slam();
        // The first slam on the coin pipe pays 10 coins on top of the 4 earlier ones, giving 14.
        Assert.Equal(14, Level.CoinsCollected);
        Assert.True(Shown("CoinPipeBurst"));
        Slam(2); // again on the same pipe
        // The X check keeps the second slam on the same pipe, which then pays nothing.
        Assert.True(X < 104f);
        Assert.Equal(14, Level.CoinsCollected);
    }

    [Fact]
    public void SpecialPipes_BurnHydrantRockHulkAndBounceChangeTheHeroOnTheRun()
    {
        Play();
        JumpGap();
        // Each wait also stops at an X bound, so a missing effect fails with its pipe's name
        // instead of running on.
        Assert.True(RunUntil(() => Hero.OnFire || X > 140f), "burn pipe");
        Assert.False(Shown("HydrantSpray"));
        Assert.True(RunUntil(() => !Hero.OnFire || X > 150f), "hydrant");
        Assert.True(Shown("HydrantSpray"));
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.SlowedDown || X > 162f), "rock");
        Engine.Frame();
        // The rock pipe slows him to a speed of 10.
        Assert.Equal(10f, Hero.CurretVelocity.x, 3);
        Assert.True(RunUntil(() => Hero.State == TiplerController.TiplerState.SpeedUp || X > 172f), "hulk");
        Engine.Frame();
        // The hulk pipe speeds him up to 40.
        Assert.Equal(40f, Hero.CurretVelocity.x, 3);
        Assert.True(RunUntil(() => Hero.CurretVelocity.y > 10f || X > 184f), "bounce");
    }

    [Fact]
    public void BurnPipe_WithNoHydrantAheadHeBurnsOutFiveSecondsAfterCatchingFireAndOnlyAHydrantCountsForThePipeMaster()
    {
        Play("Tropical_5_Lvl5");
        Hazards(95f, true);
        Assert.True(RunUntil(() => Hero.OnFire, 50), "not on fire");
        // Records the X value at which he caught fire, so the burn-out distance can be measured
        // from it.
        float x = X;
        Hazards(195f);
        // Hazards(195f) returns while he is still on fire and alive.
        Assert.True(Hero.OnFire && !Hero.TiplerDead());
        Assert.True(RunUntil(() => Hero.TiplerDead(), 100), "did not burn out");
        // Dying about 100 units on matches 5 seconds at a run speed of 20.
        Assert.InRange(X - x, 98f, 102f); // 5 s at 20 a second
        Assert.Equal(24, Data.GetLives());
        Assert.True(RunUntil(() => Hero.enabled && !Hero.TiplerDead() && Time.timeScale == 1f, 300), "no restore");
        // The burn pipe death took one life, and after the restore the cow pipe count is still 0.
        Assert.Equal(0, PipeMaster()); // the restore puts the fire out; no hydrant did
        Load(PlainLevel, 1);
        RunUntil(() => State == LevelController.LevelStates.Playing);
        JumpGap();
        // The plain level has a hydrant after the burn pipe, so putting the fire out there counts
        // once.
        Assert.True(RunUntil(() => Hero.OnFire || X > 140f) && RunUntil(() => !Hero.OnFire || X > 150f), "hydrant");
        Assert.Equal(1, PipeMaster());
    }

    /// <summary>
    /// Reads the run count of the pipe master's cow pipe requirement. The done flag is not used.
    /// </summary>
    static int PipeMaster()
    {
        Data.GetRequirementData("achievement_pipe_master", "Pipes", "CowPipeUsed", out int times, out bool done);
        return times;
    }

    [Fact]
    public void SwitchPipe_SlamOnThePlateShowsTheBridgeAndARestoreHidesItAgain()
    {
        Play("Tropical_7_Lvl7");
        Finder bridge = new Finder("SwitchBridgePipe");
        // Before the plate at x 221 the bridge's collider is off; the slam on the plate turns it
        // on.
        Turns(210f);
        Assert.False(bridge.ColliderOn);
        Turns(221f);
        Assert.True(bridge.ColliderOn);
        Level.Death(LevelController.DeathType.Normal);
        // Waits for the restore to take him back before x 175, where the switch state has been
        // reset and the bridge hidden again.
        Assert.True(RunUntil(() => Hero.enabled && X < 175f, 200));
        Assert.False(bridge.ColliderOn);
    }

    class Finder
    {
        readonly Transform m_pipe;
        /// <summary>
        /// Picks the first Transform with this exact name. First throws if there is none.
        /// </summary>
        public Finder(string name) { m_pipe = Engine.All<Transform>().First(t => t.name == name); }
        /// <summary>
        /// Reads whether the pipe's child named Collider is active.
        /// </summary>
        public bool ColliderOn { get { return m_pipe.Find("Collider").gameObject.activeSelf; } }
    }

    [Fact]
    public void ReversePipe_TurnsTheHeroAndMirrorsTheCameraAnchorAndTheMirroredOneTurnsHimBack()
    {
        Play("Tropical_7_Lvl7");
        Turns(100f);
        Assert.True(RunUntil(() => Hero.Direction < 0f, 100));
        Engine.Frame();
        // After the reverse pipe he runs at -20 with his sprite mirrored.
        Assert.Equal(-20f, Hero.CurretVelocity.x, 3);
        Assert.Equal(-1f, Hero.transform.localScale.x);
        // The camera anchor moves from 0.15 to its mirror, 1 - 0.15 = 0.85, so the view stays
        // ahead of him.
        Assert.Equal(0.85f, CameraFollow.instance.m_screenXPercentage, 3);
        // The mirrored pipe further on turns him back, and speed, scale and anchor all return to
        // their first values.
        Assert.True(RunUntil(() => Hero.Direction > 0f, 300));
        Engine.Frame();
        Assert.Equal(20f, Hero.CurretVelocity.x, 3);
        Assert.Equal(1f, Hero.transform.localScale.x);
        Assert.Equal(0.15f, CameraFollow.instance.m_screenXPercentage, 3);
    }

    [Fact]
    public void Swinger_SpinsOnlyWithTheHeroInRangeHitsAStandingHeroAndRestoresItsAngle()
    {
        Play("Tropical_5_Lvl5");
        Transform arm = Find("SwingerArm").transform;
        Quaternion start = arm.rotation;
        Hazards(110f);
        // At x 110 the hero is out of range, so the arm has not moved from its starting rotation.
        Assert.Equal(start, arm.rotation); // out of range
        Hazards(140f);
        // From x 122 to 140 is 18 units at 20 a second, or 0.9 s. At 160 degrees a second that is
        // 144 degrees, inside the range checked.
        Assert.InRange(arm.eulerAngles.z, 140f, 148f); // 160 degrees a second since x 122
        Assert.True(RunUntil(() => Hero.TiplerDead(), 100), "not hit");
        Assert.InRange(X, 152f, 162f);
        Assert.True(RunUntil(() => Hero.enabled && X < 90f, 200));
        // The restore resets the arm to the rotation it had at the start.
        Assert.Equal(start, arm.rotation);
    }

    [Fact]
    public void Swords_RiseFastSinkSlowlyOnTheirTimersAndKill()
    {
        Play("Tropical_5_Lvl5");
        Hazards(160f);
        Hero.SetTiplerInTutorial(); // held still beside them
        Transform sword = Find("Sword1").transform;
        float top = 0f, after = 0f;
        // Samples the sword each frame and keeps its highest point.
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame();
            top = Mathf.Max(top, sword.localPosition.y);
            // after stays 0 until the first sample, so the 0.2 s wait and the sample happen only
            // once the sword first reaches 1.5.
            if (top >= 1.5f && after == 0f) { Seconds(0.2f); after = sword.localPosition.y; }
        }
        Assert.InRange(top, 1.5f, 1.81f); // 1.5, passed by up to one step
        // Sinking at 3 a second, 0.2 s lowers it by 0.6, from 1.5 to about 0.9. The range allows
        // for overshoot at the top.
        Assert.InRange(after, 0.6f, 1.1f); // sinking at 3 a second
        // Waits through a full cycle, down to 0 and up again, so his release lines up with a known
        // rise.
        RunUntil(() => sword.localPosition.y <= 0f, 60);
        RunUntil(() => sword.localPosition.y > 0f, 60);
        Hero.EndTutorialState(); // let go as the first sword rises: he meets it on its way down
        Assert.True(RunUntil(() => Hero.TiplerDead() || X > 178f, 100));
        // The sword kills him between x 168 and 171 and costs one life.
        Assert.InRange(X, 168f, 171f);
        Assert.Equal(24, Data.GetLives());
    }

    [Fact]
    public void GunPipe_FiresOnceAtAHeroInSightTheArrowKillsAndARestoreReloadsIt()
    {
        Play("Tropical_5_Lvl5");
        Hazards(100f);
        Assert.True(RunUntil(() => Hero.TiplerDead(), 100), "not shot"); // no duck
        // Counts projectiles that are active and have no parent, which here means exactly one
        // arrow was fired.
        GunProjectile[] fired = Engine.All<GunProjectile>().Where(p => p.gameObject.activeInHierarchy && p.transform.parent == null).ToArray();
        Assert.Single(fired);
        Assert.True(fired[0].m_horizontalSpeed > 0f); // flies left
        Assert.Equal(24, Data.GetLives());
        // Waits for the restore to finish before checking the second gun.
        Assert.True(RunUntil(() => Hero.enabled && Time.timeScale == 1f && !Hero.TiplerDead(), 300));
        Hazards(140f); // ducking under the second arrow
        // No death and no extra life lost: the duck took him under the second arrow.
        Assert.False(Hero.TiplerDead());
        Assert.Equal(24, Data.GetLives());
    }

    [Fact]
    public void FirePipe_ShowsFireForItsSpriteAnimatesOnlyOnScreenAndBurns()
    {
        Play("Tropical_5_Lvl5");
        Transform fire = Find("FirePipe").transform;
        // The fire child is shown and the plain pipe sprite hidden.
        Assert.True(fire.Find("Fire").gameObject.activeSelf);
        Assert.False(fire.Find("PipeSprite").gameObject.activeSelf);
        Seconds(0.5f);
        Animator flames = fire.Find("Fire").GetComponent<Animator>();
        // Half a second in, while off screen, the flame animator is disabled; near the pipe it is
        // enabled.
        Assert.False(flames.enabled);
        Hazards(175f);
        Assert.True(flames.enabled);
        Assert.True(RunUntil(() => Hero.TiplerDead(), 100)); // no jump
        // The fire kills him with the pop death state just past the pipe.
        Assert.Equal(TiplerController.TiplerState.PopDeath, Hero.State);
        Assert.InRange(X, 180f, 186f);
    }

    [Fact]
    public void MovingPipes_TheLiftWaitsToBeLandedOnTheSlideForTheHeroNearAndBothTurn()
    {
        Play("Tropical_7_Lvl7");
        Transform lift = Find("LiftPipe").transform, slide = Find("SlidePipe").transform;
        Turns(140f); // back on the lower pipe, within 30 of the lift
        // The lift stays at y -5 until it is landed on.
        Assert.Equal(-5f, lift.position.y, 3);
        float top = -5f;
        // The predicate keeps a running maximum of the lift's height on every step until he is
        // past x 169.
        Assert.True(RunUntil(() => { top = Mathf.Max(top, lift.position.y); return X > 169f; }, 200));
        Assert.InRange(top, 0f, 0.3f);
        // It rose to about 0 and then turned back down.
        Assert.True(lift.position.y < -0.5f, "did not turn at 0");
        // The slide waits at 190 while he is 21 units short of it.
        Assert.Equal(190f, slide.position.x, 3); // the hero still 21 short
        Turns(196f); // he came onto it as it reached 200
        float x = slide.position.x;
        Engine.Frame();
        // After reaching 200 the slide moves back toward 190, so its x drops between frames.
        Assert.InRange(slide.position.x, 190f, x - 0.1f); // turned: going back to 190
    }

    [Fact]
    public void Issue27_BonusRoundText_CyclesColoursItCanBeSeenIn()
    {
        Play("Tropical_4_Lvl4");
        JumpGap();
        Assert.True(RunUntil(() => Shown("BonusRoundLabel")), "no bonus round text at " + X);
        Engine.Frame(2);
        // Two frames after the label appears, its alpha is above 0.9, so the colour cycling keeps
        // it visible.
        Assert.True(Find("BonusRoundLabel").GetComponent<Text>().color.a > 0.9f);
    }

    [Fact]
    public void BonusWin_FirstPrizeSavedAtOnceAFurtherOneOnlyWhenItsPresentOpensAfterTheAd()
    {
        Play("Tropical_4_Lvl4");
        JumpGap();
        Assert.True(RunUntil(() => State == LevelController.LevelStates.BonusGame));
        RunBonus();
        Assert.True(Shown("BonusWinScreen"), "no win at " + X);
        // Drops the first character of the multiplier text, e.g. "X5", to read the number.
        int multiplier = int.Parse(TextOf("MultiplierText").Substring(1));
        // The first prize is 25 coins times the multiplier and is saved at once.
        Assert.Equal(25 * multiplier, Data.TotalCoins); // the first prize, saved at once
        // The rows show the prizes still to come: the hearts and the costume.
        Assert.Contains(Engine.All<Text>(), t => t.name.EndsWith("LivesText") && t.text == "3");
        Assert.Contains(Engine.All<Image>(), i => i.name.EndsWith("Costume") && i.gameObject.activeSelf);
        // Lists every Costume value marked as purchased; it is evaluated again at each check.
        Func<Costume[]> won = () => Enum.GetValues(typeof(Costume)).Cast<Costume>().Where(c => Data.GetCostumePurchased(c)).ToArray();

        // The animation events stage2 and stage3 drive the win screen's steps, as the animator
        // would.
        Event("BonusWinScreen", "stage2");
        Click("PresentBlue");
        Event("BonusWinScreen", "stage3");
        Seconds(3.5f);
        Assert.True(Shown("ChoosePresentScreen"));
        // The second present is not granted on opening, so lives and costumes are unchanged.
        Assert.Equal(25, Data.GetLives()); // nothing more before an ad
        Assert.Empty(won());
        Click("PresentGreen"); // the stand-in's ad finishes: the present opens with its prize saved
        // The present clicked second gives either 3 hearts (25 to 28) or a costume. The check
        // after it allows for both.
        bool hearts = Data.GetLives() == 28;
        Assert.Equal(hearts ? 0 : 1, won().Length);
        Event("BonusWinScreen", "stage3");
        Seconds(4.5f);
        Click("PresentRed");
        // After the third present both prizes are saved: 28 lives and exactly one costume, from
        // the Unloved tab.
        Assert.Equal(28, Data.GetLives());
        Costume costume = Assert.Single(won());
        Assert.Equal(CostumeTab.Unloved, CostumeKing.GetTab(costume));
        Event("BonusWinScreen", "stage3");
        // The prize costume screen shows only if the costume came last, that is when the hearts
        // came first.
        Assert.Equal(hearts, Shown("PrizeCostumeScreen"));
        Seconds(4.5f);
        Assert.Equal(LocalisationSystem.Instance.GetText(CostumeKing.GetDisplayLocalisationID(costume)), Engine.All<Text>().Single(t => t.name == "PrizeCostumeName").text);
        Assert.Equal(LevelController.LevelStates.EndScreen, State); // no fourth present
        // No fourth present follows. The total is the bonus prize plus the coins collected in the
        // level.
        Assert.Equal(25 * multiplier + Level.CoinsCollected, Data.TotalCoins);
    }

    [Fact]
    public void MiniGame_SectionsGoEasyMediumHardThenTheEndPieceEachRaisingTheMultiplierOnTheHud()
    {
        Play("MiniGame");
        MiniGameController mini = UnityEngine.Object.FindObjectOfType<MiniGameController>();
        var pieces = new List<string>();
        Assert.True(RunJumping(() =>
        {
            // Adds a piece name only when the active piece changes, so each section appears once
            // in order.
            if (pieces.Count == 0 || pieces[pieces.Count - 1] != mini.m_activePiece.name) pieces.Add(mini.m_activePiece.name);
            return State != LevelController.LevelStates.Playing;
        }, 2000));
        // Easy sections are filtered out, so only the order from the medium section on is checked.
        pieces = pieces.Where(p => !p.StartsWith("SectionEasy")).ToList();
        Assert.Equal(new[] { "SectionMedium1", "SectionHard1", "SectionEnd" }, pieces);
        // The multiplier starts at 1 and goes up by 1 per clear: 1 + 4 = 5, shown on the HUD as
        // "X5".
        Assert.Equal(5, mini.Multiplier); // four clears
        Assert.Equal("X5", TextOf("MultiplierText"));
    }

    [Fact]
    public void Pause_AppGoingToTheBackgroundPausesAndTheCountdownBlocksAnotherPause()
    {
        Play();
        // Sending the app to the background opens the pause menu and stops time.
        Engine.ApplicationPause(true);
        Engine.Frame();
        Assert.True(Shown("PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Click("ResumeButton");
        Assert.True(Shown("CountDownScreen"));
        // A second background pause during the countdown does not bring the menu back.
        Engine.ApplicationPause(true);
        Engine.Frame();
        Assert.False(Shown("PauseMenu"));
        // The countdown ends inside 4.5 s, and play resumes at full speed.
        Seconds(4.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(LevelController.LevelStates.Playing, State);
    }

    [Fact]
    public void LevelEnd_RetryReloadsTheLevelAndMapReturnsToTheWorld()
    {
        Play();
        Finish();
        Click("EndRetryButton");
        Assert.True(RunUntil(() => State == LevelController.LevelStates.Playing, 100));
        Assert.True(X < 10f);
        // Retry reloads the level from the start, with the run's coin count at 0.
        Assert.Equal(0, Level.CoinsCollected);
        Finish();
        Click("EndMapButton");
        Seconds(1f);
        Assert.Equal("WorldScreen", SceneManager.GetActiveScene().name);
        // Two finishes of 4 coins each give a total of 8 saved coins.
        Assert.Equal(8, Data.TotalCoins);
    }

    [Fact]
    public void LevelEnd_NextLevelAfterAWorldsLastStageLoadsNothing()
    {
        Play("Tropical_14_Lvl14");
        Level.EndLevel(true);
        Click("NextLevelButton");
        // Five frames after the button, the same scene is still active because no next scene is
        // loaded.
        Engine.Frame(5);
        Assert.Equal("Tropical_14_Lvl14", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Issue20_NextLevel_IsSavedAsLastPlayedSoTheMapHasTheHandOnIt()
    {
        BootToWorld();
        Data.SetLevelCompleted(TutorialLevel);
        // Both unlocks are marked as notified, so the map plays no unlock animation that would
        // move the hand.
        Data.SetWorldScreenNotifiedLevel(PlainLevel); // both unlocks seen before: no animation moves the hand
        Data.SetWorldScreenNotifiedLevel("Tropical_3_Lvl3");
        Load("WorldScreen", 10);
        Click("Tropical_Level2");
        Click("PlayButton");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == PlainLevel && State == LevelController.LevelStates.Playing));
        Finish();
        Click("NextLevelButton");
        Assert.True(RunUntil(() => State == LevelController.LevelStates.Playing, 100));
        Click("PauseButton");
        Click("MapButton");
        Seconds(1f);
        // After next level, the map shows the hand on level 3, the level saved as last played, and
        // not on level 2.
        Assert.True(Shown("Tropical_Level3_SelectedHand"));
        Assert.False(Shown("Tropical_Level2_SelectedHand"));
    }

    [Fact]
    public void Intro_ShowsItsLinesTwoSecondsEachThenMarksTheIntroWatched()
    {
        Play("Tropical_1_Dim_Lvl1"); // its intro stands at the hero's start
        Assert.True(RunUntil(() => Shown("IntroPanel"), 200));
        Assert.Equal(LocalisationSystem.Instance.GetText("INTRO_LINE1"), TextOf("IntroText"));
        // Each line shows for two seconds, so at 2.1 s the second line is up.
        Seconds(2.1f);
        Assert.Equal(LocalisationSystem.Instance.GetText("INTRO_LINE2"), TextOf("IntroText"));
        Assert.False(Data.GetIntroWatched());
        // Four more seconds, 6.1 s in total, passes the remaining lines. Only then is the intro
        // marked as watched.
        Seconds(4f);
        Assert.False(Shown("IntroPanel"));
        Assert.True(Data.GetIntroWatched());
        Assert.Equal(new Vector3(-245f, 32.75f, 0f), Hero.StartPosition);
        // Putting him back inside the intro's trigger does not show the panel again once it has
        // been watched.
        Hero.transform.position = new Vector3(-250f, 1.5f, 0f); // back into its trigger: the intro does not return
        Engine.Frame(2);
        Assert.False(Shown("IntroPanel"));
    }

    [Fact]
    public void VerticalBackground_StacksEnoughCopiesToCoverTheViewHeight()
    {
        Play("Tropical_6_Lvl6");
        Seconds(0.5f);
        VerticalBackgroundLayer stack = GameObject.FindGameObjectWithTag("ThemeBackground").GetComponent<VerticalBackgroundLayer>();
        Camera camera = Camera.main;
        Action covered = () =>
        {
            // The depth from the camera to the layers' plane, used to project the top and bottom
            // of the view onto it.
            float z = -camera.transform.position.z + stack.m_layers[0].LayerDepth;
            float bottom = camera.ViewportToWorldPoint(new Vector3(0.5f, 0f, z)).y, top = camera.ViewportToWorldPoint(new Vector3(0.5f, 1f, z)).y;
            // The lowest piece must reach the bottom of the view and the highest must reach its
            // top.
            Assert.True(stack.m_layers.Min(l => l.Piece.CurrentRenderer.bounds.min.y) <= bottom);
            Assert.True(stack.m_layers.Max(l => l.Piece.CurrentRenderer.bounds.max.y) >= top);
        };
        covered();
        // The camera rises a piece and a half (the top piece goes round) and comes back down.
        camera.GetComponent<CameraFollow>().enabled = false;
        foreach (float dy in new[] { 1f, -1f })
            for (int i = 0; i < 30; i++) { camera.transform.position += new Vector3(0f, dy, 0f); Engine.Frame(); }
        covered();
    }

    [Fact]
    public void CameraShake_ARunningShakeIsNotReplacedButAnOverrideRestartsIt()
    {
        Play();
        CameraShake shake = CameraShake.Instance;
        shake.DoCameraShake(50f, 10f, 0.2f);
        Seconds(0.1f);
        // A shake is already running, so this longer request is ignored. The first one ends at 0.2
        // s, and there is no shaking by 0.3 s.
        shake.DoCameraShake(50f, 10f, 1f); // ignored
        Seconds(0.2f);
        Assert.False(shake.GetIsCameraShaking());
        shake.DoCameraShake(50f, 10f, 0.2f);
        Seconds(0.1f);
        // The override restarts the shake with its 1 second length, so it is still shaking 0.5 s
        // later.
        shake.DoCameraShakeOverride(50f, 10f, 1f);
        Seconds(0.5f);
        Assert.True(shake.GetIsCameraShaking());
    }

    [Fact]
    public void PoolManager_AMissingPoolGivesNullAndABusyPoolGrows()
    {
        Play();
        // Asking for a type with no pool returns null and logs that no pool exists.
        Assert.Null(PoolManager.instance.GetObject<Boulder>());
        Assert.Contains(Engine.Log, l => l.Contains("no pool exists"));
        GunProjectile[] taken = Enumerable.Range(0, 7).Select(i => PoolManager.instance.GetObject<GunProjectile>()).ToArray();
        // Seven requests give seven distinct objects: the pool grows when its prepared objects are
        // all taken.
        Assert.Equal(7, taken.Distinct().Count()); // six made ahead, then one more
    }
}
