/*
 * Runs an auto-running character on a Rigidbody2D. Each physics step overwrites the body's x
 * velocity with m_horizontalSpeed, while touches and holds on screen sections trigger jumps, jump
 * extension, ducking and butt bombs. Update runs the per-frame controllers in a fixed order, and
 * that order matters because flags set by one controller are read by another on the next frame.
 * FixedUpdate then applies slope rotation and the forces. Timed modes (boost, slow-down, speed-up,
 * cannon launch, burning) live in m_state or m_onFire, and each controller ends its own mode when
 * its timer runs out. Public methods and a static instance let other objects trigger effects and
 * deaths, and StoreState and RestoreState serve the checkpoint interface.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

//This class controls all tipler logic
public class TiplerController : MonoBehaviour, iCheckpointRestoreable
{
    /// <summary>
    /// Fetched in Awake from this GameObject; almost every method reads or writes this body.
    /// </summary>
    private Rigidbody2D m_rigidBody;
    public CircleCollider2D m_collider;
    /// <summary>
    /// The three ground probes feed GroundRaycastHit, where any one reporting grounded is enough;
    /// IsGrounded then adds the jump-through and just-jumped filters.
    /// </summary>
    public GroundCollider m_groundColliderMiddle;
    public GroundCollider m_groundColliderFront;
    public GroundCollider m_groundColliderBack;
    /// <summary>
    /// The floor probes feed IsOnFloor, which drives landing, ducking, jump reset and the end of a
    /// butt bomb; the ground set decides pipe collision instead.
    /// </summary>
    public GroundCollider m_floorColliderMiddle;
    public GroundCollider m_floorColliderFront;
    public GroundCollider m_floorColliderBack;
    /// <summary>
    /// When IgnoreCollision is true, both IsGrounded and IsOnFloor report false, and
    /// UpdatePipeCollisions keeps pipe collisions off.
    /// </summary>
    public JumpThroughCollisionChecker m_jumpThroughCollisionChecker;
    public InsideColliderChecker m_insideColliderCheck;

    //Jump things
    public float m_jumpStrength = 15f;
    /// <summary>
    /// Impulse scale for holding jump; JumpExtend multiplies it by the step time and by a ramp from
    /// 1/m_maxExtendJumpFrame up to 1.
    /// </summary>
    public float m_jumpExtendStrength = 110f;
    /// <summary>
    /// Physics steps a held jump keeps adding force, counted by m_extendJumpFrame, which JumpLogic
    /// resets to 0.
    /// </summary>
    public int m_maxExtendJumpFrame = 6;
    private int m_extendJumpFrame = 0;
    private bool m_isJumping = false;
    private bool m_isLanded = false;
    public float m_bounceStrength = 30;
    /// <summary>
    /// Jump proceeds while m_inAirJumps is below this and the ground jump counts too, so the
    /// default 2 gives a ground jump plus one air jump.
    /// </summary>
    public int m_maxAirJumps = 2;
    private int m_inAirJumps = 0;
    private float m_jumpTime = 0;
    private bool m_jumpExtend = false;

    //Movement things
    public float m_baseHorizontalSpeed = 20f;
    /// <summary>
    /// Signed speed that UpdateForce writes into the x velocity every physics step; positive runs
    /// right and negative runs left, and every speed mode works by changing it.
    /// </summary>
    private float m_horizontalSpeed = 20f;
    /// <summary>
    /// A layer index, not a mask: IgnoreLayerCollision takes it as is, and UpdateRotation shifts it
    /// into a mask.
    /// </summary>
    private int m_pipeLayer;
    /// <summary>
    /// Set by DoButtBomb and cleared on landing, bounce or launch; while set, UpdateForce adds a
    /// downward impulse each physics step.
    /// </summary>
    private bool m_applyButtBombForce = false;
    private bool m_isButtBombing = false;
    private bool m_isDucked = false;
    public float m_bombForce = 100f;
    /// <summary>
    /// DoButtBomb acts only while this is true. It turns false with each butt bomb and true again
    /// once RightBottom is no longer held, so one long jump hold can't chain butt bombs.
    /// </summary>
    private bool m_jumpReleasedSinceLastButtBomb = true;

    public bool IsLanded { get { return m_isLanded; } }
    public float HorizontalSpeed { get { return m_horizontalSpeed; } set { m_horizontalSpeed = value; } }
    public bool IsButtBombing { get { return m_isButtBombing; } }
    public bool IsDucked { get { return m_isDucked; } }

    /// <summary>
    /// Assigned in Awake, so the static instance returns the TiplerController that woke most
    /// recently.
    /// </summary>
    private static TiplerController m_instance;
    /// <summary>
    /// Turns true once the tipler is off the ground while LeftBottom isn't touched, and false on
    /// the floor. A LeftBottom hold carried over from ducking therefore can't start a butt bomb
    /// until it is let go in the air.
    /// </summary>
    private bool m_buttBombReleasedSinceNotGrounded = false;
    /// <summary>
    /// Set by Bounce and cleared on landing; while set, Jump skips its normal path, so only a
    /// double-jump pipe can jump before the next landing.
    /// </summary>
    private bool m_hasBounced = false;
    private bool m_inDoubleJumpPipe = false;
    private bool m_inPowerJumpPipe = false;

    public static TiplerController instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// Write-only zone flags. Jump clears the double-jump flag once it is used, while the
    /// power-jump flag stays until it is set again.
    /// </summary>
    public bool InDoubleJumpPipe { set { m_inDoubleJumpPipe = value; } }
    public bool InPowerJumpPipe { set { m_inPowerJumpPipe = value; } }


    //Boost things
    public Vector2 m_powerJumpStrength;
    public GameObject m_boostParticle;
    public float m_boostLength = 2;
    float m_boostTime;

    /// <summary>
    /// While m_isOnVerticalMovingPlatform is set, UpdateForce copies this pipe's vertical velocity;
    /// JumpLogic clears the reference so a jump leaves the pipe.
    /// </summary>
    private VerticalMovingPipe m_verticalMovingPipe;
    public VerticalMovingPipe VerticalMovingPipe { get { return m_verticalMovingPipe; } set { m_verticalMovingPipe = value; } }

    private MovingPipe m_movingPipe;
    public MovingPipe MovingPipe { get { return m_movingPipe; } set { m_movingPipe = value; } }

    /// <summary>
    /// Slow-down holds m_slowDownSpeed for m_slowDownLength seconds, then ramps back at
    /// m_slowDownRampUpSpeed per second: with the defaults, 10 for 3 s, then 10 to 20 in about 0.33
    /// s.
    /// </summary>
    public float m_slowDownLength = 3;
    public float m_slowDownSpeed = 10;
    public float m_slowDownRampUpSpeed = 30;

    float m_slowDownTime;

    /// <summary>
    /// Speed-up mirrors slow-down: with the defaults, 40 for 3 s, then down to the base 20 at 30
    /// per second, about 0.67 s.
    /// </summary>
    public float m_speedUpLength = 3;
    public float m_speedUpSpeed = 40;
    public float m_speedUpRampDownSpeed = 30;

    float m_speedUpTime;

    LevelController m_levelController;

    /// <summary>
    /// Copy of the inspector bonus speed taken in Awake; FreezeTipler zeroes m_bonusGameXSpeed, and
    /// ReenableTipler restores it from here.
    /// </summary>
    float m_baseBonusGameXSpeed;
    public float m_bonusGameXSpeed = 26.0f;
    public int m_bonusGameJumpStrength = 15;

    CameraFollow m_cameraFollow;
    /// <summary>
    /// +1 or -1. Speed assignments multiply by it, so flipping it in ReverseMovement reverses the
    /// run.
    /// </summary>
    private float m_direction = 1;
    public float Direction { get { return m_direction; } }

    /// <summary>
    /// In the shown code m_cameraFollow is set only through this setter, yet Start, the spin-death
    /// check, ReverseMovement and the wall hits all use it.
    /// </summary>
    public CameraFollow CameraFollow { set { m_cameraFollow = value; } }

    //Punishments
    public TiplerUITimer m_tiplerUITimer;
    bool m_onFire = false;
    public float m_onFireLength = 5;
    float m_onFireTime;
    private ParticleSystem m_waterSpray;
    public ParticleSystem m_waterSprayTropical;
    public ParticleSystem m_waterSprayNuclear;
    public ParticleSystem m_waterSprayHell;
    public SFXPlayer m_waterSpraySFX;

    public Animator m_fartJumpAnimator;
    public Animator m_slamFXAnimator;

    /// <summary>
    /// JumpControl runs before UpdatePipeCollisions in Update, so it sees last frame's value, while
    /// MovingPlatformControl sees the current frame's value.
    /// </summary>
    bool m_insideJumpThroughCollider = false;

    public GameObject m_tiplerBody;
    public SFXPlayer m_jumpSFX;
    public SFXPlayer m_landSFX;
    public SFXPlayer m_duckSFX;
    public SFXPlayer m_bounceSFX;
    public SFXPlayer m_tourchSFX;
    public SFXPlayer m_notOnFireSFX;
    public SFXPlayer m_catchFireSFX;
    public SFXPlayer m_screamSFX;
    /// <summary>
    /// Detached in Awake and moved to this position in LateUpdate, so it follows the tipler without
    /// taking on its mirrored scale or slope rotation.
    /// </summary>
    public GameObject m_audioListener;


    /// <summary>
    /// Where a downward pipe probe in FindPipeUnderTipler hit, or Vector2.zero when neither probe
    /// hit.
    /// </summary>
    private Vector2 m_pipeUnderTiplerHitPos;

    public Vector2 PipeUnderTiplerHit { get { return m_pipeUnderTiplerHitPos; } }

    /// <summary>
    /// TiplerDead counts SpinDeath and PopDeath as dead, and Update stops all per-frame controllers
    /// in those states and in Tutorial.
    /// </summary>
    public enum TiplerState
    {
        Normal,
        Boosting,
        SlowedDown,
        CannonLaunching,
        CannonLaunched,
        SpinDeath,
        SpeedUp,
        PopDeath,
        Tutorial
    }

    private TiplerState m_state = TiplerState.Normal;

    public TiplerState State
    {
        get { return m_state; }
    }

    public bool OnFire
    {
        get { return m_onFire; }
    }

    // For optimization
    Vector2 m_workVector2 = new Vector2();

    /// <summary>
    /// Sets the static instance, body, pipe layer and signed start speed before any Start runs. It
    /// also disables PhysicsParticle collisions with this layer and with each other, spawns the
    /// GameUI prefab, and spawns PersistentScripts when no instance exists.
    /// </summary>
    private void Awake()
    {
        m_instance = this;

        m_rigidBody = GetComponent<Rigidbody2D>();

        m_pipeLayer = LayerMask.NameToLayer("Pipe");

        m_horizontalSpeed = GetBaseHorizontalSpeed();

        m_baseBonusGameXSpeed = m_bonusGameXSpeed;

        Physics2D.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("PhysicsParticle"));

        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PhysicsParticle"), LayerMask.NameToLayer("PhysicsParticle"));

        Instantiate(Resources.Load("UI/GameUI"));

        if (PersistentScripts.instance == null)
        {
            Instantiate(Resources.Load("PersistentScripts"));
        }

        
        // Counts PersistentScripts objects after the spawn above; more than one means another copy
        // also sits in the scene, which is only logged.
        PersistentScripts[] scripts = (PersistentScripts[])GameObject.FindObjectsOfType(typeof(PersistentScripts));

        if (scripts.Length > 1)
        {
            Debug.LogError("ERROR: Found multiple instances of PersistentScripts in scene " + SceneManager.GetActiveScene().name
                + "! If there is a PersistenScripts object in the scene hiearcy this needs to be deleted!");
        }
        m_audioListener.transform.SetParent(null);

    }
    public Vector3 StartPosition
    {
        get
        {
            return m_startPosition;
        }
        set
        {
            m_startPosition = value;
        }
    }

    public Vector2 CurretVelocity
    {
        get
        {
            return m_rigidBody.velocity;
        }
    }

    /// <summary>
    /// Start runs after all Awake calls, which is why LevelController.instance is read here.
    /// </summary>
    private void Start()
    {
        m_levelController = LevelController.instance;


        m_pipeMask = LayerMask.GetMask("Pipe");
        // Probes straight down with no distance limit for a Pipe. On a hit the tipler moves to the
        // pipe's own transform position plus 1.5 up, x included, with its velocity zeroed.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, System.Single.MaxValue, m_pipeMask);
        if (hit.collider != null)
        {
            Vector3 pos = hit.collider.transform.position;
            pos.y += 1.5f;
            transform.position = pos;
            m_rigidBody.velocity = Vector2.zero;
        }

        // In this scene, once the intro has been watched, the start x moves to -248 and the camera
        // jumps to its target.
        if (LevelDatabase.ActiveSceneName() == "Tropical_1_Dim_Lvl1" && GameDataManager.instance.GetIntroWatched())
        {
            Vector3 pos = transform.position;
            pos.x = -248f;
            transform.position = pos;
            m_cameraFollow.SetCameraToTargetPosition(0);
        }


        // Recorded after both position adjustments, so StartPosition is where the tipler actually
        // begins.
        m_startPosition = transform.position;

        // Scifi and Christmas reuse the tropical spray; landing, take-off, death and
        // ReenableTipler all use the chosen one.
        switch (LevelDatabase.instance.GetLevelDataForActiveScene().Value.LevelTheme)
        {
            case LevelTheme.Tropical:
                m_waterSpray = m_waterSprayTropical;
                break;
            case LevelTheme.Nuclear:
                m_waterSpray = m_waterSprayNuclear;
                break;
            case LevelTheme.Hell:
                m_waterSpray = m_waterSprayHell;
                break;
            case LevelTheme.Scifi:
                m_waterSpray = m_waterSprayTropical;
                break;
            case LevelTheme.Christmas:
                m_waterSpray = m_waterSprayTropical;
                break;

        }

        m_waterSpray.gameObject.SetActive(true);

				// Takes the first checkpoint snapshot of direction, coins, state and camera screen
				// x.
				StoreState();
		}

    public bool TiplerDead()
    {
        return m_state == TiplerState.SpinDeath || m_state == TiplerState.PopDeath;
    }

    bool m_firstFrame = true;

    private void Update()
    {
        // Runs once, on the first Update, after Start has stored the first snapshot.
        if (m_firstFrame)
        {
            CheckpointManager.instance.SetCheckpoint(null);
						
						
            m_firstFrame = false;
        }

        if (LevelController.instance.LevelState != LevelController.LevelStates.Dead)
        {
            m_rigidBody.isKinematic = false;

            // CannonLaunchControl sets m_inAirJumps before JumpControl reads it, and JumpControl
            // reads m_justFinishedButtSlam before ButtBombAndDuckControl clears it for this frame.
            if (!TiplerDead() && m_state != TiplerState.Tutorial)
            {
                CannonLaunchControl();
                JumpControl();
                ButtBombAndDuckControl();
                UpdatePipeCollisions();
                BoostControl();
                SlowDownControl();
                SpeedUpControl();
                MovingPlatformControl();
                OnFireControl();
            }
            else if (m_state == TiplerState.SpinDeath)
            {
                // Spins at 100 degrees per second in the run direction; UpdateRotation doesn't run
                // while dead, so nothing levels it out.
                float z = m_rigidBody.rotation;
                z += 100 * m_direction * Time.deltaTime;
                m_rigidBody.rotation = z;


                if (LevelController.instance.LevelState == LevelController.LevelStates.Playing)
                {
                    // Viewport (0,0) at a depth of minus the camera's z gives the view's
                    // bottom-left on the z = 0 plane; for a camera at z = -10 the depth is 10.
                    // Falling below it causes a normal death, but only while the level is Playing.
                    Vector3 viewportPos = new Vector3();
                    viewportPos.z = -m_cameraFollow.transform.position.z;
                    Vector3 bottomLeft = m_cameraFollow.GameCamera.ViewportToWorldPoint(viewportPos);
                    if (transform.position.y < bottomLeft.y)
                    {
                        LevelController.instance.Death(LevelController.DeathType.Normal);
                    }
                }

            }
            // Chase levels skip the water check.
            if (!LevelController.instance.IsChaselevel)
            {
                if (transform.position.y < LevelBottomY.m_waterY)
                {
                    LevelController.instance.Death(LevelController.DeathType.Water);
                }
            }
            FindPipeUnderTipler();
        }
        else
        {
            m_rigidBody.velocity = Vector2.zero;
            m_rigidBody.isKinematic = true;
        }
    }


    /// <summary>
    /// Probes for a pipe below a point m_horizontalSpeed / 2 ahead, reaching 15: at speed 20 that
    /// is 10 units right, and at -20 it is 10 units left. On a miss it probes from the tipler
    /// itself with a reach of 11. The debug ray only shows 8 units of the first probe.
    /// </summary>
    void FindPipeUnderTipler()
    {
        Vector3 probePos = transform.position;
        probePos.x += m_horizontalSpeed / 2;
        RaycastHit2D hit = Physics2D.Raycast(probePos, Vector2.down, 15, m_pipeMask);
        Debug.DrawRay(probePos, Vector2.down * 8, Color.red);
        bool hitAhead = false;
        if (hit.collider != null)
        {
            m_pipeUnderTiplerHitPos = hit.point;
            hitAhead = true;
        }
        if(!hitAhead)
        { 
            hit = Physics2D.Raycast(transform.position, Vector2.down, 11, m_pipeMask);
            if (hit.collider != null)
            {
                m_pipeUnderTiplerHitPos = hit.point;
            }
            else
            {
                m_pipeUnderTiplerHitPos = Vector2.zero;
            }
        }

    }

    void LateUpdate()
    {
        m_audioListener.gameObject.transform.position = transform.position;
    }

    /// <summary>
    /// Rotation and the velocity override stop while dead, but JumpExtend still runs whenever jump
    /// is held; it adds force only while m_isJumping and under the frame limit.
    /// </summary>
    private void FixedUpdate()
    {
        if (LevelController.instance.LevelState != LevelController.LevelStates.Dead && !TiplerDead())
        {
            UpdateRotation();

            UpdateForce();
        }

        if (m_jumpExtend)
        { 
            JumpExtend();
        }
    }

    void JumpControl()
    {
        // A fresh RightBottom touch jumps, and so does a hold during the frame after a butt slam
        // lands, so holding jump through a slam jumps again on impact.
        if (InputManager.OnSectionTouched(ScreenSection.RightBottom) ||
            (m_justFinishedButtSlam && InputManager.OnSectionHeld(ScreenSection.RightBottom)))
        {
            Jump();
        }

        if (!InputManager.OnSectionHeld(ScreenSection.RightBottom))
        {
            m_jumpReleasedSinceLastButtBomb = true;
        }

        if (InputManager.OnSectionHeld(ScreenSection.RightBottom))
        {
            m_jumpExtend = true;

        }
        else
        {
            m_jumpExtend = false;
        }

        // Elapsed time since the last JumpLogic call; Bounce also resets it.
        if(m_isJumping)
        {
            m_jumpTime += Time.deltaTime;
        }


        // The count resets only 0.2 s after take-off, so floor probes still touching at take-off
        // can't refill jumps.
        if (m_jumpTime > .2f && m_isJumping && IsOnFloor())
        {
            m_isJumping = false;
            m_inAirJumps = 0;
        }

        // While the screenshot roll from JumpLogic stays set, a capture is requested on each frame
        // from 0.2 s into the jump until landing clears the roll.
        if (m_jumpTime > 0.2 && m_isJumping && !IsOnFloor() && m_takePicture)
        {
            LevelController.instance.CaptureScreenshot();
        }

        // Landing also needs pipe collisions to be on. It clears the bounce lock and the
        // screenshot roll, ends any boost, and starts the spray and its sound.
        if (IsOnFloor() && !m_isLanded && !m_insideJumpThroughCollider)
        {
            m_isLanded = true;
            m_hasBounced = false;

            m_takePicture = false;
            EndBoost();

            TiplerVisual.instance.Land();

            m_waterSpray.emissionRate = 100;
            m_waterSpraySFX.PlayClip();

            m_landSFX.PlayClip();
        }
        else if (!IsOnFloor() && m_isLanded)
        {
            m_isLanded = false;
            TiplerVisual.instance.LeftGround();
            m_waterSpray.emissionRate = 0;
            m_waterSpraySFX.StopClip();
        }
    }

    /// <summary>
    /// Runs the normal jump while jumps remain and no bounce is pending; a double-jump pipe forces
    /// a jump that ignores both limits.
    /// </summary>
    public void Jump()
    {
        if (m_inAirJumps < m_maxAirJumps && !m_hasBounced && !m_inDoubleJumpPipe)
        {
            JumpLogic();
        }

        // JumpLogic runs before m_inDoubleJumpPipe is cleared, so m_tourchSFX plays instead of the
        // jump sound. The effect is detached and placed one unit behind, by the sign of
        // localScale.x, and one unit up.
        if (m_inDoubleJumpPipe)
        {
            m_fartJumpAnimator.transform.SetParent(null);
            Vector3 pos = this.transform.position;
            pos.x -= 1 * this.transform.localScale.x;
            pos.y++;
            m_fartJumpAnimator.transform.position = pos;
            m_fartJumpAnimator.gameObject.SetActive(true);
            m_fartJumpAnimator.transform.localScale = this.transform.localScale;
            
            m_fartJumpAnimator.Play(0);
            CameraShake.Instance.DoCameraShake(90, 10, 0.35f, false);
            JumpLogic();
            m_inDoubleJumpPipe = false;
            VOManager.instance.PlayGeneralVO();
            if (iOSHapticController.instance != null)
                iOSHapticController.instance.TriggerImpactMedium();
        }
        
        // This runs after JumpLogic has counted the jump, so m_inAirJumps == 1 means the first
        // jump since the last reset.
        if(m_inAirJumps == 1 && m_inPowerJumpPipe && m_state != TiplerState.Boosting)
        {
            Boost();
        }
    }

    void JumpLogic()
    {

        float strength = m_jumpStrength;
        if (m_state == TiplerState.CannonLaunched)
        {
            strength = m_bonusGameJumpStrength;
        }

        TiplerVisual.instance.SetJumped();
        //0.5 constant found by testing
        m_workVector2.x = 0;
        // Half the current vertical speed is pushed against itself: strength 15 while falling at
        // -10 gives 15 + 5 = 20, and while rising at 8 it gives 15 - 4 = 11.
        m_workVector2.y = strength + m_rigidBody.velocity.y * -0.5f;
        m_rigidBody.AddForce(m_workVector2, ForceMode2D.Impulse);

        m_extendJumpFrame = 0;
        m_isJumping = true;

        m_jumpTime = 0;

        m_inAirJumps++;


        // Clearing the pipe also clears m_isOnVerticalMovingPlatform in the next
        // MovingPlatformControl.
        m_verticalMovingPipe = null;

        // True for about 30% of jumps, the draws above 0.7 in [0, 1].
        m_takePicture = UnityEngine.Random.Range(0f, 1f) > 0.7f;

        if (!m_inDoubleJumpPipe)
        {
            m_jumpSFX.PlayClip();
        }
        else
        {
            m_tourchSFX.PlayClip();
        }
    }

    /// <summary>
    /// Each held physics step adds an impulse along transform.up that grows per step. With 110
    /// strength, 6 frames and a 0.02 s step, step k adds 2.2 * k / 6, from about 0.37 up to 2.2,
    /// for 7.7 in total. Steps where jump isn't held add nothing and don't use up frames.
    /// </summary>
    void JumpExtend()
    {
        if (m_isJumping && m_extendJumpFrame < m_maxExtendJumpFrame)
        {
            m_extendJumpFrame++;

            float lerped = (float)m_extendJumpFrame / m_maxExtendJumpFrame;

            m_rigidBody.AddForce(transform.up * (m_jumpExtendStrength * Time.deltaTime * lerped), ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// Cancels any butt bomb, blocks normal jumps until landing through m_hasBounced, and uses the
    /// same fall correction as a jump: strength 30 while falling at -20 gives 40.
    /// </summary>
    public void Bounce()
    {
        m_bounceSFX.PlayClip();
        TiplerVisual visual = TiplerVisual.instance;
        visual.Reset();
        visual.SetJumped();

        m_applyButtBombForce = false;
        m_isButtBombing = false;
        m_buttBombReleasedSinceNotGrounded = false;
        m_hasBounced = true;

        //0.5 constant found by testing
        m_workVector2.x = 0;
        m_workVector2.y = m_bounceStrength + m_rigidBody.velocity.y * -0.5f;
        m_rigidBody.AddForce(m_workVector2, ForceMode2D.Impulse);

        m_jumpTime = 0;
    }

    /// <summary>
    /// Adds a diagonal impulse in the run direction, enters Boosting and sets the run speed to the
    /// boost x. BoostControl ends it after m_boostLength seconds, and a landing ends it sooner.
    /// </summary>
    void Boost()
    {
        TiplerVisual.instance.SetBoosting();

        //0.5 constant found by testing
        m_workVector2.x = m_powerJumpStrength.x * m_direction;
        m_workVector2.y = m_powerJumpStrength.y + m_rigidBody.velocity.y * -0.5f;
        m_rigidBody.AddForce(m_workVector2, ForceMode2D.Impulse);
        m_state = TiplerState.Boosting;
        m_boostTime = 0;
        m_horizontalSpeed = m_powerJumpStrength.x * m_direction;

        if (m_boostParticle != null)
        {
            CameraShake.Instance.DoCameraShake(150, 10, 0.5f, false);
            m_boostParticle.SetActive(true);
        }
    }

    void BoostControl()
    {
        if(m_state == TiplerState.Boosting)
        {
            m_boostTime += Time.deltaTime;
            if(m_boostTime > m_boostLength)
            {
                EndBoost();
            }
        }
    }

    /// <summary>
    /// Acts only in Boosting, so landing and RestoreState can call it without checking; it restores
    /// base speed and resets the visual.
    /// </summary>
    void EndBoost()
    {
        if (m_state == TiplerState.Boosting)
        {
            TiplerVisual.instance.Reset();
            m_state = TiplerState.Normal;
            m_horizontalSpeed = GetBaseHorizontalSpeed();
            if (m_boostParticle != null)
                m_boostParticle.SetActive(false);
        }
    }

    /// <summary>
    /// Signed base speed: 20 when running right, -20 when running left.
    /// </summary>
    float GetBaseHorizontalSpeed()
    {
        return m_baseHorizontalSpeed * m_direction;
    }

    /// <summary>
    /// Skipped in both cannon states. Holding LeftBottom ducks on the floor or starts a butt bomb
    /// in the air, and letting go unducks. Landing during a butt bomb ends it with camera shake,
    /// haptics and a detached slam effect at this position.
    /// </summary>
    void ButtBombAndDuckControl()
    {
        if (m_state != TiplerState.CannonLaunched && m_state != TiplerState.CannonLaunching)
        {
            if (InputManager.OnSectionHeld(ScreenSection.LeftBottom))
            {
                if (IsOnFloor())
                {
                    Duck();
                }
                else if (m_buttBombReleasedSinceNotGrounded)
                {
                    DoButtBomb();
                }
            }
            else if (m_isDucked)
            {
                Unduck();
            }

            if (!m_buttBombReleasedSinceNotGrounded && !InputManager.SectionTouched(ScreenSection.LeftBottom) && !IsGrounded())
            {
                m_buttBombReleasedSinceNotGrounded = true;
            }

            // Cleared on every run before the landing check, so the flag lasts until the next
            // frame's JumpControl has read it.
            m_justFinishedButtSlam = false;
            if (IsOnFloor())
            {
                m_buttBombReleasedSinceNotGrounded = false;
                m_applyButtBombForce = false;
                if (m_isButtBombing)
                {
                    m_justFinishedButtSlam = true;
                    TiplerVisual.instance.Reset();
                    m_isButtBombing = false;
                    CameraShake.Instance.DoCameraShake(30, 10, 0.2f, false);

                    if (iOSHapticController.instance != null)
                        iOSHapticController.instance.TriggerImpactMedium();

                    m_slamFXAnimator.transform.SetParent(null);
                    m_slamFXAnimator.transform.position = this.transform.position;
                    m_slamFXAnimator.gameObject.SetActive(true);
                    m_slamFXAnimator.transform.localScale = this.transform.localScale;
                    m_slamFXAnimator.Play(0);
                }
            }

            if (!m_isButtBombing)
            {
                if (!InputManager.OnSectionHeld(ScreenSection.RightBottom))
                {
                    m_jumpReleasedSinceLastButtBomb = true;
                }
            }
        }
    }

    /// <summary>
    /// Force mode applies half of m_bombForce downward over the next physics step. UpdateForce then
    /// adds -m_bombForce times the step time as an impulse each step: 100 with a 0.02 s step adds
    /// -2 per step until landing.
    /// </summary>
    public void DoButtBomb()
    {
        if (m_jumpReleasedSinceLastButtBomb)
        {
            m_jumpReleasedSinceLastButtBomb = false;
            TiplerVisual.instance.SetButtSlam();
            m_applyButtBombForce = true;
            m_workVector2.x = 0;
            m_workVector2.y = -m_bombForce / 2;
            m_rigidBody.AddForce(m_workVector2, ForceMode2D.Force);
            m_isButtBombing = true;
        }
    }

    void Duck()
    {
        if (!m_isDucked)
        {
            m_isDucked = true;
            // SetCollisionRadius keeps the circle's bottom in place, so ducking shrinks the tipler
            // from the top.
            SetCollisionRadius(0.6f);
            m_duckSFX.PlayClip();
        }
    }

    void Unduck()
    {
        if (m_isDucked)
        {
            m_isDucked = false;
            SetCollisionRadius(1.25f);
        }
    }

    /// <summary>
    /// Replaces any current state and restarts the timer.
    /// </summary>
    public void SlowDown()
    {
        m_state = TiplerState.SlowedDown;
        m_slowDownTime = 0;
        m_horizontalSpeed = m_slowDownSpeed * m_direction;
    }

    public void SpeedUp()
    {
        m_state = TiplerState.SpeedUp;
        m_speedUpTime = 0;
        m_horizontalSpeed = m_speedUpSpeed * m_direction;
        TiplerVisual.instance.Hulk();
    }

    /// <summary>
    /// Burning kills after m_onFireLength seconds unless SetNotOnFire runs first; a repeat call
    /// while burning doesn't restart the timer.
    /// </summary>
    public void SetOnFire()
    {
        if (!m_onFire)
        {
            m_catchFireSFX.PlayClip();
            TiplerVisual.instance.InPain();
            TiplerVisual.instance.FireDeath();
            m_onFireTime = 0;
            m_onFire = true;
            m_tiplerUITimer.ShowTimer();
        }
    }

    /// <summary>
    /// RestoreState passes false, so restoring a checkpoint puts the fire out without the sound.
    /// </summary>
    public void SetNotOnFire(bool playSFX = true)
    {
        if (m_onFire)
        {
            if (playSFX)
                m_notOnFireSFX.PlayClip();
            TiplerVisual.instance.PainOver();
            TiplerVisual.instance.SetNotOnFire();
            m_onFire = false;
            m_tiplerUITimer.HideTimer();
        }
    }

    /// <summary>
    /// After the hold time, speed moves toward base by the ramp rate each frame and snaps to base
    /// on reaching or passing it, which also returns the state to Normal. The direction branch
    /// flips the comparison for negative speeds: running left, -10 falls toward -20.
    /// </summary>
    void SlowDownControl()
    {
        if (m_state == TiplerState.SlowedDown)
        {
            if (m_slowDownTime < m_slowDownLength)
            {
                m_slowDownTime += Time.deltaTime;
            }
            else if (m_direction > 0)
            {
                if (m_horizontalSpeed < GetBaseHorizontalSpeed())
                {
                    m_horizontalSpeed += m_slowDownRampUpSpeed * Time.deltaTime;
                }
                else
                {
                    m_horizontalSpeed = GetBaseHorizontalSpeed();
                    m_state = TiplerState.Normal;
                }
            }
            else
            {
                if (m_horizontalSpeed > GetBaseHorizontalSpeed())
                {
                    m_horizontalSpeed -= m_slowDownRampUpSpeed * Time.deltaTime;
                }
                else
                {
                    m_horizontalSpeed = GetBaseHorizontalSpeed();
                    m_state = TiplerState.Normal;
                }
            }
        }
    }

    /// <summary>
    /// The same pattern as slow-down with the signs reversed, and the hulk visual turns off once
    /// speed is back at base.
    /// </summary>
    void SpeedUpControl()
    {
        if (m_state == TiplerState.SpeedUp)
        {
            if (m_speedUpTime < m_speedUpLength)
            {
                m_speedUpTime += Time.deltaTime;
            }
            else if (m_direction > 0)
            {
                if (m_horizontalSpeed > GetBaseHorizontalSpeed())
                {
                    m_horizontalSpeed -= m_speedUpRampDownSpeed * Time.deltaTime;
                }
                else
                {
                    m_horizontalSpeed = GetBaseHorizontalSpeed();
                    m_state = TiplerState.Normal;
                    TiplerVisual.instance.TurnHulkOff();
                }
            }
            else
            {
                if (m_horizontalSpeed < GetBaseHorizontalSpeed())
                {
                    m_horizontalSpeed += m_speedUpRampDownSpeed * Time.deltaTime;
                }
                else
                {
                    m_horizontalSpeed = GetBaseHorizontalSpeed();
                    m_state = TiplerState.Normal;
                    TiplerVisual.instance.TurnHulkOff();
                }
            }
        }
    }

    void OnFireControl()
    {
        if (m_onFire)
        {
            m_onFireTime += Time.deltaTime;
            if (m_onFireTime < m_onFireLength)
            {
                // Shows the elapsed fraction: 2.5 s of 5 shows 0.5.
                m_tiplerUITimer.UpdateTimerValue(m_onFireTime / m_onFireLength);
            }
            else
            {
                m_tiplerUITimer.HideTimer();
                LevelController.instance.Death(LevelController.DeathType.Normal);
            }
        }
    }

    /// <summary>
    /// Calls LandedOn on every frame the tipler stands landed on a moving pipe. Riding a vertical
    /// pipe starts on the first frame it is falling and on the floor, and ends only when the pipe
    /// reference is cleared.
    /// </summary>
    void MovingPlatformControl()
    {
        if (m_movingPipe != null)
        {
            if (IsOnFloor() && !m_insideJumpThroughCollider && m_isLanded)
            {
                m_movingPipe.LandedOn();
            }
        }

        if (m_verticalMovingPipe != null)
        {
            if (m_rigidBody.velocity.y < 0 && m_isOnVerticalMovingPlatform == false)
            {
                if (IsOnFloor())
                {
                    m_isOnVerticalMovingPlatform = true;
                }
            }
        }

        if (m_verticalMovingPipe == null)
        {
            m_isOnVerticalMovingPlatform = false;
        }
    }

    void SetCollisionRadius(float radius)
    {
        Vector2 offset = m_collider.offset;
        // Shifts the offset by the radius change so the lowest point stays put: going from 1.25 to
        // 0.6 moves offset.y by -0.65, and offset.y - radius is unchanged.
        offset.y += radius - m_collider.radius;
        m_collider.offset = offset;
        m_collider.radius = radius;
    }
    public bool IsGrounded()
    {
        // The last clause reduces to !m_isJumping || m_jumpTime > 0.1, so the first 0.1 s of a
        // jump never counts as grounded.
        return GroundRaycastHit() && !m_jumpThroughCollisionChecker.IgnoreCollision() && (!m_isJumping || m_isJumping && m_jumpTime > 0.1f);
    }

    public bool GroundRaycastHit()
    {
        return m_groundColliderMiddle.IsGrounded() || m_groundColliderFront.IsGrounded() || m_groundColliderBack.IsGrounded();
    }

    public bool IsOnFloor()
    {
        // Uses the floor probes with the same jump-through filter but no jump timing.
        return FloorRaycastHit() && !m_jumpThroughCollisionChecker.IgnoreCollision();
    }

    bool FloorRaycastHit()
    {
        return m_floorColliderMiddle.IsGrounded() || m_floorColliderFront.IsGrounded() || m_floorColliderBack.IsGrounded();
    }

    /// <summary>
    /// Pipes collide only while grounded and outside jump-through areas, so in the air the tipler
    /// passes through them. ForcePipesSolid turns them on, but the next Update call sets this
    /// again.
    /// </summary>
    void UpdatePipeCollisions()
    {
        m_insideJumpThroughCollider = (!IsGrounded() || m_jumpThroughCollisionChecker.IgnoreCollision());
        Physics2D.IgnoreLayerCollision(gameObject.layer, m_pipeLayer, m_insideJumpThroughCollider);
    }

    bool m_isOnVerticalMovingPlatform = false;

    public void ForcePipesSolid()
    {
        Physics2D.IgnoreLayerCollision(gameObject.layer, m_pipeLayer, false);
    }

    private void UpdateRotation()
    {
        float rayDistance = 150;
        // 1 << m_pipeLayer turns the layer index from NameToLayer into a bit mask. Passing the
        // index itself would test the wrong layers.
        RaycastHit2D hit = Physics2D.Raycast(m_collider.transform.position, -Vector2.up, rayDistance, 1 << m_pipeLayer);

        // The cast is aimed at the platform, not the Z angle. Angle(up, normal) gives the slope
        // size and Angle(left, normal) gives its side. A normal leaning left (leftAngle < 90) gives a
        // positive Z, one leaning right gives a negative Z. For example, a 20 degree slope whose
        // normal leans left gives newZ = 20.
        float lerpSpeed = 10;

        if (hit.collider != null)
        {
            float angle = Vector3.Angle(Vector3.up, hit.normal);
            float leftAngle = Vector3.Angle(Vector3.left, hit.normal);
            float newZ = angle * (leftAngle < 90 ? 1 : -1);
            // In FixedUpdate Time.deltaTime is the fixed step, so at 0.02 s each step closes 20%
            // of the gap to the slope angle.
            m_rigidBody.rotation = Mathf.LerpAngle(m_rigidBody.rotation, newZ, Time.deltaTime * lerpSpeed);
        }
        else
        {
            // With no pipe within 150 units below, the rotation eases back to level.
            m_rigidBody.rotation = Mathf.LerpAngle(m_rigidBody.rotation, 0, Time.deltaTime * lerpSpeed);
        }
    }

    /// <summary>
    /// Replacing the x velocity every step keeps collisions and impulses from changing run speed,
    /// while the y velocity is kept, or taken from the vertical pipe while riding it. It is skipped
    /// while CannonLaunching so the launch impulse keeps its x.
    /// </summary>
    private void UpdateForce()
    {
        if (m_state != TiplerState.CannonLaunching)
        {
            m_workVector2.x = m_horizontalSpeed;
            if (m_verticalMovingPipe != null && m_isOnVerticalMovingPlatform)
            {
                m_workVector2.y = m_verticalMovingPipe.m_rigidBody.velocity.y;
            }
            else
            {
                m_workVector2.y = m_rigidBody.velocity.y;
            }
            m_rigidBody.velocity = m_workVector2;

            if (m_applyButtBombForce)
            {
                m_workVector2.x = 0;
                m_workVector2.y = -m_bombForce * Time.deltaTime;
                m_rigidBody.AddForce(m_workVector2, ForceMode2D.Impulse);
            }
        }
    }

    /// <summary>
    /// The state is set before the GameObject is disabled. OnDisable makes the body kinematic, and
    /// the later OnEnable keeps CannonLaunching instead of resetting to Normal.
    /// </summary>
    public void TiplerInBonusCannon(GameObject cannon)
    {
        m_state = TiplerState.CannonLaunching;
        m_levelController.SetState(LevelController.LevelStates.BonusGame);
        this.gameObject.SetActive(false);
        m_horizontalSpeed = 20;
        CameraFollow.instance.CameraOffset = new Vector2(20, 0);
    }

    float m_timeSinceLaunched = 0;
    private float m_launchFlyTime = .85f;
    private float m_launchPower = 60;

    /// <summary>
    /// Re-enabling runs OnEnable, which makes the body dynamic without resetting state. A cannon at
    /// 45 degrees gives an impulse of about (42.4, 42.4).
    /// </summary>
    public void LaunchTiplerFromBonusCannon(GameObject cannon, GameObject launchPos)
    {
        m_isButtBombing = false;
        m_applyButtBombForce = false;
        this.transform.position = launchPos.transform.position;
        this.gameObject.SetActive(true);
        TiplerVisual.instance.LeftGround();
        CameraFollow.instance.CameraOffset = new Vector2(45, 0);
        m_timeSinceLaunched = 0;

        // eulerAngles.z is in degrees, and Mathf.Cos and Mathf.Sin take radians.
        Vector3 direction = default(Vector3);
        direction.x = Mathf.Cos(cannon.transform.eulerAngles.z * Mathf.Deg2Rad);
        direction.y = Mathf.Sin(cannon.transform.eulerAngles.z * Mathf.Deg2Rad);

        m_rigidBody.AddForce(direction * m_launchPower, ForceMode2D.Impulse);
    }

    /// <summary>
    /// For 0.85 s of flight, jumps are held at the max so none are possible. Afterwards the state
    /// becomes CannonLaunched at the bonus x speed, and the stat is counted once. Until the first
    /// landing in CannonLaunched, jumps refill every frame, so every tap jumps unless a bounce is
    /// pending.
    /// </summary>
    void CannonLaunchControl()
    {
        if (m_state == TiplerState.CannonLaunching)
        {
            m_timeSinceLaunched += Time.deltaTime;
            if (m_timeSinceLaunched >= m_launchFlyTime)
            {
                if (m_state != TiplerState.CannonLaunched)
                {
                    StatSystem.StatEventHappened(StatEvent.CannonLaunched);
                    m_horizontalSpeed = m_bonusGameXSpeed;
                    m_state = TiplerState.CannonLaunched;
                }
            }
            else
            {
                m_inAirJumps = m_maxAirJumps;
            }
        }
        else if (m_state == TiplerState.CannonLaunched)
        {
            if (m_isLanded)
            {
                m_cannonLaunchedHasLanded = true;
            }

            if (!m_cannonLaunchedHasLanded)
            {
                m_inAirJumps = 0;
            }
        }
    }

    //stats for data restore
    Vector3 m_startPosition;
    public int m_storedCoinsCollected = 0;
    public TiplerState m_storedState = TiplerState.Normal;
    /// <summary>
    /// A bit mask from GetMask, set in Start and used by both pipe probes.
    /// </summary>
    int m_pipeMask;
    float m_storeScreenX = 0;
    float m_storedDirection = 1;
    bool m_takePicture = false;
    /// <summary>
    /// Position isn't part of the snapshot.
    /// </summary>
    public void StoreState()
    {
        m_storedDirection = m_direction;
        m_storedCoinsCollected = LevelController.instance.CoinsCollected;
        m_storedState = m_state;
        m_storeScreenX = CameraFollow.instance.m_screenXPercentage;
    }

    /// <summary>
    /// ReenableTipler restores gravity and speeds, the collider comes back after a chase-wall
    /// death, boost and fire end, and direction flips back if needed. The stored screen x then
    /// overwrites the value ReverseMovement has just mirrored.
    /// </summary>
    public void RestoreState()
    {
        // The stored state is set back before ReenableTipler, so its CannonLaunched speed check
        // sees it.
        m_state = m_storedState;
        ReenableTipler();

        m_collider.enabled = true;
        EndBoost();
        SetNotOnFire(false);
        ReverseMovement(m_storedDirection);
        CameraFollow.instance.m_screenXPercentage = m_storeScreenX;
        m_fartJumpAnimator.gameObject.SetActive(false);


        if (m_storedCoinsCollected != LevelController.instance.CoinsCollected)
        {
            // Removes coins collected since the snapshot: stored 10 and current 14 gives
            // AddCoins(-4).
            LevelController.instance.AddCoins(-(LevelController.instance.CoinsCollected - m_storedCoinsCollected));
        }


        TiplerVisual.instance.ResetDeath();
    }

    public void OnDisable()
    {
        m_rigidBody.bodyType = RigidbodyType2D.Kinematic;

    }

    /// <summary>
    /// Registers with CheckpointManager on each enable. Except mid-launch, it resets to Normal at
    /// base speed with no butt bomb, with the body moving at that x speed and zero y.
    /// </summary>
    public void OnEnable()
    {
        CheckpointManager.AddCheckpointRestoreable(this);

        m_rigidBody.bodyType = RigidbodyType2D.Dynamic;
        if (m_state != TiplerState.CannonLaunching)
        {
            m_horizontalSpeed = GetBaseHorizontalSpeed();
            m_rigidBody.velocity = new Vector2(m_horizontalSpeed, 0);
            m_isButtBombing = false;
            m_applyButtBombForce = false;
            m_state = TiplerState.Normal;
        }
    }

    /// <summary>
    /// Only a dir that differs from m_direction flips it, and the return value reports whether a
    /// flip happened. A flip resets speed to the new signed base, mirrors the sprite through
    /// scale.x, and mirrors the camera screen x, for example 0.3 to 0.7.
    /// </summary>
    public bool ReverseMovement(float dir)
    {
        if (m_direction != dir)
        {
            m_direction = -m_direction;
            m_horizontalSpeed = GetBaseHorizontalSpeed();
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

            m_cameraFollow.m_screenXPercentage = 1 - m_cameraFollow.m_screenXPercentage;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Once in SpinDeath, UpdateForce stops, so the -30 x impulse carries on. The camera stops
    /// following, so Update's off-screen check measures against a still view.
    /// </summary>
    public void HitEndWall()
    {
        m_state = TiplerState.SpinDeath;
        m_workVector2.x = -30;
        m_workVector2.y = m_jumpStrength + m_rigidBody.velocity.y * -0.5f;
        m_rigidBody.AddForce(m_workVector2, ForceMode2D.Impulse);
        m_cameraFollow.enabled = false;

    }

    /// <summary>
    /// The x push opposes the run direction, and with the collider disabled the body falls through
    /// everything until RestoreState re-enables it.
    /// </summary>
    public void HitChaseWall()
    {
        m_state = TiplerState.SpinDeath;
        m_workVector2.x = -30 * m_direction;
        m_workVector2.y = m_jumpStrength + m_rigidBody.velocity.y * -0.5f;
        m_rigidBody.AddForce(m_workVector2, ForceMode2D.Impulse);
        m_cameraFollow.enabled = false;
        m_collider.enabled = false;
    }

    public void SetTiplerDead(bool popDeath = false)
    {
        if (popDeath == false)
        {
            m_state = TiplerState.SpinDeath;
        }
        else
        {
            m_state = TiplerState.PopDeath;
        }

        FreezeTipler();
        // A pop death hides m_tiplerBody, while a spin death keeps it visible.
        m_tiplerBody.SetActive(popDeath == false);
        m_waterSpray.gameObject.SetActive(false);
				m_waterSpraySFX.StopClip();
    }

    /// <summary>
    /// Makes the body kinematic, zeroes velocity and gravity, and zeroes the run and bonus speeds;
    /// ReenableTipler undoes each of these.
    /// </summary>
    void FreezeTipler()
    {
        m_rigidBody.isKinematic = true;
        m_rigidBody.velocity = Vector2.zero;
        m_horizontalSpeed = 0;
        m_bonusGameXSpeed = 0;
        m_rigidBody.gravityScale = 0;
        m_previousVelocity = Vector2.zero;
    }

    Vector2 m_previousVelocity;
    TiplerState m_previousState;
    /// <summary>
    /// Saves the state to return to, then freezes; Update skips all controllers while in Tutorial.
    /// </summary>
    public void SetTiplerInTutorial()
    {
        m_previousState = m_state;
        m_state = TiplerState.Tutorial;
        m_previousVelocity = m_rigidBody.velocity;
        FreezeTipler();
    }

    public void EndTutorialState()
    {
        m_state = m_previousState;
        ReenableTipler();
    }

    public void ReenableTipler()
    {
        m_waterSpray.gameObject.SetActive(true);
        m_waterSpraySFX.PlayClip();
        // Gravity scale returns to a fixed 10, not a value saved by FreezeTipler.
        m_rigidBody.gravityScale = 10;
        m_rigidBody.isKinematic = false;
        m_horizontalSpeed = GetBaseHorizontalSpeed();
        m_bonusGameXSpeed = m_baseBonusGameXSpeed;

        if (m_state == TiplerState.CannonLaunched)
        {
            m_horizontalSpeed = m_bonusGameXSpeed;
        }
    }

    /// <summary>
    /// Setting the jump count to the max leaves no jumps until the next landing reset.
    /// </summary>
    public void ReturnTiplerToNormalState()
    {
        m_state = TiplerState.Normal;
        m_inAirJumps = m_maxAirJumps;
    }

    bool m_cannonLaunchedHasLanded = false;
    bool m_justFinishedButtSlam = false;

    /// <summary>
    /// Lets the next JumpControl jump on a held button, but only until ButtBombAndDuckControl
    /// clears the flag on its next run.
    /// </summary>
    public void EndButtBomb()
    {
        m_isButtBombing = false;
        m_justFinishedButtSlam = true;
    }
}
