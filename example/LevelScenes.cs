using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay scenes, built in code as Unity's scene files would hold them: every level shares one
/// small opening, then runs one of four small courses; the end scenes (NormalFinish and the cannon bonus
/// runs) are loaded additively at the level end; gambling scenes lead straight into a bonus run; the
/// mini-game runs between two reverse pipes. World units: pipe tops at y = 0, the hero's centre 1.5 above
/// a pipe he stands on, water at -10.
/// </summary>
public static partial class LevelScenes
{
    static readonly List<GameObject> s_roots = new List<GameObject>();

    /// <summary>
    /// Every level opens alike: start pipe at x 0 (hero there), coins at x 15, 18, 21 (y 1.5), a gap from
    /// x 50 to 54 with a coin above it, pineapples at 40, 64, 70, the checkpoint pipe at 84. From x 94 the
    /// run follows the level's number (any theme): 5 the hazards, 6 the chase, 7 the turns, any other the
    /// special pipes that do not stop the run. Each run ends with the level end piece, where the end
    /// scene joins.
    /// </summary>
    public static void BuildLevel(string sceneName)
    {
        BuildCommon();
        Transform level = Root("Level").transform;

        Pipe<PipeBase>(level, "StartPipe", 0f, 20f);
        Pipe<PipeBase>(level, "Pipe1", 20f, 20f);
        Pipe<PipeBase>(level, "Pipe2", 40f, 20f);
        // gap from x 50 to 54
        Pipe<PipeBase>(level, "Pipe3", 64f, 20f);

        Coin(level, "Coin1", 15f, 1.5f);
        Coin(level, "Coin2", 18f, 1.5f);
        Coin(level, "Coin3", 21f, 1.5f);
        Coin(level, "CoinGap", 52f, 3.6f);
        Pineapple(level, "Pineapple1", 40f, 1.5f, 0);
        Pineapple(level, "Pineapple2", 64f, 1.5f, 1);
        Pineapple(level, "Pineapple3", 70f, 1.5f, 2);

        Checkpoint(level, "CheckpointPipe", 84f, 20f);

        int number = LevelDatabase.instance.GetLevelDataForScene(sceneName).Value.LevelNumber;
        if (number == 5) BuildHazardRun(level);
        else if (number == 6) BuildChaseRun(level);
        else if (number == 7) BuildTurnRun(level);
        else BuildPipeRun(level);

        BuildExtras(sceneName);
        Done();
        ThemePipes(level, sceneName);
    }

    /// <summary>
    /// One of each special pipe that does not stop the run: coin (x 99), drop-through (109), double jump
    /// (119), power jump (129), burn (139), hydrant (149), rock (159), hulk (169), bounce (179), a plain
    /// pipe (189) and the level end piece at 204.
    /// </summary>
    static void BuildPipeRun(Transform level)
    {
        CoinPipe coinPipe = Pipe<CoinPipe>(level, "CoinPipe", 99f, 10f);
        Kit.Box(coinPipe.gameObject, 10f, 0.6f, 0f, 0.2f, true);
        coinPipe.m_collectAnimation = Kit.Anim(coinPipe.transform, "CoinPipeCoins");
        coinPipe.m_activateObj = Kit.Obj("CoinPipeBurst", coinPipe.transform, 0f, 1f, false);
        coinPipe.m_activateSFX = Kit.Sfx(coinPipe.transform, "CoinPipeSFX");

        DropThroughPipe drop = Pipe<DropThroughPipe>(level, "DropThroughPipe", 109f, 10f);
        Kit.Box(drop.gameObject, 10f, 0.6f, 0f, 0.2f, true);
        drop.m_normalSprite = drop.m_spriteObj;
        drop.m_brokenSprite = Kit.Obj("BrokenSprite", drop.transform, 0f, -1f, false);
        drop.m_particleSystems = new[] { Kit.Particles(drop.transform, "SmashParticles") };
        drop.m_smashSFX = Kit.Sfx(drop.transform, "SmashSFX");

        Trigger<DoubleJumpDetector>(Pipe<PipeBase>(level, "DoubleJumpPipe", 119f, 10f), "DoubleJumpDetector");
        Trigger<PowerJumpDector>(Pipe<PipeBase>(level, "PowerJumpPipe", 129f, 10f), "PowerJumpDetector");
        Trigger<BurnPipeDetector>(Pipe<PipeBase>(level, "BurnPipe", 139f, 10f), "BurnDetector");
        PipeBase hydrantPipe = Pipe<PipeBase>(level, "HydrantPipe", 149f, 10f);
        FireHydrantDetector hydrant = Trigger<FireHydrantDetector>(hydrantPipe, "HydrantDetector");
        hydrant.m_activateObj = Kit.Obj("HydrantSpray", hydrantPipe.transform, 0f, 2f, false);

        PipeBase rockPipe = Pipe<PipeBase>(level, "RockPipe", 159f, 10f);
        GameObject rockObj = Kit.Obj("Rock", rockPipe.transform, 0f, 1.5f);
        RockDetector rock = rockObj.AddComponent<RockDetector>();
        rock.m_collider = Kit.Box(rockObj, 2f, 3f, 0f, 0f, true);
        rock.m_rockSprite = Kit.SpriteOn(rockObj, "Rock");
        rock.m_rockPieces = new Rigidbody2D[3];
        for (int i = 0; i < rock.m_rockPieces.Length; i++)
        {
            GameObject piece = Kit.Obj("RockPiece" + (i + 1), rockObj.transform, 0f, 0f, false);
            Kit.SpriteOn(piece, "RockPiece");
            rock.m_rockPieces[i] = piece.AddComponent<Rigidbody2D>();
        }

        PipeBase hulkPipe = Pipe<PipeBase>(level, "HulkPipe", 169f, 10f);
        HulkDetector hulk = Trigger<HulkDetector>(hulkPipe, "HulkDetector");
        hulk.m_activateAnimator = hulkPipe.gameObject.AddComponent<Animator>();
        hulk.m_activateSFX = Kit.Sfx(hulkPipe.transform, "HulkSFX");

        Trigger<BouncePipeDector>(Pipe<PipeBase>(level, "BouncePipe", 179f, 10f), "BounceDetector");

        Pipe<PipeBase>(level, "Pipe4", 189f, 10f);
        LevelEnd(level, 204f);
    }

    /// <summary>
    /// The tutorial level opens with the intro: its trigger lies at the hero's start. The code
    /// places a hero who has watched it at x -248 and respawns him at -245, so this level's layout stands
    /// 250 to the left.
    /// </summary>
    static void BuildIntro()
    {
        foreach (GameObject root in s_roots) root.transform.position += new Vector3(-250f, 0f, 0f);
        GameObject go = Root("Intro", -251f, 1.5f);
        Kit.Box(go, 0.5f, 3f, 0f, 0f, true);
        Intro intro = go.AddComponent<Intro>();
        intro.m_introStrings = new[] { "INTRO_LINE1", "INTRO_LINE2", "INTRO_LINE3" };
        intro.m_tutorialObj = Kit.Obj("IntroPanel", go.transform, 0f, 0f, false);
        intro.m_text = Kit.Text(intro.m_tutorialObj.transform, "IntroText");
    }

    /// <summary>
    /// The hazards (level 5): past a gap a short burn pipe with low flames (a double jump from before the
    /// gap clears it, a held one lands in it, and no hydrant follows: he burns out on the level end
    /// piece), the gun at x 139 firing left at a hero coming along its floor (ducking passes under the
    /// arrow), the swinger (157, ducking passes under the ball), the swords (173) and the fire pipe (187;
    /// double jumps clear both) and the level end piece at 204.
    /// </summary>
    static void BuildHazardRun(Transform level)
    {
        // gap from x 94 to 98
        Trigger<BurnPipeDetector>(Pipe<PipeBase>(level, "BurnPipe", 101f, 6f), "BurnDetector", 1f);
        Pipe<PipeBase>(level, "HazardPipe1", 119f, 30f);

        GunPipe gun = Pipe<GunPipe>(level, "GunPipe", 139f, 10f);
        gun.m_projectileType = GunPipe.ProjectileType.Arrow;
        gun.m_tiplerDector = Detector(gun.transform, "GunDetector", -15f, 2f, 20f, 6f);
        gun.m_tiplerDector.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        gun.m_gunObject = Kit.Obj("Gun", gun.transform, 0f, 2.2f);
        gun.m_animator = gun.m_gunObject.AddComponent<Animator>();
        gun.m_animator.enabled = false;
        gun.m_gunObject.AddComponent<GunHiddenAnimationLinker>().m_gunPipe = gun;
        gun.m_projectileStartPos = Kit.Obj("GunMuzzle", gun.m_gunObject.transform, -1.5f, 0f);
        gun.m_fistStartPos = Kit.Obj("GunFistStart", gun.m_gunObject.transform, -1f, 0f);
        gun.m_gunSpriteObj = Kit.Obj("GunSprite", gun.m_gunObject.transform);
        gun.m_baseRenderer = Kit.SpriteOn(gun.m_gunSpriteObj, "GunBase");
        gun.m_legRenderer = Kit.SpriteOn(Kit.Obj("GunLeg", gun.m_gunObject.transform, 0f, -1f), "GunLeg");
        gun.m_baseSprite = gun.m_baseRenderer.sprite;
        gun.m_legSprite = gun.m_legRenderer.sprite;
        Pipe<PipeBase>(level, "HazardPipe2", 148f, 8f);

        SwingerPipe swinger = Pipe<SwingerPipe>(level, "SwingerPipe", 157f, 10f);
        swinger.m_enableDistance = new Vector2(35f, 20f);
        swinger.m_ballObj = Kit.Obj("SwingerArm", swinger.transform, 0f, 0.5f);
        GameObject ball = Kit.Obj("SwingerBall", swinger.m_ballObj.transform, 0f, 4f);
        Kit.Circle(ball, 1f, true);
        ball.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Ball;
        Pipe<PipeBase>(level, "HazardPipe3", 165f, 6f);

        SwordPipe swords = Pipe<SwordPipe>(level, "SwordPipe", 173f, 10f);
        swords.m_spearSprite = Kit.Asset("Spear");
        swords.m_swordSFX = Kit.Sfx(swords.transform, "SwordSFX");
        swords.m_spearSFX = Kit.Sfx(swords.transform, "SpearSFX");
        swords.m_swords = new Sword[3];
        for (int i = 0; i < swords.m_swords.Length; i++)
        {
            GameObject blade = Kit.Obj("Sword" + (i + 1), swords.transform, -2.5f + 2.5f * i, 0f);
            Sword sword = blade.AddComponent<Sword>();
            sword.m_spriteRenderer = Kit.SpriteOn(blade, "Sword");
            sword.m_boxCollider2D = Kit.Box(blade, 0.6f, 2f, 0f, -1.2f, true);
            blade.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Sword;
            swords.m_swords[i] = sword;
        }
        Pipe<PipeBase>(level, "HazardPipe4", 181f, 6f);

        FirePipe fire = Pipe<FirePipe>(level, "FirePipe", 187f, 6f);
        fire.m_onFire = true;
        fire.m_fireObject = Kit.Obj("Fire", fire.transform, 0f, 0.5f, false);
        Kit.Box(fire.m_fireObject, 6f, 1f, 0f, 0f, true);
        fire.m_fireObject.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Fire;
        fire.m_animators = new[] { fire.m_fireObject.AddComponent<Animator>() };
        Pipe<PipeBase>(level, "HazardPipe5", 192f, 4f);
        LevelEnd(level, 204f);
    }

    /// <summary>
    /// The chase (level 6): chase water rising from y -12 at 1.5 a second with a kill trigger on its top;
    /// from x 94 four steps, each 20 wide and 1.5 above the one before, with a chase wall on each riser
    /// (a held jump lands on the step, running on hits the wall); a landing pipe and the level end piece
    /// at 204, y 6. A camera zone over the start (x -4 to 76, where the hero stands at load) locks the
    /// camera's x and lets it draw back until the zone's edges show.
    /// </summary>
    static void BuildChaseRun(Transform level)
    {
        for (int i = 1; i <= 4; i++)
        {
            float x = 84f + 20f * i, y = 1.5f * i;
            Pipe<PipeBase>(level, "StepPipe" + i, x, 20f, y);
            GameObject wall = Kit.Obj("ChaseWall" + i, level, x - 10.25f, y - 1.125f);
            Kit.Box(wall, 0.5f, 0.75f, 0f, 0f, true);
            wall.AddComponent<ChaseWallCollider>();
        }
        Pipe<PipeBase>(level, "StepPipe5", 184f, 20f, 6f);
        CameraZone zone = Zone(level, "ChaseCameraZone", 36f, 80f, CameraZone.CameraZonePosition.Middle);
        zone.m_lockX = true;
        zone.m_lockedXPosition = 36f;
        zone.m_autoZoomToFitScreenSize = true;
        zone.m_adjustCameraZoom = true; // the backgrounds are sized for the furthest zone zoom
        zone.m_cameraZoom = -40f;
        LevelEnd(level, 204f, 6f);

        GameObject go = Kit.Obj("ChaseWater", level, 100f, -12f);
        ChaseWater water = go.AddComponent<ChaseWater>();
        water.m_speed = 1.5f;
        GameObject top = Kit.Obj("ChaseWaterTop", go.transform);
        water.m_topWaterSprite = Kit.SpriteOn(top, "ChaseWaterTop");
        Kit.Box(top, 400f, 1f, 0f, 0f, true);
        top.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Water;
        water.m_sprite = Kit.SpriteOn(Kit.Obj("ChaseWaterBody", go.transform, 0f, -10f), "ChaseWaterTropical");
        water.m_nuclearWaterSprite = Kit.Asset("ChaseWaterNuclear");
        water.m_hellWaterSprite = Kit.Asset("ChaseWaterHell");
        water.m_waterLayer = Kit.Obj("ChaseWaterLayer", go.transform, 0f, 0f, false);
        water.m_tropicalWaterSFX = Kit.Sfx(go.transform, "TropicalWaterSFX");
        water.m_nuclearWaterSFX = Kit.Sfx(go.transform, "NuclearWaterSFX");
        water.m_hellWaterSFX = Kit.Sfx(go.transform, "HellWaterSFX");
        foreach (SFXPlayer sfx in new[] { water.m_tropicalWaterSFX, water.m_nuclearWaterSFX, water.m_hellWaterSFX }) sfx.gameObject.SetActive(false);
    }

    /// <summary>
    /// The turns (level 7): past a gap the reverse pipe at x 133 sends the hero back left; off the gap's
    /// edge he drops to the lower pipe (top -5) where a mirrored reverse pipe at 60 sends him right again,
    /// under the way he came, to the lift (a vertical moving pipe from -5 to 0 that starts when he lands
    /// on it), a second checkpoint, the sliding pipe (horizontal moving) over a gap, the switch (a slam on
    /// its plate shows the bridge over the next gap) and the level end piece at 256. A camera zone over
    /// the turn locks the camera's x at 100 and zooms out; one over the switch lifts the view.
    /// </summary>
    static void BuildTurnRun(Transform level)
    {
        // gap from x 94 to 102
        Pipe<PipeBase>(level, "TurnPipe", 115f, 26f);
        Reverse(level, "ReversePipe", 133f, 1f);
        Reverse(level, "ReverseBackPipe", 60f, -1f, -5f);
        Pipe<PipeBase>(level, "LowerPipe", 107.5f, 85f, -5f);
        CameraZone turnZone = Zone(level, "TurnCameraZone", 100f, 80f, CameraZone.CameraZonePosition.Middle);
        turnZone.m_adjustCameraZoom = true;
        turnZone.m_cameraZoom = -50f;
        turnZone.m_lockX = true;
        turnZone.m_lockedXPosition = 100f;

        VerticalMovingPipe lift = Pipe<VerticalMovingPipe>(level, "LiftPipe", 156f, 12f, -5f);
        lift.m_rigidBody = lift.gameObject.AddComponent<Rigidbody2D>();
        lift.m_rigidBody.isKinematic = true;
        lift.m_activateWhenLandedOn = true;
        lift.m_speed = 8f;
        lift.m_maxY = Kit.Obj("LiftMaxY", level, 156f, 0f);
        lift.m_minY = Kit.Obj("LiftMinY", level, 156f, -5f);
        MovingPipeSetup(lift, 12f);
        Checkpoint(level, "Checkpoint2Pipe", 171f, 18f);

        // gap from x 180 to 210, the sliding pipe going between x 190 and 200
        HorizontalMovingPipe slide = Pipe<HorizontalMovingPipe>(level, "SlidePipe", 190f, 10f);
        slide.m_minX = Kit.Obj("SlideMinX", level, 190f, 0f);
        slide.m_maxX = Kit.Obj("SlideMaxX", level, 200f, 0f);
        MovingPipeSetup(slide, 10f);
        slide.m_enableDistance = new Vector2(20f, 30f);

        // A slam on the plate shows the bridge over the gap from x 226 to 246 (off at the start:
        // Switchable off, no flip on Awake).
        SwitchPipe switchPipe = Pipe<SwitchPipe>(level, "SwitchPipe", 218f, 16f);
        switchPipe.m_dontFlipOnAwake = true;
        switchPipe.gameObject.AddComponent<Animator>();
        switchPipe.m_activateSFX = Kit.Sfx(switchPipe.transform, "SwitchSFX");
        GameObject plate = Kit.Obj("SwitchActivator", switchPipe.transform);
        plate.layer = Kit.PipeLayer;
        Kit.Box(plate, 4f, 0.3f, 0f, -0.15f, false);
        plate.AddComponent<SwitchActivator>().m_switchPipe = switchPipe;
        PipeBase bridge = Pipe<PipeBase>(level, "SwitchBridgePipe", 236f, 20f);
        Switchable switchable = bridge.gameObject.AddComponent<Switchable>();
        switchable.m_on = false;
        switchable.m_toggleObjects = new[] { bridge.m_pipeCollider.gameObject, bridge.m_spriteObj };
        switchPipe.m_activateObjects = new[] { switchable };
        Zone(level, "SwitchCameraZone", 231f, 40f, CameraZone.CameraZonePosition.Bottom);
        LevelEnd(level, 256f);
    }

    /// <summary>A camera zone: a trigger that wide and 12 high around the pipe tops at x.</summary>
    static CameraZone Zone(Transform level, string name, float x, float width, CameraZone.CameraZonePosition position)
    {
        GameObject go = Kit.Obj(name, level, x, 0f);
        Kit.Box(go, width, 12f, 0f, 0f, true);
        CameraZone zone = go.AddComponent<CameraZone>();
        zone.m_cameraPosition = position;
        return zone;
    }

    static void LevelEnd(Transform level, float x, float y = 0f)
    {
        Pipe<PipeBase>(level, "LevelEndPipe", x, 20f, y).m_levelMarkup = PipeBase.LevelMarkup.LevelEndPiece;
    }

    static void MovingPipeSetup(MovingPipe pipe, float width)
    {
        pipe.m_enableDistance = new Vector2(30f, 30f);
        Kit.Box(pipe.gameObject, width, 3f, 0f, 0.5f, true);
        pipe.m_sfx = Kit.Sfx(pipe.transform, "MovingPipeSFX");
    }

    /// <summary>
    /// The scenes named as a level's end scene, loaded additively and moved (BonusRoot) so their start
    /// piece abuts the level end piece. "NormalFinish" holds the finish pipe; the cannon bonus runs hold
    /// the cannon, the boulder generator, the win collider with its prize flow, the final slam zone and
    /// the camera locker.
    /// </summary>
    public static void BuildBonus(string sceneName)
    {
        GameObject root = Root("BonusRoot");
        root.tag = "BonusRoot";
        Transform t = root.transform;
        Pipe<PipeBase>(t, "BonusStartPipe", 0f, 10f).m_levelMarkup = PipeBase.LevelMarkup.BonusStartPiece;
        BonusExtras(sceneName, t);

        if (sceneName == "NormalFinish")
        {
            Finish(t, 10f);
            Pipe<PipeBase>(t, "FinishRunOutPipe", 30f, 30f);
            Done();
            return;
        }

        GameObject roundText = Kit.Obj("BonusRoundText", t, 0f, 2f);
        Kit.Box(roundText, 4f, 6f, 0f, 0f, true);
        BonusRoundText text = roundText.AddComponent<BonusRoundText>();
        text.m_textObj = Kit.Obj("BonusRoundLabel", roundText.transform, 0f, 0f, false);
        text.m_text = text.m_textObj.AddComponent<Text>();
        text.m_text.text = "BONUS ROUND";
        text.m_animator = text.m_textObj.AddComponent<Animator>();
        text.m_sfx = Kit.Sfx(roundText.transform, "BonusRoundSFX");

        // The cannon's "HasTipler" animation calls RotateTowardsAngle on this object as an event.
        BonusCannonPipe cannon = Pipe<BonusCannonPipe>(t, "BonusCannonPipe", 10f, 10f);
        cannon.m_animator = cannon.gameObject.AddComponent<Animator>();
        cannon.m_tiplerEnterCannonDetector = Detector(cannon.transform, "CannonEnterDetector", 0f, 2f, 2f, 4f);
        cannon.m_cannonObject = Kit.Obj("Cannon", cannon.transform, 0f, 2f);
        cannon.m_cannonLaunchPos = Kit.Obj("CannonLaunchPos", cannon.m_cannonObject.transform, 2f, 0f);
        cannon.m_launchAngle = 45f; // the barrel (along x) turns up to the right
        cannon.m_smokeParticles = new[] { Kit.Particles(cannon.m_cannonObject.transform, "CannonSmoke") };
        cannon.m_cannonLoadSFX = Kit.Sfx(cannon.transform, "CannonLoadSFX");
        cannon.m_cannonLaunchSFX = Kit.Sfx(cannon.transform, "CannonLaunchSFX");

        // The run: a floor to land on (x 15 to 135), boulder rows and coins from the generator.
        BoulderGenerator generator = Kit.Obj("BoulderGenerator", t).AddComponent<BoulderGenerator>();
        generator.m_minDistance = 5f;
        generator.m_maxDistance = 5f;
        for (int i = 0; i < 6; i++) Pipe<PipeBase>(t, "BonusRunPipe" + (i + 1), 25f + i * 20f, 20f);

        // The landing spot: win collider over its pipe, the final slam zone above its centre, the camera
        // locker ahead of it.
        PipeBase winPipe = Pipe<PipeBase>(t, "BonusWinPipe", 145f, 20f);
        GameObject winObj = Kit.Obj("BonusWinCollider", winPipe.transform, 0f, 1.5f);
        Kit.Box(winObj, 20f, 3f, 0f, 0f, true);
        BonusGameWinCollider win = winObj.AddComponent<BonusGameWinCollider>();
        win.m_buttPos = Kit.Obj("ButtPos", winObj.transform);
        GameObject force = Kit.Obj("ForceButtBomb", t, 145f, 10f);
        Kit.Box(force, 2f, 20f, 0f, 0f, true);
        force.AddComponent<ForceTiplerButtBomb>();
        Kit.Obj("BonusCameraLocker", t, 160f, 0f).AddComponent<BonusGameCameraLocker>();
        Pipe<PipeBase>(t, "BonusRunOutPipe", 170f, 30f);

        win.m_winFlow = BuildBonusWinFlow(t);
        Done();
    }

    /// <summary>A gambling island's scene: a short run into the bonus scene the player chose.</summary>
    public static void BuildGambling(string sceneName)
    {
        BuildCommon();
        Transform level = Root("Level").transform;
        Pipe<PipeBase>(level, "StartPipe", 0f, 20f);
        Coin(level, "Coin1", 15f, 1.5f);
        Pipe<PipeBase>(level, "LevelEndPipe", 20f, 20f).m_levelMarkup = PipeBase.LevelMarkup.LevelEndPiece;
        Done();
        ThemePipes(level, sceneName);
    }

    /// <summary>
    /// The mini-game: reverse pipes at x -30 and 30 clear a section each time the hero turns; sections
    /// (easy, medium, hard, then the end section with the finish pipe at x 0) fill the floor between them.
    /// Coins fall from the top of the view.
    /// </summary>
    public static void BuildMiniGame()
    {
        BuildCommon();
        Transform level = Root("Level").transform;

        GameObject controllerObj = Kit.Obj("MiniGameController", level);
        MiniGameController mini = controllerObj.AddComponent<MiniGameController>();
        mini.m_easySectionCount = 1;
        mini.m_mediumSectionCount = 1;
        mini.m_appearSmokes = Kit.Obj("SectionSmokes", controllerObj.transform, 0f, 0f, false);
        mini.m_smokeAnimator = mini.m_appearSmokes.AddComponent<Animator>();

        Reverse(level, "ReversePipeLeft", -30f, -1f).m_isMiniGame = true;
        Reverse(level, "ReversePipeRight", 30f, 1f).m_isMiniGame = true;

        GameObject easy1 = Section(level, "SectionEasy1", true);
        Pipe<PipeBase>(easy1.transform, "Easy1Floor", 0f, 50f);
        GameObject easy2 = Section(level, "SectionEasy2", false);
        Pipe<PipeBase>(easy2.transform, "Easy2FloorLeft", -13.5f, 23f);
        Pipe<PipeBase>(easy2.transform, "Easy2FloorRight", 13.5f, 23f);
        GameObject medium = Section(level, "SectionMedium1", false);
        Pipe<PipeBase>(medium.transform, "Medium1FloorLeft", -15f, 20f);
        Pipe<PipeBase>(medium.transform, "Medium1FloorMiddle", 0f, 4f);
        Pipe<PipeBase>(medium.transform, "Medium1FloorRight", 15f, 20f);
        GameObject hard = Section(level, "SectionHard1", false);
        Pipe<PipeBase>(hard.transform, "Hard1FloorLeft", -18f, 14f);
        Pipe<PipeBase>(hard.transform, "Hard1FloorMiddle", 0f, 14f);
        Pipe<PipeBase>(hard.transform, "Hard1FloorRight", 18f, 14f);
        GameObject end = Section(level, "SectionEnd", false);
        Pipe<PipeBase>(end.transform, "EndFloorLeft", -15f, 20f);
        Finish(end.transform, 0f);
        Pipe<PipeBase>(end.transform, "EndFloorRight", 15f, 20f);

        mini.m_easySections = new[] { easy1, easy2 };
        mini.m_mediumSections = new[] { medium };
        mini.m_hardSections = new[] { hard };
        mini.m_activePiece = easy1;
        mini.m_endPiece = end;
        Done();
        ThemePipes(level, "MiniGame");
    }

    // ---- shared pieces ----

    /// <summary>
    /// Hero first (his Awake creates the in-level UI and, when a level is started on its own, the
    /// PersistentScripts), then the scene's managers, the water line and the background placeholder.
    /// </summary>
    static void BuildCommon()
    {
        BuildTipler(0f, 3f);
        Root("InputManager").AddComponent<InputManager>();
        Root("CheckpointManager").AddComponent<CheckpointManager>();
        Root("PoolManager").AddComponent<PoolManager>();
        Root("WaterLevel", 0f, -10f).AddComponent<LevelBottomY>();
        Root("ThemeBackground").tag = "ThemeBackground";
    }

    /// <summary>
    /// The hero: body and TiplerController on layer Tipler, his one solid circle on the child
    /// "TiplerCollider" (PhysicHelper.ColliderIsTipler wants the collider's parent to be the hero), the
    /// ground and floor probes at his feet, the jump-through sensors one level further down (so pickups
    /// and detectors do not take them for the hero), the visual with its body pieces, the fire timer.
    /// </summary>
    static TiplerController BuildTipler(float x, float y)
    {
        GameObject go = Root("Tipler", x, y);
        go.layer = Kit.TiplerLayer;
        go.tag = "Player";
        Transform t = go.transform;
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 10f;
        TiplerController tipler = go.AddComponent<TiplerController>();
        tipler.m_powerJumpStrength = new Vector2(40f, 25f);

        GameObject colliderObj = Kit.Obj("TiplerCollider", t);
        colliderObj.layer = Kit.TiplerLayer;
        tipler.m_collider = Kit.Circle(colliderObj, 1.25f, false);
        tipler.m_collider.offset = new Vector2(0f, -0.25f);

        int solid = LayerMask.GetMask("Pipe", "AlwaysSolid");
        tipler.m_groundColliderMiddle = Probe(t, "GroundMiddle", 0f, body, solid, true);
        tipler.m_groundColliderFront = Probe(t, "GroundFront", 0.8f, body, solid, true);
        tipler.m_groundColliderBack = Probe(t, "GroundBack", -0.8f, body, solid, true);
        tipler.m_floorColliderMiddle = Probe(t, "FloorMiddle", 0f, body, solid, false);
        tipler.m_floorColliderFront = Probe(t, "FloorFront", 0.8f, body, solid, false);
        tipler.m_floorColliderBack = Probe(t, "FloorBack", -0.8f, body, solid, false);

        GameObject sensors = Kit.Obj("TiplerSensors", t);
        sensors.layer = LayerMask.NameToLayer("Ignore Raycast");
        JumpThroughCollisionChecker jumpThrough = sensors.AddComponent<JumpThroughCollisionChecker>();
        jumpThrough.m_tiplerController = tipler;
        jumpThrough.m_rigidBody = body;
        jumpThrough.m_topCheckers = new[] { Checker(sensors.transform, "TopCheckerFront", 0.6f, 1.1f, 0.3f), Checker(sensors.transform, "TopCheckerBack", -0.6f, 1.1f, 0.3f) };
        jumpThrough.m_bodyChecker = Checker(sensors.transform, "BodyChecker", 0f, -0.25f, 1f);
        tipler.m_jumpThroughCollisionChecker = jumpThrough;
        tipler.m_insideColliderCheck = jumpThrough.m_bodyChecker;

        CollisionFixerUpper fixer = go.AddComponent<CollisionFixerUpper>();
        fixer.m_collider = tipler.m_collider;
        fixer.m_rigidbody = body;
        fixer.m_mask = LayerMask.GetMask("Pipe");
        fixer.m_checker = jumpThrough.m_bodyChecker;

        GameObject visualObj = Kit.Obj("TiplerVisual", t);
        TiplerVisual visual = visualObj.AddComponent<TiplerVisual>();
        visual.m_tiplerController = tipler;
        visual.m_tiplerAnimator = visualObj.AddComponent<Animator>();
        GameObject bodyObj = Kit.Obj("TiplerBody", visualObj.transform);
        tipler.m_tiplerBody = bodyObj;
        // No clip writes the body sprites here: TiplerCostume dresses each part from its first sprite.
        string[] parts = { "Arm", "Body", "Head", "Leg" };
        float[] heights = { 0.1f, 0f, 0.8f, -0.9f };
        SpriteRenderer[] renderers = new SpriteRenderer[parts.Length];
        BodyPiece[] pieces = new BodyPiece[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject part = Kit.Obj("Tipler" + parts[i], bodyObj.transform, 0f, heights[i]);
            renderers[i] = Kit.SpriteOn(part, "MainSprites/Characters/Characters_bob-" + parts[i]);
            pieces[i] = part.AddComponent<BodyPiece>();
            pieces[i].m_spriteRenderer = renderers[i];
            pieces[i].m_pieceType = parts[i] == "Head" ? BodyPiece.PieceType.Head : BodyPiece.PieceType.Other;
            pieces[i].m_blood = Kit.Obj("Blood", part.transform, 0f, 0f, false);
        }
        visual.m_bodyPieces = pieces;
        visualObj.AddComponent<TiplerCostume>().m_spriteRenderers = renderers;
        visual.m_flamePieces = new[] { Kit.Obj("FlamePiece", visualObj.transform, 0f, 0f, false) };
        visual.m_electricPieces = new[] { Kit.Obj("ElectricPiece", visualObj.transform, 0f, 0f, false) };
        visual.m_waterSplashTropical = Kit.Particles(t, "WaterSplashTropical", false);
        visual.m_waterSplashNuclear = Kit.Particles(t, "WaterSplashNuclear", false);
        visual.m_waterSplashHell = Kit.Particles(t, "WaterSplashHell", false);

        tipler.m_waterSprayTropical = Kit.Particles(t, "WaterSprayTropical", false);
        tipler.m_waterSprayNuclear = Kit.Particles(t, "WaterSprayNuclear", false);
        tipler.m_waterSprayHell = Kit.Particles(t, "WaterSprayHell", false);
        tipler.m_fartJumpAnimator = Kit.Anim(t, "FartJumpFX", false);
        tipler.m_slamFXAnimator = Kit.Anim(t, "SlamFX", false);
        tipler.m_boostParticle = Kit.Obj("BoostParticle", t, 0f, 0f, false);
        tipler.m_audioListener = Kit.Obj("TiplerAudioListener", t);

        GameObject timerObj = Kit.Obj("FireTimer", t, 0f, 2.5f);
        TiplerUITimer timer = timerObj.AddComponent<TiplerUITimer>();
        timer.m_canvasObject = Kit.Obj("FireTimerCanvas", timerObj.transform, 0f, 0f, false);
        timer.m_canvasObject.AddComponent<Canvas>();
        timer.m_timerBarImage = Kit.Image(timer.m_canvasObject.transform, "FireTimerBar");
        tipler.m_tiplerUITimer = timer;

        tipler.m_waterSpraySFX = Kit.Sfx(t, "WaterSpraySFX");
        tipler.m_jumpSFX = Kit.Sfx(t, "JumpSFX");
        tipler.m_landSFX = Kit.Sfx(t, "LandSFX");
        tipler.m_duckSFX = Kit.Sfx(t, "DuckSFX");
        tipler.m_bounceSFX = Kit.Sfx(t, "BounceSFX");
        tipler.m_tourchSFX = Kit.Sfx(t, "TorchSFX");
        tipler.m_notOnFireSFX = Kit.Sfx(t, "NotOnFireSFX");
        tipler.m_catchFireSFX = Kit.Sfx(t, "CatchFireSFX");
        tipler.m_screamSFX = Kit.Sfx(t, "ScreamSFX");
        return tipler;
    }

    static GroundCollider Probe(Transform parent, string name, float x, Rigidbody2D body, int mask, bool scaleWithVelocity)
    {
        GroundCollider probe = Kit.Obj(name, parent, x, -1.4f).AddComponent<GroundCollider>();
        probe.m_rigidBody = body;
        probe.layerMask = mask;
        probe.m_scaleRayWithVeloctiy = scaleWithVelocity;
        return probe;
    }

    static InsideColliderChecker Checker(Transform parent, string name, float x, float y, float radius)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        go.layer = parent.gameObject.layer;
        InsideColliderChecker checker = go.AddComponent<InsideColliderChecker>();
        checker.m_collider = Kit.Circle(go, radius, true);
        return checker;
    }

    /// <summary>
    /// A straight pipe of that width whose top is at the pipe's y: the solid box is on the child
    /// "Collider" (layer Pipe) so pipes that hide their collider keep their own scripts running.
    /// </summary>
    static T Pipe<T>(Transform parent, string name, float x, float width, float y = 0f) where T : PipeBase
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        T pipe = go.AddComponent<T>();
        GameObject colliderObj = Kit.Obj("Collider", go.transform);
        colliderObj.layer = Kit.PipeLayer;
        pipe.m_pipeCollider = Kit.Box(colliderObj, width, 2f, 0f, -1f, false);
        pipe.m_spriteObj = Kit.Obj("PipeSprite", go.transform, 0f, -1f);
        pipe.m_spriteObj.transform.localScale = new Vector3(width, 2f, 1f);
        EditorPipeControl control = go.AddComponent<EditorPipeControl>();
        control.m_pipeType = EditorPipeControl.PipeType.StraightMedium;
        control.m_spriteRenderer = Kit.SpriteOn(pipe.m_spriteObj, "MainSprites/Pipes/Pipe_Default_StraightMedium");
        return pipe;
    }

    /// <summary>The editor gives a level's pipes its theme's sprites before it saves the scene.</summary>
    static void ThemePipes(Transform level, string sceneName)
    {
        EditorPipeControl.LevelTheme = LevelDatabase.instance.GetLevelDataForScene(sceneName).Value.LevelTheme.ToString();
        EditorPipeControl[] pipes = level.GetComponentsInChildren<EditorPipeControl>(true);
        for (int i = 0; i < pipes.Length; i++) pipes[i].SetPipeSprite(i == 0);
    }

    /// <summary>A trigger over the pipe's top (as wide as the pipe, 3 high unless said) carrying the detector T.</summary>
    static T Trigger<T>(PipeBase pipe, string name, float height = 3f) where T : MonoBehaviour
    {
        GameObject go = Kit.Obj(name, pipe.transform, 0f, height / 2f);
        Kit.Box(go, pipe.m_pipeCollider.size.x, height, 0f, 0f, true);
        return go.AddComponent<T>();
    }

    static TiplerDetector Detector(Transform parent, string name, float x, float y, float w, float h)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        Kit.Box(go, w, h, 0f, 0f, true);
        return go.AddComponent<TiplerDetector>();
    }

    /// <summary>The finish pipe: the level ends when the hero reaches the detector over its centre.</summary>
    static void Finish(Transform parent, float x)
    {
        FinishPipe finish = Pipe<FinishPipe>(parent, "FinishPipe", x, 10f);
        finish.m_forcedownCollider = Detector(finish.transform, "FinishForceDown", -3f, 2f, 2f, 4f);
        finish.m_levelEndCollider = Detector(finish.transform, "FinishLevelEnd", 0f, 2f, 2f, 4f);
    }

    static void Coin(Transform parent, string name, float x, float y)
    {
        Kit.AddCoin(Kit.Obj(name, parent, x, y));
    }

    static void Pineapple(Transform parent, string name, float x, float y, int id)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        Kit.Box(go, 1f, 1.5f, 0f, 0f, true);
        Kit.SpriteOn(go, "Pineapple");
        Pineapple pineapple = go.AddComponent<Pineapple>();
        pineapple.m_id = id;
        pineapple.m_animator = go.AddComponent<Animator>();
        pineapple.m_collectSFX = Kit.Sfx(go.transform, "PineappleSFX");
    }

    static void Checkpoint(Transform parent, string name, float x, float width)
    {
        CheckpointPipe checkpoint = Pipe<CheckpointPipe>(parent, name, x, width);
        checkpoint.m_tiplerEnterDetector = Detector(checkpoint.transform, "CheckpointDetector", 0f, 2f, 2f, 4f);
        checkpoint.m_restorePosition = Kit.Obj("CheckpointRestorePosition", checkpoint.transform, 0f, 1.5f);
        checkpoint.m_sfx = Kit.Sfx(checkpoint.transform, "CheckpointSFX");
        checkpoint.m_normalAnimator = Kit.Anim(checkpoint.transform, "CheckpointFlag");
        checkpoint.m_christmasAnimator = Kit.Anim(checkpoint.transform, "CheckpointChristmasFlag", false);
    }

    /// <summary>A reverse pipe; facing 1 sends the hero left, -1 (mirrored) sends him right.</summary>
    static ReversePipe Reverse(Transform parent, string name, float x, float facing, float y = 0f)
    {
        ReversePipe reverse = Pipe<ReversePipe>(parent, name, x, 10f, y);
        reverse.transform.localScale = new Vector3(facing, 1f, 1f);
        reverse.m_reverseColliderDetector = Detector(reverse.transform, name + "Detector", 0f, 2f, 4f, 4f);
        reverse.m_animator = reverse.gameObject.AddComponent<Animator>();
        reverse.m_activateSFX = Kit.Sfx(reverse.transform, "ReverseSFX");
        return reverse;
    }

    static GameObject Section(Transform parent, string name, bool active)
    {
        return Kit.Obj(name, parent, 0f, 0f, active);
    }

    /// <summary>
    /// The prize flow of a bonus run (inactive until the win): present groups, the choose-a-present
    /// screen with three presents (the later ones behind a rewarded ad), two rows of the prizes still
    /// possible, the prize reveal screens and the continue button.
    /// </summary>
    static BonusGameWinFlow BuildBonusWinFlow(Transform parent)
    {
        GameObject go = Kit.Obj("BonusWinScreen", parent, 0f, 0f, false);
        go.AddComponent<Canvas>();
        Transform t = go.transform;
        BonusGameWinFlow flow = go.AddComponent<BonusGameWinFlow>();
        flow.m_animation = go.AddComponent<Animator>();
        flow.m_confettiObjs = new[] { Kit.Obj("BonusConfetti", t, 0f, 0f, false) };
        flow.m_endConfetti = new[] { Kit.Obj("BonusEndConfetti", t, 0f, 0f, false) };
        flow.m_presentOpenParticles = new[] { Kit.Obj("PresentOpenParticles", t, 0f, 0f, false) };
        flow.m_presentParent = Kit.Obj("PresentGroup1", t, 0f, 0f, false);
        flow.m_presentParent1 = Kit.Obj("PresentGroup2", t, 0f, 0f, false);
        flow.m_presentParent2 = Kit.Obj("PresentGroup3", t, 0f, 0f, false);
        flow.m_present = Kit.Obj("OpeningPresent", t, 0f, 0f, false);
        flow.m_presentImage = flow.m_present.AddComponent<Image>();

        flow.m_costumeUI = Kit.Obj("PrizeCostumeScreen", t, 0f, 0f, false);
        flow.m_costumeNameText = Kit.Text(flow.m_costumeUI.transform, "PrizeCostumeName");
        flow.m_costumeHeadImage = Kit.Image(flow.m_costumeUI.transform, "PrizeCostumeHead");
        flow.m_coinsUI = Kit.Obj("PrizeCoinsScreen", t, 0f, 0f, false);
        flow.m_coinsAmountText = Kit.Text(flow.m_coinsUI.transform, "PrizeCoinsText");
        flow.m_heartUI = Kit.Obj("PrizeHeartsScreen", t, 0f, 0f, false);
        flow.m_heartsAmountText = Kit.Text(flow.m_heartUI.transform, "PrizeHeartsText");

        flow.m_giftBurstSFX = Kit.Sfx(t, "GiftBurstSFX");
        flow.m_giftFartSFX = Kit.Sfx(t, "GiftFartSFX");
        flow.m_characterOpenSFX = Kit.Sfx(t, "CharacterOpenSFX");
        flow.m_coinOpenSFX = Kit.Sfx(t, "CoinOpenSFX");
        flow.m_giftExplodeSFX = Kit.Sfx(t, "GiftExplodeSFX");

        flow.m_choosePresentScreen = Kit.Obj("ChoosePresentScreen", t, 0f, 0f, false);
        string[] colours = { "Red", "Green", "Blue" };
        flow.m_choosePresentButtons = new Button[colours.Length];
        for (int i = 0; i < colours.Length; i++)
        {
            GameObject present = Kit.Obj("Present" + colours[i], flow.m_choosePresentScreen.transform);
            present.AddComponent<Image>();
            BonusPresentButtons presentButton = present.AddComponent<BonusPresentButtons>();
            Button button = present.AddComponent<Button>();
            button.onClick.AddListener(presentButton.Clicked);
            presentButton.m_winFlow = flow;
            presentButton.m_button = button;
            presentButton.m_color = colours[i];
            presentButton.m_presentSprite = Kit.Asset("Present" + colours[i]);
            presentButton.m_adImage = Kit.Obj("Present" + colours[i] + "AdIcon", present.transform, 0f, 0f, false);
            flow.m_choosePresentButtons[i] = button;
        }

        flow.m_possiblePrizesBar = Kit.Obj("PossiblePrizesBar", t, 0f, 0f, false);
        flow.m_bonusPrizeRows = new BonusPrizeRow[2];
        for (int i = 0; i < flow.m_bonusPrizeRows.Length; i++)
        {
            string n = "PrizeRow" + (i + 1);
            BonusPrizeRow row = Kit.Obj(n, flow.m_possiblePrizesBar.transform).AddComponent<BonusPrizeRow>();
            row.m_coinText = Kit.Text(Kit.Obj(n + "Coins", row.transform, 0f, 0f, false).transform, n + "CoinsText");
            row.m_livesText = Kit.Text(Kit.Obj(n + "Lives", row.transform, 0f, 0f, false).transform, n + "LivesText");
            row.m_costumeImage = Kit.Image(row.transform, n + "Costume");
            row.m_costumeImage.gameObject.SetActive(false);
            flow.m_bonusPrizeRows[i] = row;
        }

        flow.m_continueButton = Kit.Button(t, "BonusContinueButton", flow.ContinuePressed);
        flow.m_continueButton.gameObject.SetActive(false);
        flow.m_internetErrorText = Kit.Text(t, "InternetErrorText", "No video available").gameObject;
        flow.m_internetErrorText.SetActive(false);
        return flow;
    }

    // ---- scene roots ----

    static GameObject Root(string name, float x = 0f, float y = 0f)
    {
        GameObject go = Kit.Obj(name, null, x, y);
        s_roots.Add(go);
        return go;
    }

    /// <summary>Leaves every serialized array and string set, as a saved scene would.</summary>
    static void Done()
    {
        foreach (GameObject root in s_roots) Kit.Serialize(root);
        s_roots.Clear();
    }
}
