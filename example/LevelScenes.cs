using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay scenes, built in code as Unity's scene files would hold them: every level shares one
/// small layout; the end scenes (NormalFinish and the cannon bonus runs) are loaded additively at the
/// level end; gambling scenes lead straight into a bonus run; the mini-game runs between two reverse
/// pipes. World units: pipe tops at y = 0, the hero's centre 1.5 above a pipe he stands on, water at -10.
/// </summary>
public static partial class LevelScenes
{
    static readonly List<GameObject> s_roots = new List<GameObject>();

    /// <summary>
    /// Start pipe at x 0 (hero there), coins at x 15, 18, 21 (y 1.5), a gap from x 50 to 54 with a coin
    /// above it, pineapples at 40, 64, 70, the checkpoint pipe at 84, then one of each special pipe that
    /// does not stop the run (coin, drop-through, double jump, power jump, burn, hydrant, rock, hulk,
    /// bounce, switch), the level end piece at 204 where the end scene joins, and the gallery of the
    /// other special pipes at y 40.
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

        // A slam on the switch plate shows the bridge pipe floating at y 6 over the level end pipe (off
        // at the start: Switchable off, no flip on Awake).
        SwitchPipe switchPipe = Pipe<SwitchPipe>(level, "SwitchPipe", 189f, 10f);
        switchPipe.m_dontFlipOnAwake = true;
        switchPipe.gameObject.AddComponent<Animator>();
        switchPipe.m_activateSFX = Kit.Sfx(switchPipe.transform, "SwitchSFX");
        GameObject plate = Kit.Obj("SwitchActivator", switchPipe.transform);
        plate.layer = Kit.PipeLayer;
        Kit.Box(plate, 4f, 0.3f, 0f, -0.15f, false);
        plate.AddComponent<SwitchActivator>().m_switchPipe = switchPipe;
        PipeBase bridge = Pipe<PipeBase>(level, "SwitchBridgePipe", 204f, 10f);
        bridge.transform.localPosition = new Vector3(204f, 6f, 0f);
        Switchable switchable = bridge.gameObject.AddComponent<Switchable>();
        switchable.m_on = false;
        switchable.m_toggleObjects = new[] { bridge.m_pipeCollider.gameObject, bridge.m_spriteObj };
        switchPipe.m_activateObjects = new[] { switchable };

        Pipe<PipeBase>(level, "LevelEndPipe", 204f, 20f).m_levelMarkup = PipeBase.LevelMarkup.LevelEndPiece;

        BuildGallery(level);
        BuildExtras(sceneName);
        Done();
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
    /// Special pipes that would stop or kill a hero on the run, laid out of the way on a row at y 40 for
    /// a test to drop the hero onto (each pipe is an island): reverse (x 0, sends him left), swinger
    /// (30), swords (60), gun (90, fires left at a hero coming over its lead-in pipe from x 65), fire
    /// (120), vertical moving (150, between y 36 and 48), horizontal moving (180, between x 175 and 195),
    /// and a plain landing pipe (215).
    /// </summary>
    static void BuildGallery(Transform level)
    {
        Transform row = Kit.Obj("Gallery", level, 0f, 40f).transform;

        Reverse(row, "GalleryReversePipe", 0f, 1f);

        SwingerPipe swinger = Pipe<SwingerPipe>(row, "GallerySwingerPipe", 30f, 10f);
        swinger.m_enableDistance = new Vector2(40f, 20f);
        swinger.m_ballObj = Kit.Obj("SwingerArm", swinger.transform, 0f, 0.5f);
        GameObject ball = Kit.Obj("SwingerBall", swinger.m_ballObj.transform, 0f, 4f);
        Kit.Circle(ball, 1f, true);
        ball.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Ball;

        SwordPipe swords = Pipe<SwordPipe>(row, "GallerySwordPipe", 60f, 10f);
        swords.m_spearSprite = Kit.Asset("Spear");
        swords.m_swordSFX = Kit.Sfx(swords.transform, "SwordSFX");
        swords.m_spearSFX = Kit.Sfx(swords.transform, "SpearSFX");
        swords.m_swords = new Sword[3];
        for (int i = 0; i < swords.m_swords.Length; i++)
        {
            GameObject blade = Kit.Obj("Sword" + (i + 1), swords.transform, -3f + 3f * i, 0f);
            Sword sword = blade.AddComponent<Sword>();
            sword.m_spriteRenderer = Kit.SpriteOn(blade, "Sword");
            sword.m_boxCollider2D = Kit.Box(blade, 0.6f, 2f, 0f, -1.2f, true);
            blade.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Sword;
            swords.m_swords[i] = sword;
        }

        Pipe<PipeBase>(row, "GalleryGunLeadPipe", 75f, 20f);
        GunPipe gun = Pipe<GunPipe>(row, "GalleryGunPipe", 90f, 10f);
        gun.m_projectileType = GunPipe.ProjectileType.Arrow;
        gun.m_tiplerDector = Detector(gun.transform, "GalleryGunDetector", -15f, 2f, 20f, 6f);
        gun.m_tiplerDector.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        gun.m_gunObject = Kit.Obj("Gun", gun.transform, 0f, 1.5f);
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

        FirePipe fire = Pipe<FirePipe>(row, "GalleryFirePipe", 120f, 10f);
        fire.m_onFire = true;
        fire.m_fireObject = Kit.Obj("Fire", fire.transform, 0f, 1f, false);
        Kit.Box(fire.m_fireObject, 10f, 2f, 0f, 0f, true);
        fire.m_fireObject.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Fire;
        fire.m_animators = new[] { fire.m_fireObject.AddComponent<Animator>() };

        VerticalMovingPipe vertical = Pipe<VerticalMovingPipe>(row, "GalleryVerticalMovingPipe", 150f, 10f);
        vertical.m_rigidBody = vertical.gameObject.AddComponent<Rigidbody2D>();
        vertical.m_rigidBody.isKinematic = true;
        vertical.m_maxY = Kit.Obj("VerticalMaxY", row, 150f, 8f);
        vertical.m_minY = Kit.Obj("VerticalMinY", row, 150f, -4f);
        MovingPipeSetup(vertical);

        HorizontalMovingPipe horizontal = Pipe<HorizontalMovingPipe>(row, "GalleryHorizontalMovingPipe", 180f, 10f);
        horizontal.m_minX = Kit.Obj("HorizontalMinX", row, 175f, 0f);
        horizontal.m_maxX = Kit.Obj("HorizontalMaxX", row, 195f, 0f);
        MovingPipeSetup(horizontal);

        Pipe<PipeBase>(row, "GalleryLandingPipe", 215f, 20f);
    }

    static void MovingPipeSetup(MovingPipe pipe)
    {
        pipe.m_enableDistance = new Vector2(30f, 30f);
        Kit.Box(pipe.gameObject, 10f, 3f, 0f, 0.5f, true);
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
        // No clip writes the body sprites here, so TiplerCostume (which swaps a sprite when it differs from
        // the base part of the same index) sees each renderer's first sprite as a change only in an order
        // unlike the base parts' (Arm, Body, Head, Leg): this order dresses every part.
        string[] parts = { "Head", "Leg", "Arm", "Body" };
        float[] heights = { 0.8f, -0.9f, 0.1f, 0f };
        SpriteRenderer[] renderers = new SpriteRenderer[parts.Length];
        BodyPiece[] pieces = new BodyPiece[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject part = Kit.Obj("Tipler" + parts[i], bodyObj.transform, 0f, heights[i]);
            renderers[i] = Kit.SpriteOn(part, "MainSprites/Characters/Characters_bob-" + parts[i]);
            pieces[i] = part.AddComponent<BodyPiece>();
            pieces[i].m_spriteRenderer = renderers[i];
            pieces[i].m_pieceType = i == 0 ? BodyPiece.PieceType.Head : BodyPiece.PieceType.Other;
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
    static T Pipe<T>(Transform parent, string name, float x, float width) where T : PipeBase
    {
        GameObject go = Kit.Obj(name, parent, x, 0f);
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

    /// <summary>A trigger over the pipe's top (as wide as the pipe, 3 high) carrying the detector T.</summary>
    static T Trigger<T>(PipeBase pipe, string name) where T : MonoBehaviour
    {
        GameObject go = Kit.Obj(name, pipe.transform, 0f, 1.5f);
        Kit.Box(go, pipe.m_pipeCollider.size.x, 3f, 0f, 0f, true);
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
    static ReversePipe Reverse(Transform parent, string name, float x, float facing)
    {
        ReversePipe reverse = Pipe<ReversePipe>(parent, name, x, 10f);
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
