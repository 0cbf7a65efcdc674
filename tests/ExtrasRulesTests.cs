using UnityEngine;
using Xunit;

/// <summary>
/// The rules under what issue 15 put into the example's scenes: tutorials met early, skipped or touched
/// too soon, the bonus run's tap count, decorations that follow the view, the input overlay.
/// </summary>
public class ExtrasRulesTests : LevelTest
{
    const float Shift = -250f; // the tutorial level's layout stands 250 to the left
    const TiplerController.TiplerState Frozen = TiplerController.TiplerState.Tutorial;

    /// <summary>The tutorial level for a player who has done the named tutorials.</summary>
    void PlayTutorialLevel(params string[] done)
    {
        BootToWorld();
        foreach (string key in done) Data.SetTutorialCompleted(key);
        Load(TutorialLevel, 1);
        RunUntil(() => State == LevelController.LevelStates.Playing);
    }

    [Fact]
    public void JumpTutorial_MetInTheAirCompletesAtOnceWithAnAirJump_ADuckZoneJumpedOverIsMarkedDoneFurtherOn()
    {
        PlayTutorialLevel("TutorialFart");
        RunTo(Shift + 42f);
        Tap(true, 3);
        Assert.True(RunUntil(() => Data.GetTutorialCompleted("TutorialJump"), 30));
        Assert.NotEqual(Frozen, Hero.State);
        Assert.True(Hero.CurretVelocity.y > 10f, "no air jump");
        Assert.True(RunUntil(() => X > Shift + 60f && Hero.IsLanded, 100), "fell at " + X);
        Tap(true, 5); // over the duck zone at 66: a duck tutorial starts only on the ground
        RunTo(Shift + 80f);
        Assert.NotEqual(Frozen, Hero.State);
        Assert.True(Data.GetTutorialCompleted("TutorialDuck"));
    }

    [Fact]
    public void DuckTutorial_ATouchHeldIntoTheZoneCountsOnlyAfterItIsLetGo()
    {
        PlayTutorialLevel("TutorialJump", "TutorialFart");
        RunTo(Shift + 47f);
        Tap(true, 5); // over the gap
        RunTo(Shift + 60f);
        Hold(false);
        Assert.True(RunUntil(() => Hero.State == Frozen, 100));
        Seconds(1.5f);
        Assert.Equal(Frozen, Hero.State);
        Let(false);
        Tap(false, 3);
        Assert.NotEqual(Frozen, Hero.State);
        Assert.True(Data.GetTutorialCompleted("TutorialDuck"));
    }

    [Fact]
    public void OnFireTutorial_StopsTheFireTimerTakesTwoTouchesThenTheCowTutorialLeadsIntoTheHydrant()
    {
        PlayTutorialLevel("TutorialJump", "TutorialFart", "TutorialDuck", "TutorialSlam");
        Assert.False(Shown("SlamJumpTutorial")); // the slam's own jump goes with it
        RunTo(Shift + 47f);
        Tap(true, 5); // over the gap
        Assert.True(RunUntil(() => Hero.State == Frozen, 400));
        Assert.True(Hero.OnFire);
        Seconds(6f); // longer than the fire lasts
        Assert.False(Hero.TiplerDead());
        Tap(true, 3);
        Assert.True(Shown("OnFireTutorialText2"));
        Assert.Equal(Frozen, Hero.State);
        Tap(false, 3); // either side
        Assert.True(RunUntil(() => Shown("CowTutorialPrompt"), 60));
        Seconds(1f);
        Tap(true, 3);
        Assert.True(RunUntil(() => !Hero.OnFire, 60), "the hydrant did not put the fire out");
        Assert.True(Shown("HydrantSpray"));
    }

    [Fact]
    public void BonusGameTutorial_CountsEightSeparatePressesWithoutStoppingTheHero()
    {
        Play("Tropical_4_Lvl4");
        JumpGap();
        Assert.True(RunUntil(() => State == LevelController.LevelStates.BonusGame));
        Event("BonusCannonPipe", "RotateTowardsAngle");
        Assert.True(RunUntil(() => Shown("BonusGameTutorialPrompt"), 100));
        Hold(true);
        Engine.Frame(10); // one long press counts once
        Let(true);
        for (int i = 0; i < 6; i++) Tap(true, 2);
        Seconds(1f);
        Assert.True(Shown("BonusGameTutorialPrompt"));
        Assert.NotEqual(Frozen, Hero.State);
        Tap(true, 2);
        Assert.False(Shown("BonusGameTutorialPrompt"));
        Assert.True(Data.GetTutorialCompleted("TutorialBonusGame"));
    }

    [Fact]
    public void Decorations_FollowTheViewTheirTimersAndTheirEvents()
    {
        Play();
        Assert.True(Shown("Cloud"));
        Assert.False(Shown("Smoke")); // the island at x 140 is far out of view
        Assert.Equal(20, Find("WaterBubbles").transform.childCount);
        float birdZ = Find("Bird").transform.position.z;
        Assert.Empty(Engine.Errors); // WorldBird, its screen-space positioning off, starts too
        Sprite frame = Find("Waterfall").GetComponent<MeshSprite>().sprite;
        Engine.Frame(13);
        Assert.NotSame(frame, Find("Waterfall").GetComponent<MeshSprite>().sprite);

        JumpGap();
        RunTo(75f);
        Assert.False(Shown("Cloud")); // out of view once, off for good
        Assert.False(Find("PalmTree").GetComponent<Animator>().enabled); // animated only near the view
        Assert.True(Shown("Smoke") && Shown("CalmWater")); // near the view, and not a chase level
        Assert.True(Find("Smoke").GetComponent<Animator>().enabled);
        Assert.Equal("Foreground", Find("SmokeParticles").GetComponent<Renderer>().sortingLayerName);
        Assert.True(Find("Bird").transform.position.z > birdZ);

        Assert.False(Find("SeaMonsterJaw").GetComponent<Animator>().enabled);
        Event("SeaMonster", "Activate");
        Assert.True(Find("SeaMonsterJaw").GetComponent<Animator>().enabled);
    }

    [Fact]
    public void Issue20_ThemeSets_TheAnimatorTakesTheStateOfTheLevelsThemeTropicalToo()
    {
        Play();
        Assert.True(Find("ThemeSets").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("TropicalIdle"));
        Load("Hell_2_Lvl2", 5);
        Assert.True(Find("ThemeSets").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HellIdle"));
    }

    [Fact]
    public void InputOverlay_ShowsTheTouchesAndTheHerosGroundState()
    {
        Play("Tropical_3_Lvl3");
        Assert.Equal("Is Grounded: True", TextOf("IsGroundedText"));
        Hold(false);
        Engine.Frame(2); // the hero reads the sections the frame after
        Assert.Equal("Left Held: True", TextOf("LeftHeldText"));
        Assert.Equal("Is Ducked: True", TextOf("IsDuckedText"));
        Let(false);
        Tap(true, 3);
        Engine.Frame(5);
        Assert.Equal("Is Grounded: False", TextOf("IsGroundedText"));
    }
}
