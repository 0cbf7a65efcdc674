using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the levels hold beside the run: the intro and the tutorials of the tutorial level, one of each
/// decoration and level helper in every level (none has a collider), the input overlay of
/// Tropical_3_Lvl3, the bonus run's themed start piece and tutorial, and the debug list's voice test.
/// </summary>
public static partial class LevelScenes
{
    const string FlowerPrefab = "Level/Flower";
    const string BubblePrefab = "Level/Bubble";

    /// <summary>Called by BuildLevel once the layout stands.</summary>
    static void BuildExtras(string sceneName)
    {
        BuildDecorations();
        if (sceneName == "Tropical_3_Lvl3") BuildInputOverlay();
        if (sceneName != "Tropical_1_Dim_Lvl1") return;
        BuildTutorials();
        BuildIntro();
    }

    /// <summary>
    /// The tutorials in the order a new player meets them (x before the level's shift): jump at the gap
    /// (x 47), the air jump over it, duck on the pipe after it (66, marked done at 78 even when jumped
    /// over), a jump (96) then a slam in the air onto the coin pipe, on fire on the burn pipe (138), the
    /// cow (the hydrant) puts the fire out (143). Ground zones are 1 wide over the pipe top; air zones
    /// start 2.8 up, above a running hero.
    /// </summary>
    static void BuildTutorials()
    {
        TutorialAt<JumpTutorial>("JumpTutorial", 47f, 1.5f, 1f, "TutorialJump", "Tap the right side to jump!").m_fireTutorialCompleteStatEvent = true;
        TutorialAt<FartTutorial>("FartTutorial", 51f, 4.4f, 2f, "TutorialFart", "Tap again in the air to fart higher!");
        TutorialAt<DuckTutorial>("DuckTutorial", 66f, 1.5f, 1f, "TutorialDuck", "Hold the left side to duck!");
        GameObject duckDone = Root("DuckTutorialDone", 78f, 1.5f);
        Kit.Box(duckDone, 1f, 3f, 0f, 0f, true);
        duckDone.AddComponent<TutorialCompleteCollider>().m_tutorialCompleteString = "TutorialDuck";

        JumpTutorial slamJump = TutorialAt<JumpTutorial>("SlamJumpTutorial", 96f, 1.5f, 1f, "", "Jump on the coin pipe!");
        slamJump.m_saveTutorialComplete = false;
        TutorialAt<SlamTutorial>("SlamTutorial", 98.5f, 4.4f, 3f, "TutorialSlam", "Hold the left side in the air to slam!").m_linkedTutorial = slamJump.gameObject;

        OnFireTutorial fire = TutorialAt<OnFireTutorial>("OnFireTutorial", 138f, 1.5f, 1f, "TutorialOnFire", "You are on fire! Tap.");
        fire.m_firstText = fire.m_enableObjects[0].GetComponentsInChildren<Text>(true)[0];
        fire.m_secondText = Kit.Text(fire.m_enableObjects[0].transform, "OnFireTutorialText2", "Find water before the timer ends! Tap.");
        fire.m_secondText.gameObject.SetActive(false);
        TutorialAt<CowTutorial>("CowTutorial", 143f, 1.5f, 1f, "TutorialCow", "The cow puts the fire out! Tap.");
    }

    /// <summary>A tutorial whose trigger zone (w wide, 3 or 3.2 high, centred at x, y) starts it; its prompt holds the line.</summary>
    static T TutorialAt<T>(string name, float x, float y, float w, string key, string line) where T : Tutorial
    {
        GameObject go = Root(name, x, y);
        T tutorial = go.AddComponent<T>();
        tutorial.m_tutorialSaveKey = key;
        GameObject prompt = Kit.Obj(name + "Prompt", go.transform, 0f, 0f, false);
        Kit.Text(prompt.transform, name + "Text", line);
        tutorial.m_enableObjects = new[] { prompt };
        GameObject zone = Kit.Obj(name + "Zone", go.transform);
        Kit.Box(zone, w, y > 2f ? 3.2f : 3f, 0f, 0f, true);
        zone.AddComponent<TutorialZone>().tutorial = tutorial;
        return tutorial;
    }

    /// <summary>
    /// Called by BuildBonus after its start pipe: every end scene's start pipe carries a joint sprite that
    /// takes the level theme with the pipe sprites. The first cannon run holds the bonus tutorial, its
    /// zone (20 high) at the cannon's mouth: it counts taps without stopping the hero, and taps made in
    /// the flight count without jumping.
    /// </summary>
    static void BonusExtras(string sceneName, Transform root)
    {
        EditorPipeControl start = root.Find("BonusStartPipe").GetComponent<EditorPipeControl>();
        GameObject joint = Kit.Obj("BonusStartJoint", start.transform, 5f, -1f);
        EditorThemeAssetSwapper swapper = joint.AddComponent<EditorThemeAssetSwapper>();
        swapper.m_spriteFolder = "JointUp";
        swapper.m_spriteRenderer = Kit.SpriteOn(joint, "MainSprites/Pipes/Pipe_Default_JointUp");
        swapper.m_defaultSprite = swapper.m_spriteRenderer.sprite;
        start.m_themeAssetSwappers = new[] { swapper };
        if (sceneName != "CannonBonusTropical 3") return;

        GameObject go = Kit.Obj("BonusGameTutorial", root, 14f, 10f);
        BonusGameTutorial tutorial = go.AddComponent<BonusGameTutorial>();
        tutorial.m_tutorialSaveKey = "TutorialBonusGame";
        tutorial.m_enableObjects = new[] { Kit.Obj("BonusGameTutorialPrompt", go.transform, 0f, 0f, false) };
        Kit.Text(tutorial.m_enableObjects[0].transform, "BonusGameTutorialText", "Tap tap tap to jump the boulders!");
        GameObject zone = Kit.Obj("BonusGameTutorialZone", go.transform);
        Kit.Box(zone, 2f, 20f, 0f, 0f, true);
        zone.AddComponent<TutorialZone>().tutorial = tutorial;
    }

    /// <summary>
    /// One of each decoration, above or below the run (x as in the level layout): a windmill turning at
    /// 30 degrees a second with a rope from an anchor to its tip, a cloud at x 25 that goes once out of
    /// view, a palm starting its sway at a random time (animated only near the view), a theme set per level theme, a waterfall of three
    /// frames, a bird flying off into the distance, twenty bubbles on the water, a flower bed spread over
    /// its polygon, an island at x 140 whose smoke and calm water (hidden in chase levels) show only near
    /// the view, and a sea monster at x 175 whose jaw an animation event wakes.
    /// </summary>
    static void BuildDecorations()
    {
        Engine.RegisterPrefab(FlowerPrefab, root => Kit.SpriteOn(root, "Flower"));
        Engine.RegisterPrefab(BubblePrefab, BuildBubble);

        GameObject windmill = Root("Windmill", 30f, 12f);
        Kit.SpriteOn(windmill, "Windmill");
        windmill.AddComponent<RotateObject>();
        GameObject rope = Root("WindmillRope", 24f, 6f);
        DottedLine line = rope.AddComponent<DottedLine>();
        line.m_lineRenderer = rope.AddComponent<LineRenderer>();
        line.m_pointA = Kit.Obj("RopeAnchor", rope.transform);
        line.m_pointB = Kit.Obj("WindmillTip", windmill.transform, 0f, 3f);

        Kit.SpriteOn(Root("Cloud", 25f, 14f), "Cloud").gameObject.AddComponent<DisableOutsideView>();

        GameObject palm = Root("PalmTree", 10f, 4f);
        AnimationBeginRandomiser sway = palm.AddComponent<AnimationBeginRandomiser>();
        sway.m_animator = palm.AddComponent<Animator>();
        sway.m_animator.Play("Sway");
        palm.AddComponent<OnScreenAnimatorEnabler>().m_animators = new[] { sway.m_animator };

        GameObject sets = Root("ThemeSets", 20f, 10f);
        WorldObjectSwapper swapper = sets.AddComponent<WorldObjectSwapper>();
        swapper.m_tropicalObjs = new[] { Kit.Obj("TropicalSet", sets.transform, 0f, 0f, false) };
        swapper.m_nuclearObjs = new[] { Kit.Obj("NuclearSet", sets.transform, 0f, 0f, false) };
        swapper.m_hellObjs = new[] { Kit.Obj("HellSet", sets.transform, 0f, 0f, false) };
        swapper.m_scifiObjs = new[] { Kit.Obj("ScifiSet", sets.transform, 0f, 0f, false) };
        swapper.m_christmasObjs = new[] { Kit.Obj("ChristmasSet", sets.transform, 0f, 0f, false) };
        WorldAnimatorStateSwapper states = sets.AddComponent<WorldAnimatorStateSwapper>();
        states.m_animator = sets.AddComponent<Animator>();
        states.m_tropicalState = "TropicalIdle";
        states.m_nuclearState = "NuclearIdle";
        states.m_hellState = "HellIdle";
        states.m_scifi = "ScifiIdle";
        states.m_christmas = "ChristmasIdle";

        GameObject waterfall = Root("Waterfall", 45f, 8f);
        waterfall.AddComponent<MeshFilter>();
        waterfall.AddComponent<MeshRenderer>();
        AnimatedMesh frames = waterfall.AddComponent<AnimatedMesh>();
        frames.m_sprites = new[] { Kit.Asset("Waterfall1"), Kit.Asset("Waterfall2"), Kit.Asset("Waterfall3") };
        frames.m_meshSprite = waterfall.AddComponent<MeshSprite>();
        frames.m_meshSprite.sprite = frames.m_sprites[0];

        GameObject birdObj = Root("Bird", 40f, 15f);
        BirdAnimation bird = birdObj.AddComponent<BirdAnimation>();
        bird.m_animator = birdObj.AddComponent<Animator>();
        bird.m_spriteRenderer = Kit.SpriteOn(birdObj, "Bird");
        bird.m_screenSpacedPositioned = true;
        GameObject worldBirdObj = Root("WorldBird", 60f, 15f); // screen-space positioning off: never put back in view
        BirdAnimation worldBird = worldBirdObj.AddComponent<BirdAnimation>();
        worldBird.m_animator = worldBirdObj.AddComponent<Animator>();
        worldBird.m_spriteRenderer = Kit.SpriteOn(worldBirdObj, "Bird");

        GameObject bubbles = Root("WaterBubbles", 30f, -10f);
        CreateRandomBubbles maker = bubbles.AddComponent<CreateRandomBubbles>();
        maker.m_prefabs = new[] { (GameObject)Resources.Load(BubblePrefab) };
        maker.parent = bubbles;

        // As the editor left it: the diamond (5,0) (10,5) (5,10) (0,5) filled on a grid of 4.
        GameObject bed = Root("FlowerBed", 56f, -9f);
        bed.AddComponent<MeshFilter>();
        bed.AddComponent<MeshRenderer>();
        DistributeOnPolygon polygon = bed.AddComponent<DistributeOnPolygon>();
        polygon.prefab = (GameObject)Resources.Load(FlowerPrefab);
        polygon.nodesRoot = Kit.Obj("FlowerBedNodes", bed.transform).transform;
        polygon.polygonNodes = new System.Collections.Generic.List<Vector3> { new Vector3(5, 0), new Vector3(10, 5), new Vector3(5, 10), new Vector3(0, 5) };
        Vector3[] spread = { new Vector3(4, 4), new Vector3(8, 4), new Vector3(4, 8) };
        for (int i = 0; i < spread.Length; i++)
        {
            GameObject flower = Object.Instantiate(polygon.prefab, polygon.nodesRoot);
            flower.name = i.ToString();
            flower.transform.localPosition = spread[i];
        }

        GameObject island = Root("Island", 140f, 10f);
        GameObject smokeObj = Kit.Obj("Smoke", island.transform, 0f, 3f, false);
        SmokeDecoration smoke = smokeObj.AddComponent<SmokeDecoration>();
        smoke.m_animator = smokeObj.AddComponent<Animator>();
        smoke.m_spriteRenderer = Kit.SpriteOn(smokeObj, "Smoke");
        GameObject particles = Kit.Obj("SmokeParticles", smokeObj.transform);
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<Renderer>();
        ParticleSystemSortLayer sort = particles.AddComponent<ParticleSystemSortLayer>();
        sort.sortLayer = "Foreground";
        sort.sortOrder = 5;
        GameObject calm = Kit.Obj("CalmWater", island.transform, 0f, -20f, false);
        calm.AddComponent<DisableIfChaseScene>();
        island.AddComponent<OnScreenObjectEnabler>().m_objects = new[] { smokeObj, calm };

        GameObject boss = Root("SeaMonster", 175f, 12f);
        EndBossMonster monster = boss.AddComponent<EndBossMonster>();
        monster.m_head = Kit.Obj("SeaMonsterHead", boss.transform);
        monster.m_jawAnimator = Kit.Anim(monster.m_head.transform, "SeaMonsterJaw");
        monster.m_jawAnimator.enabled = false;
    }

    // A bubble on the water: it pops (plays) every 5 to 15 seconds somewhere across the view.
    static void BuildBubble(GameObject root)
    {
        BubbleAnimations bubble = root.AddComponent<BubbleAnimations>();
        bubble.m_animator = root.AddComponent<Animator>();
        bubble.m_spriteRenderer = Kit.SpriteOn(root, "Bubble");
        bubble.m_screenSpacedPositioned = true;
        Kit.Serialize(root);
    }

    /// <summary>The input test overlay: touch sections and the hero's ground state as texts, refreshed each frame.</summary>
    static void BuildInputOverlay()
    {
        GameObject go = Root("InputTestOverlay");
        go.AddComponent<Canvas>();
        Transform t = go.transform;
        InputManagerTestScript overlay = go.AddComponent<InputManagerTestScript>();
        overlay.m_leftTouched = Kit.Text(t, "LeftTouchedText");
        overlay.m_leftHeld = Kit.Text(t, "LeftHeldText");
        overlay.m_leftReleased = Kit.Text(t, "LeftReleasedText");
        overlay.m_rightTouched = Kit.Text(t, "RightTouchedText");
        overlay.m_rightHeld = Kit.Text(t, "RightHeldText");
        overlay.m_rightReleased = Kit.Text(t, "RightReleasedText");
        overlay.m_isLanded = Kit.Text(t, "IsLandedText");
        overlay.m_isGrounded = Kit.Text(t, "IsGroundedText");
        overlay.m_isDucked = Kit.Text(t, "IsDuckedText");
        overlay.m_inPipeCollider = Kit.Text(t, "InPipeColliderText");
        overlay.m_tiplerController = s_roots.Find(r => r.name == "Tipler").GetComponent<TiplerController>();
        overlay.m_colliderChecker = overlay.m_tiplerController.m_jumpThroughCollisionChecker;
    }

    /// <summary>The debug list's voice test: plays the localised clip "test" when the list first opens.</summary>
    public static void BuildVOTest(Transform debugScreen)
    {
        AudioSource source = Kit.Obj("VOTest", debugScreen).AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.gameObject.AddComponent<TestVOLocalisation>().m_audioSource = source;
    }
}
