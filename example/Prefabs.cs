/*
 * Builds in code the objects that the scripts load by resource path, and registers one builder per
 * path with Engine.RegisterPrefab. Each builder gets a root GameObject and adds the gameplay
 * components. It then creates children through the Kit helpers and points the components' public
 * fields at them, so the wiring is done before any of those components is used. Every builder
 * calls Kit.Serialize last, so that project components have empty arrays, lists and strings
 * instead of null. Kit also serves scene code, with helpers for child objects, colliders, UI
 * elements, animators and sound players.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts load by path (Resources.Load), built in code with the real components and
/// their public fields set as the prefab assets would hold them.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Registers a builder under every fixed path, then up to two background paths per LevelTheme.
    /// The flag-taking builders are wrapped in lambdas that fix the flag, so one method can serve
    /// several paths.
    /// </summary>
    public static void RegisterAll()
    {
        Engine.RegisterPrefab("PersistentScripts", BuildPersistentScripts);
        Engine.RegisterPrefab("Main Camera", BuildMainCamera);
        Engine.RegisterPrefab("UI/GameUI", BuildGameUI);
        Engine.RegisterPrefab("UI/OutOfLives", BuildOutOfLives);
        Engine.RegisterPrefab("MiniGameEndUI", BuildMiniGameEndUI);
        Engine.RegisterPrefab("Projectiles/GunProjectile", BuildGunProjectile);
        // Both coin paths share one builder: the lambda's flag alone decides whether a MovingCoin
        // with a kinematic body or a FallingCoin is added.
        Engine.RegisterPrefab("FallingCoin", root => BuildPooledCoin(root, false));
        Engine.RegisterPrefab("MovingCoin", root => BuildPooledCoin(root, true));
        // All three boulder paths share BuildBoulder. That builder takes its sprite from the
        // root's name, so the path's name is all that tells the three apart.
        foreach (string boulder in new[] { "BoulderTropical", "BoulderNuclear", "BoulderHell" })
            Engine.RegisterPrefab("EndLevelBonus/" + boulder, BuildBoulder);
        // Enum.GetValues visits each LevelTheme. A theme whose lookup returns null or an empty
        // name gets no registration for that variant, normal or chase.
        foreach (LevelTheme theme in Enum.GetValues(typeof(LevelTheme)))
        {
            string normal = LevelThemeKing.GetBackgroundPrefab(theme);
            if (!string.IsNullOrEmpty(normal)) Engine.RegisterPrefab("Backgrounds/" + normal, root => BuildBackground(root, false));
            string chase = LevelThemeKing.GetChaseBackgroundPrefab(theme);
            if (!string.IsNullOrEmpty(chase)) Engine.RegisterPrefab("Backgrounds/" + chase, root => BuildBackground(root, true));
        }
        // The mini-game background has no LevelTheme, so it is registered on its own as a
        // non-chase background.
        Engine.RegisterPrefab("Backgrounds/MiniGameBackground", root => BuildBackground(root, false));
    }

    // PersistentScripts: kept across scenes (DontDestroyOnLoad in its Awake); holds every manager whose
    // instance outlives a scene, LevelController included (its public m_levelDatabase points at this
    // prefab's LevelDatabase, and the world screen's gambling flow sets LevelController.instance before
    // the gambling scene loads). PoolManager is not here: its Awake fills the gun pool only in a level.
    static void BuildPersistentScripts(GameObject root)
    {
        // The manager fields point at components on this same root, so PersistentScripts and the
        // scripts that use its managers share one instance of each.
        PersistentScripts persistent = root.AddComponent<PersistentScripts>();
        persistent.m_gameDataManager = root.AddComponent<GameDataManager>();
        persistent.m_levelDatabase = root.AddComponent<LevelDatabase>();
        root.AddComponent<StaticClassesController>();
        root.AddComponent<AssetManager>();

        AudioManager audio = root.AddComponent<AudioManager>();
        // Music plays from its own child AudioSource, set to loop and not to start by itself. Each
        // sound made by Kit.Sfx below also gets its own child and source.
        GameObject bgm = Kit.Obj("BGM", root.transform);
        audio.m_bgmAudioSource = bgm.AddComponent<AudioSource>();
        audio.m_bgmAudioSource.playOnAwake = false;
        audio.m_bgmAudioSource.loop = true;
        audio.m_sfxOnSFX = Kit.Sfx(root.transform, "SfxOnSFX");
        audio.m_sfxOffSFX = Kit.Sfx(root.transform, "SfxOffSFX");
        audio.m_musicOnSFX = Kit.Sfx(root.transform, "MusicOnSFX");
        audio.m_musicOffSFX = Kit.Sfx(root.transform, "MusicOffSFX");
        audio.m_nextSFX = Kit.Sfx(root.transform, "NextSFX");
        audio.m_retrySFX = Kit.Sfx(root.transform, "RetrySFX");
        audio.m_gamblingTropicalSFX = Kit.Sfx(root.transform, "GamblingTropicalSFX");
        audio.m_gamblingNuclearSFX = Kit.Sfx(root.transform, "GamblingNuclearSFX");
        audio.m_gamblingHellSFX = Kit.Sfx(root.transform, "GamblingHellSFX");

        VOManager vo = root.AddComponent<VOManager>();
        // Voice lines use a separate child AudioSource, so they do not cut off music or effects.
        GameObject voSource = Kit.Obj("VO", root.transform);
        vo.m_audioSource = voSource.AddComponent<AudioSource>();
        vo.m_audioSource.playOnAwake = false;

        root.AddComponent<AchievementSystem>();
        root.AddComponent<AdManager>();
        root.AddComponent<SocialManager>();
        root.AddComponent<Purchaser>();
        root.AddComponent<TwitterManager>();

        LevelController level = root.AddComponent<LevelController>();
        // LevelController is handed the very LevelDatabase created above, not a second one, so
        // both components read the same data.
        level.m_levelDatabase = persistent.m_levelDatabase;
        level.m_waterdeathSFX = Kit.Sfx(root.transform, "WaterDeathSFX");
        level.m_firedeathSFX = Kit.Sfx(root.transform, "FireDeathSFX");
        level.m_walldeathSFX = Kit.Sfx(root.transform, "WallDeathSFX");
        level.m_elecdeathSFX = Kit.Sfx(root.transform, "ElectricDeathSFX");
        level.m_balldeathSFX = Kit.Sfx(root.transform, "BallDeathSFX");
        level.m_sworddeathSFX = Kit.Sfx(root.transform, "SwordDeathSFX");

        // This runs after every component and child sound player is added, because Serialize only
        // sees what exists under the root at that moment.
        Kit.Serialize(root);
    }

    // The level camera LevelController spawns on the hero. CameraFollow adds its CameraShake in Awake.
    static void BuildMainCamera(GameObject root)
    {
        root.tag = "MainCamera";
        // With no rotation the camera looks along +z, so at z = -30 it sits in front of sprites
        // placed at z = 0.
        root.transform.position = new Vector3(0f, 0f, -30f);
        root.AddComponent<Camera>().fieldOfView = 60f;
        root.AddComponent<CameraFollow>();
        root.AddComponent<ScreenTransitionImageEffect>();
        // The blur starts disabled, so nothing is blurred until some script enables it.
        root.AddComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
        Kit.Serialize(root);
    }

    // In-level UI, instantiated by TiplerController.Awake: HUD, pause menu, countdown, level end screen.
    static void BuildGameUI(GameObject root)
    {
        GameUIController ui = root.AddComponent<GameUIController>();
        // One Canvas fills both fields, so code that uses either m_canvas or m_screenCanvas works
        // on the same canvas.
        ui.m_canvas = root.AddComponent<Canvas>();
        ui.m_screenCanvas = ui.m_canvas;
        Transform t = root.transform;

        ui.m_pauseSFX = Kit.Sfx(t, "PauseSFX");
        ui.m_unpauseSFX = Kit.Sfx(t, "UnpauseSFX");
        ui.m_achievementSFX = Kit.Sfx(t, "AchievementSFX");
        ui.m_countdownSFX = Kit.Sfx(t, "CountdownSFX");

        // HUD
        ui.m_inGameUI = Kit.Obj("InGameUI", t);
        // Each method group here becomes a UnityAction bound to this ui instance, so a click calls
        // the method on the instantiated controller.
        ui.m_pauseButton = Kit.Button(ui.m_inGameUI.transform, "PauseButton", ui.ShowPauseMenu);
        ui.m_coinsHUD = Kit.Obj("CoinsHUD", ui.m_inGameUI.transform);
        Kit.Image(ui.m_coinsHUD.transform, "CoinsHUDIcon");
        ui.m_multiplierText = Kit.Text(ui.m_inGameUI.transform, "MultiplierText", "X1");
        // The multiplier text exists from the start but stays hidden until code shows it. Its
        // Animator sits on the same object, so hiding the text also stops the animation.
        ui.m_multiplierText.gameObject.SetActive(false);
        ui.m_multiplierAnimator = ui.m_multiplierText.gameObject.AddComponent<Animator>();

        // Pause menu
        ui.m_pauseMenu = Kit.Obj("PauseMenu", t, 0, 0, false);
        Transform pause = ui.m_pauseMenu.transform;
        Kit.Button(pause, "ResumeButton", ui.Resume);
        ui.m_retryButton = Kit.Button(pause, "RetryButton", ui.Retry).gameObject;
        Kit.Button(pause, "MapButton", ui.ReturnToMainMenu);
        Kit.Button(pause, "PauseMusicButton", ui.ToggleMusic);
        Kit.Button(pause, "PauseVoiceButton", ui.ToggleVO);

        // Countdown 3-2-1-GO
        ui.m_countDownScreen = Kit.Obj("CountDownScreen", t, 0, 0, false);
        ui.m_countDownText = Kit.Text(ui.m_countDownScreen.transform, "CountDownText", "3");
        ui.m_countDownAnimator = ui.m_countDownText.gameObject.AddComponent<Animator>();

        // Explosion overlay for ReturnToMainMenuWithExplosion
        GameObject explosion = Kit.Obj("ScreenExplosion", t);
        // The explosion image starts inactive while its Animator sits on the active parent, so the
        // animator is ready before the image appears.
        ScreenTransitionExplosion boom = explosion.AddComponent<ScreenTransitionExplosion>();
        boom.m_explosionObj = Kit.Obj("ExplosionImage", explosion.transform, 0, 0, false);
        boom.m_animator = explosion.AddComponent<Animator>();

        // The end screen is built last and returned, so its own camera and transition objects end
        // up under this same root.
        ui.m_levelEndScreen = BuildLevelEndScreen(t, ui);
        Kit.Serialize(root);
    }

    /// <summary>
    /// Builds the inactive level end screen under parent and fills fields on both the new
    /// LevelEndScreenController and the GameUIController passed in. Its buttons call methods on
    /// either of the two.
    /// </summary>
    static GameObject BuildLevelEndScreen(Transform parent, GameUIController ui)
    {
        GameObject screen = Kit.Obj("LevelEndScreen", parent, 0, 0, false);
        Transform t = screen.transform;

        // The end screen's own camera and transition, switched on by ShowEndScreen; kept under the screen
        // so the level's transition lookups (FindObjectOfType) find the level camera's until then.
        GameObject finishCamera = Kit.Obj("FinishScreenCamera", t);
        ui.m_finishScreenCamera = finishCamera.AddComponent<Camera>();
        // Both the camera and its transition effect start disabled. Until they are switched on,
        // the level camera alone renders.
        ui.m_finishScreenCamera.enabled = false;
        ui.m_transitionEffect = finishCamera.AddComponent<ScreenTransitionImageEffect>();
        ui.m_transitionEffect.enabled = false;

        LevelEndScreenController end = screen.AddComponent<LevelEndScreenController>();
        end.m_screenAnimator = screen.AddComponent<Animator>();
        end.m_levelNumberText = Kit.Text(t, "LevelNumberText");
        end.m_totalCoinsText = Kit.Text(t, "TotalCoinsText");
        end.m_totalLevelCoinsText = Kit.Text(t, "LevelCoinsText");
        end.m_coinSFX = Kit.Sfx(t, "EndCoinSFX");
        end.m_starSFX = Kit.Sfx(t, "StarSFX");

        // Each of the three pineapple slots has an empty image, an inactive gold object whose
        // Stamp animator starts disabled, and its own sound player. So each star can be awarded
        // and played apart from the others.
        end.m_pineappleNonfilled0Image = Kit.Image(t, "PineappleEmpty1");
        end.m_pineappleNonfilled1Image = Kit.Image(t, "PineappleEmpty2");
        end.m_pineappleNonfilled2Image = Kit.Image(t, "PineappleEmpty3");
        end.m_goldPineapple = Kit.Obj("GoldPineapple1", t, 0, 0, false);
        end.m_goldPineappleStampAnim = Kit.Stamp(end.m_goldPineapple);
        end.m_pineappleSFX = Kit.Sfx(t, "PineappleSFX1");
        end.m_goldPineapple1 = Kit.Obj("GoldPineapple2", t, 0, 0, false);
        end.m_goldPineapple1StampAnim = Kit.Stamp(end.m_goldPineapple1);
        end.m_pineappleSFX1 = Kit.Sfx(t, "PineappleSFX2");
        end.m_goldPineapple2 = Kit.Obj("GoldPineapple3", t, 0, 0, false);
        end.m_goldPineapple2StampAnim = Kit.Stamp(end.m_goldPineapple2);
        end.m_pineappleSFX2 = Kit.Sfx(t, "PineappleSFX3");

        end.m_presentUnfilled = Kit.Image(t, "PresentEmpty");
        // PresentSlot stays active and carries the stamp animator. The filled present is an
        // inactive child of that slot, so showing it happens inside the animated object.
        end.m_presentFilledStampAnim = Kit.Stamp(Kit.Obj("PresentSlot", t));
        end.m_presentFilled = Kit.Obj("PresentFilled", end.m_presentFilledStampAnim.transform, 0, 0, false);
        end.m_noDeathStarUnfilledImage = Kit.Image(t, "NoDeathStarEmpty");
        end.m_noDeathStarFilled = Kit.Obj("NoDeathStarFilled", t, 0, 0, false);
        end.m_noDeathStarFilledStampAnimation = Kit.Stamp(end.m_noDeathStarFilled);

        end.m_twitterShareRewardText = Kit.Text(t, "ShareRewardText");
        GameObject reward = Kit.Obj("TwitterRewardScreen", t, 0, 0, false);
        // The Twitter reward screen starts inactive. Its OK button calls HideMenu on the component
        // created here.
        end.m_twitterRewardScreen = reward.AddComponent<TwitterRewardScreen>();
        end.m_twitterRewardScreen.m_rewardText = Kit.Text(reward.transform, "TwitterRewardText");
        Kit.Button(reward.transform, "TwitterRewardOkButton", end.m_twitterRewardScreen.HideMenu);

        // NextLevel and RestartLevel belong to the end screen controller, while the map, share and
        // achievements buttons call the GameUIController.
        Kit.Button(t, "NextLevelButton", end.NextLevel);
        Kit.Button(t, "EndRetryButton", end.RestartLevel);
        Kit.Button(t, "EndMapButton", ui.ReturnToMainMenuWithSFX);
        Kit.Button(t, "ShareButton", ui.ShowTwitterUI);
        Kit.Button(t, "AchievementsButton", ui.ShowAcheivementUI);
        return screen;
    }

    // Created by LevelController after a death with no lives left; its own Purchaser sells infinite lives.
    static void BuildOutOfLives(GameObject root)
    {
        OutOfLivesScreen outOfLives = root.AddComponent<OutOfLivesScreen>();
        root.AddComponent<Canvas>();
        // This screen gets its own Purchaser component, separate from the one on
        // PersistentScripts.
        outOfLives.m_purchaser = root.AddComponent<Purchaser>();
        // The visible panel is an inactive child, so the screen can exist without showing. The
        // text starts as "0".
        outOfLives.m_screenObj = Kit.Obj("OutOfLivesScreen", root.transform, 0, 0, false);
        Transform t = outOfLives.m_screenObj.transform;
        Kit.Text(t, "OutOfLivesText", "0");
        Kit.Button(t, "BuyInfiniteLivesButton", outOfLives.BuyInfiniteLivesClicked);
        Kit.Button(t, "CloseOutOfLivesButton", outOfLives.CloseClicked);
        Kit.Serialize(root);
    }

    // The mini-game's pay-out screen, instantiated by LevelController.LoadLevel in the mini-game.
    static void BuildMiniGameEndUI(GameObject root)
    {
        MiniGameWinFlow flow = root.AddComponent<MiniGameWinFlow>();
        root.AddComponent<Canvas>();
        flow.m_animation = root.AddComponent<Animator>();
        flow.m_coinsUI = Kit.Obj("MiniGameCoinsScreen", root.transform, 0, 0, false);
        flow.m_coinsAmountText = Kit.Text(flow.m_coinsUI.transform, "MiniGameCoinsText");
        // Each effect array holds exactly one inactive object, so code that loops over these
        // arrays finds one item to switch on.
        flow.m_confettiObjs = new[] { Kit.Obj("MiniGameConfetti", root.transform, 0, 0, false) };
        flow.m_endConfetti = new[] { Kit.Obj("MiniGameEndConfetti", root.transform, 0, 0, false) };
        flow.m_presentOpenParticles = new[] { Kit.Obj("MiniGamePresentParticles", root.transform, 0, 0, false) };
        Kit.Serialize(root);
    }

    // One pooled projectile for every GunPipe type; it kills the hero on contact.
    static void BuildGunProjectile(GameObject root)
    {
        GunProjectile projectile = root.AddComponent<GunProjectile>();
        projectile.m_spriteRenderer = root.AddComponent<SpriteRenderer>();
        projectile.m_arrowSprite = Kit.Asset("Arrow");
        projectile.m_daggerSprite = Kit.Asset("Dagger");
        projectile.m_ninjaStarSprite = Kit.Asset("NinjaStar");
        projectile.m_christmasSprite = Kit.Asset("ChristmasFist");
        // The renderer starts with the fist sprite. The arrow, dagger, star and Christmas sprites
        // are only kept in fields for the projectile to swap in.
        projectile.m_spriteRenderer.sprite = Kit.Asset("Fist");
        // A 1 x 1 trigger with no offset. Being a trigger, it reports contacts to KillTipler
        // instead of blocking the hero physically.
        projectile.m_boxCollider = Kit.Box(root, 1f, 1f, 0f, 0f, true);
        root.AddComponent<KillTipler>().m_deathType = LevelController.DeathType.Normal;
        projectile.m_arrowSFX = Kit.Sfx(root.transform, "ArrowSFX");
        projectile.m_fistSFX = Kit.Sfx(root.transform, "FistSFX");
        projectile.m_starSFX = Kit.Sfx(root.transform, "StarSFX");
        Kit.Serialize(root);
    }

    // FallingCoin (mini-game) and MovingCoin (bonus run): a pooled wrapper around a Coin.
    static void BuildPooledCoin(GameObject root, bool moving)
    {
        // The wrapper shares its root with the Coin, so the Coin's trigger, sprite and sounds move
        // with the pooled object.
        Coin coin = Kit.AddCoin(root);
        if (moving)
        {
            MovingCoin mover = root.AddComponent<MovingCoin>();
            mover.m_coin = coin;
            mover.m_rigidBody = root.AddComponent<Rigidbody2D>();
            // The body is kinematic, so MovingCoin's movement is not overridden by gravity or
            // collisions.
            mover.m_rigidBody.isKinematic = true;
            // The mover reuses the coin's own collect sound player, so both fields point at one
            // SFXPlayer.
            mover.m_sfxPlayer = coin.m_collectSFX;
        }
        else
        {
            // A FallingCoin gets no Rigidbody2D here, only the link to its Coin.
            root.AddComponent<FallingCoin>().m_coin = coin;
        }
        Kit.Serialize(root);
    }

    // A bonus-run boulder: kinematic body, a hit trigger that kills and a wider near-miss trigger. Each
    // trigger is on its own child so the other's messages (also sent to the body's object) do not reach it.
    static void BuildBoulder(GameObject root)
    {
        Boulder boulder = root.AddComponent<Boulder>();
        boulder.m_rigidBody = root.AddComponent<Rigidbody2D>();
        boulder.m_rigidBody.isKinematic = true;
        boulder.m_spriteRenderer = root.AddComponent<SpriteRenderer>();
        // The sprite is named after the root's name, and the one-entry m_boulderSprites array
        // holds that same sprite.
        boulder.m_spriteRenderer.sprite = Kit.Asset(root.name);
        boulder.m_boulderSprites = new[] { boulder.m_spriteRenderer.sprite };
        boulder.m_animator = root.AddComponent<Animator>();
        boulder.m_sfxPlayer = Kit.Sfx(root.transform, "BoulderSFX");
        GameObject hit = Kit.Obj("BoulderHit", root.transform);
        // The hit trigger has a radius of 0.5, while the near-miss trigger below has 2.5. A pass
        // between the two radii therefore reaches only the near-miss detector.
        Kit.Circle(hit, 0.5f, true);
        hit.AddComponent<BoulderHitTipler>().m_sfxPlayer = Kit.Sfx(hit.transform, "BoulderHitSFX");
        GameObject nearMiss = Kit.Obj("BoulderNearMiss", root.transform);
        Kit.Circle(nearMiss, 2.5f, true);
        nearMiss.AddComponent<BoulderNearMissDetector>();
        Kit.Serialize(root);
    }

    // A theme background: one horizontal scrolling layer of one 40 x 20 section (a vertical stack of that
    // layer for the chase levels).
    static void BuildBackground(GameObject root, bool chase)
    {
        // The tag is set on every background, chase or not, so a tag lookup finds either variant.
        root.tag = "ThemeBackground";
        GameObject layerObj = Kit.Obj("BackgroundLayer", root.transform);
        ScrollingBackgroundLayer layer = layerObj.AddComponent<ScrollingBackgroundLayer>();
        layer.m_layerType = ScrollingBackgroundLayer.LayerType.Tiling;
        GameObject sectionObj = Kit.Obj("BackgroundSection", layerObj.transform);
        layer.m_sectionPiece = sectionObj.AddComponent<ScrollingBackgroundSection>();
        GameObject piece = Kit.Obj("BackgroundPiece", sectionObj.transform);
        // The piece is scaled to 40 x 20 units, so a sprite of one unit per side fills one 40 x 20
        // section.
        piece.transform.localScale = new Vector3(40f, 20f, 1f);
        SpriteRenderer renderer = piece.AddComponent<SpriteRenderer>();
        renderer.sprite = Kit.Asset(root.name);
        // The section can choose only from this one renderer, so every tiled section shows the
        // same piece.
        layer.m_sectionPiece.m_possiblePieces = new Renderer[] { renderer };
        if (chase)
        {
            // For chase backgrounds the vertical layer sits on the root and drives the same
            // horizontal layer built above, not a copy.
            VerticalBackgroundLayer vertical = root.AddComponent<VerticalBackgroundLayer>();
            vertical.m_backgroundLayer = layer;
        }
        Kit.Serialize(root);
    }
}

/// <summary>Small builders shared by the prefab and scene code.</summary>
public static class Kit
{
    /// <summary>
    /// Layer indices are looked up once, when the class is first used. NameToLayer gives -1 for a
    /// layer name the project does not define.
    /// </summary>
    public static readonly int PipeLayer = LayerMask.NameToLayer("Pipe");
    public static readonly int TiplerLayer = LayerMask.NameToLayer("Tipler");

    /// <summary>
    /// Creates a named object and parents it without keeping world position, so x and y are local
    /// to the parent and z is always 0. A null parent leaves it at the scene root. It is
    /// deactivated only after parenting.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Adds a w by h box collider whose centre is moved by (ox, oy) from the object's origin.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float w, float h, float ox, float oy, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.offset = new Vector2(ox, oy);
        box.isTrigger = trigger;
        return box;
    }

    public static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    /// <summary>A placeholder sprite asset of that name (the art itself is not part of the scripts).</summary>
    public static Sprite Asset(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Each sound gets its own child object holding a silent-at-start AudioSource and an SFXPlayer.
    /// The player's clip carries the same name as the object.
    /// </summary>
    public static SFXPlayer Sfx(Transform parent, string name)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<AudioSource>().playOnAwake = false;
        SFXPlayer sfx = go.AddComponent<SFXPlayer>();
        sfx.m_clip = new AudioClip { name = name };
        return sfx;
    }

    public static Animator Anim(Transform parent, string name, bool active = true)
    {
        // Same as Obj plus an Animator. Passing active false yields an animator on a hidden
        // object.
        return Obj(name, parent, 0f, 0f, active).AddComponent<Animator>();
    }

    /// <summary>A stamp animation that its screen enables when the item is earned.</summary>
    public static Animator Stamp(GameObject go)
    {
        // The animator is disabled right away, so its animation does not run until code enables
        // it.
        Animator animator = go.AddComponent<Animator>();
        animator.enabled = false;
        return animator;
    }

    public static ParticleSystem Particles(Transform parent, string name, bool active = true)
    {
        // The particle system's object can start inactive, so the effect stays off until
        // activated.
        return Obj(name, parent, 0f, 0f, active).AddComponent<ParticleSystem>();
    }

    public static SpriteRenderer SpriteOn(GameObject go, string sprite)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        // Resources.Load is tried first. On a null result a named sprite is made from the path's
        // last segment, so "Sprites/Coin" becomes "Coin".
        renderer.sprite = Resources.Load<Sprite>(sprite) ?? Asset(System.IO.Path.GetFileName(sprite));
        return renderer;
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        // The text starts as the given string, or empty when none is passed.
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Image(Transform parent, string name)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    public static Button Button(Transform parent, string name, UnityAction onClick)
    {
        // The button gets an Image on the same object. A null onClick leaves it with no listener.
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A level coin: trigger, sprite, idle and collected animators, sound.</summary>
    public static Coin AddCoin(GameObject go)
    {
        // The coin's 1 x 1 trigger, sprite and idle animator share its object. The collected
        // animator sits on an inactive child and the collect sound on another.
        Coin coin = go.AddComponent<Coin>();
        coin.m_boxCollider = Box(go, 1f, 1f, 0f, 0f, true);
        coin.m_coinSpriteRenderer = SpriteOn(go, "Coin");
        coin.m_coinAnimator = go.AddComponent<Animator>();
        coin.m_collectedAnimator = Anim(go.transform, "CoinCollected", false);
        coin.m_collectSFX = Sfx(go.transform, "CoinSFX");
        return coin;
    }

    /// <summary>
    /// As Unity's serializer leaves them on a scene or prefab object: the project components' serialized
    /// arrays, lists and strings are never null.
    /// </summary>
    public static void Serialize(GameObject root)
    {
        // Passing true also covers inactive children, such as hidden menus and the stamp objects.
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            // Components whose type comes from the assembly that defines GameObject are skipped.
            // Those from any other assembly are processed.
            if (mb.GetType().Assembly == typeof(GameObject).Assembly) continue;
            // Walks from the concrete type up to, but not including, MonoBehaviour. DeclaredOnly
            // makes each level report only its own fields, so private base-class fields are
            // reached once.
            for (Type type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields that are public or marked SerializeField are touched. Any field
                    // that already holds a value is left as it is.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetValue(mb) != null) continue;
                    // A null array becomes one of length zero with the right element type, so an
                    // int[] gets new int[0]. A null string becomes "". A null generic list type,
                    // such as List<GameObject>, gets a new empty instance. Fields of any other
                    // type stay null.
                    if (f.FieldType.IsArray) f.SetValue(mb, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string)) f.SetValue(mb, "");
                    else if (f.FieldType.IsGenericType && typeof(IList).IsAssignableFrom(f.FieldType)) f.SetValue(mb, Activator.CreateInstance(f.FieldType));
                }
        }
    }
}
