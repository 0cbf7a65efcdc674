/*
 * Runs a one-shot trap gun that checkpoints can rewind. Start pulls a projectile from the pool and
 * parks it at the muzzle. Update fires when three things hold: the detector reports the Tipler, a
 * raycast finds a clear line to it, and the gun is not past the right edge of the view. A normal
 * gun launches at once. A hidden gun first plays its reveal animation and leaves the shot to a
 * later FireProjectile call. StoreState and RestoreState snapshot and rewind the fired flag, the
 * hidden gun's visibility and the detector flag.
 */
using UnityEngine;

public class GunPipe : PipeBase, iCheckpointRestoreable
{
    public enum ProjectileType
    {
        Arrow,
        Dagger,
        Fist,
        NinjaStar
    }

    /// <summary>
    /// Held between CreateProjectile and FireProjectile. It is null after firing, and RestoreState
    /// uses that to know a new one is needed.
    /// </summary>
    private GunProjectile m_projectile;

    public GameObject m_projectileStartPos;
    public GameObject m_fistStartPos;

    public TiplerDetector m_tiplerDector;
    private bool m_hasFired;
    public bool m_hiddenPipe = false;

    public GameObject m_gunObject;

    public ProjectileType m_projectileType = ProjectileType.Fist;
    public bool m_fireForwards;

    public Animator m_animator;

    public GameObject m_gunSpriteObj;
    public SpriteRenderer m_baseRenderer;
    public SpriteRenderer m_legRenderer;

    public Sprite m_baseSprite;
    public Sprite m_legSprite;

    //Storage
    private bool m_storeHasFired;
    private bool m_storeHiddenPipeActive;
    private bool m_storeTiplerInside;

    //Misc
    int m_tiplerLayer = -1;

    public void OnEnable()
    {
        CheckpointManager.AddCheckpointRestoreable(this);
    }

    public override void Awake()
    {
        base.Awake();

        // Captures the initial state, so RestoreState has values before any later StoreState call.
        StoreState();
    }

    private void Start()
    {
        m_tiplerLayer = LayerMask.NameToLayer("Tipler");
        CreateProjectile();
    }

    private void Update()
    {
        if (!m_hasFired && m_tiplerDector.TiplerInside)
        {


            //Raycast to player to see if they're really inside...
            Ray ray = new Ray(m_projectileStartPos.transform.position, TiplerController.instance.transform.position - m_projectileStartPos.transform.position);

            // Physics2D.Raycast returns a struct, so a miss shows up as a null collider. The first
            // collider hit must be on the Tipler layer, so anything in between blocks the shot.
            RaycastHit2D? hit = Physics2D.Raycast(ray.origin, ray.direction);
            if(hit.HasValue)
            {
                if(hit.Value.collider != null)
                {
                    if(hit.Value.collider.gameObject != null)
                    {
                        if(hit.Value.collider.gameObject.layer == m_tiplerLayer)
                        {
                            // Viewport x of at most 1 means the gun is not beyond the right edge
                            // of the view, so it does not fire from off screen to the right.
                            if (CameraFollow.instance.GameCamera.WorldToViewportPoint(m_gunObject.transform.position).x <= 1.0f)
                            {
                                // Set before Fire so this branch runs only once until RestoreState
                                // clears it.
                                m_hasFired = true;
                                Fire();
                            }
                        }
                    }
                }
            }
        }

        //Disable GameObject if CannonLaunched
        if (TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void Fire()
    {
        // Hidden gun: only the reveal animation and gun object are turned on. The projectile stays
        // held until FireProjectile is called, for example through GunHiddenAnimationLinker.
        if (m_hiddenPipe)
        {
            m_animator.enabled = true;
            m_animator.CrossFade("GunHiddenPipe", 0.0f);
            m_gunObject.SetActive(true);
        }
        else
        {
            FireProjectile();
        }
    }

    public void FireProjectile()
    {
        // Requires a held projectile; after this, m_projectile stays null until CreateProjectile
        // runs again.
        m_projectile.Fire();
        m_projectile = null;


        m_animator.enabled = true;
        // CrossFade with zero duration plus Play at normalized time 0 restarts the out animation
        // from its first frame, even if it is already playing.
        m_animator.CrossFade("GunNormalOut", 0.0f);
        m_animator.Play("GunNormalOut", 0, 0.0f);


    }

    private void CreateProjectile()
    {
        // Setup resets the pooled object. MoveProjectile then parents it beside the start marker,
        // so it travels with the gun until fired.
        m_projectile = PoolManager.instance.GetObject<GunProjectile>();
        m_projectile.Setup(m_projectileType);
        m_projectile.gameObject.SetActive(true);

        MoveProjectile();
    }

    private void MoveProjectile()
    {
        // The fist uses its own start marker; every other type uses m_projectileStartPos.
        if (m_projectileType == ProjectileType.Fist)
        {
            m_projectile.transform.position = m_fistStartPos.transform.position;
            m_projectile.transform.SetParent(m_fistStartPos.transform.parent);
        }
        else
        {
            m_projectile.transform.position = m_projectileStartPos.transform.position;
            m_projectile.transform.SetParent(m_projectileStartPos.transform.parent);
        }

        // Projectile.Update subtracts speed from x, so a negative speed moves right. With the gun
        // at scale x 1, forwards gives -30 (rightward) and backwards gives +30 (leftward); a
        // mirrored gun at scale x -1 reverses both. Abs drops any sign left on the pooled object
        // from earlier use.
        if (m_fireForwards)
        {
            m_projectile.transform.localScale = new Vector3(-1.0f, m_projectile.transform.localScale.y, m_projectile.transform.localScale.z);
            m_projectile.m_horizontalSpeed = -Mathf.Abs(m_projectile.m_horizontalSpeed) * transform.localScale.x;
        }
        else
        {
            m_projectile.transform.localScale = new Vector3(1.0f, m_projectile.transform.localScale.y, m_projectile.transform.localScale.z);
            m_projectile.m_horizontalSpeed = Mathf.Abs(m_projectile.m_horizontalSpeed) * transform.localScale.x;
        }

    }

    public void StoreState()
    {
        m_storeHasFired = m_hasFired;
        m_storeHiddenPipeActive = m_gunObject.activeInHierarchy;
        m_storeTiplerInside = m_tiplerDector.TiplerInside;
    }

    public void RestoreState()
    {
        //Only reset the gun if it hasn't fired yet
        if (!m_storeHasFired && m_hasFired)
        {
            m_hasFired = m_storeHasFired;

            //Create projectile again as it might have fired
            if (m_projectile == null)
            {
                CreateProjectile();
            }

            // Puts back the gun object and the authored base and leg sprites.
            m_gunSpriteObj.SetActive(true);

            m_baseRenderer.sprite = m_baseSprite;
            m_legRenderer.sprite = m_legSprite;
        }

        // A hidden gun revealed after the store is hidden again; one already revealed at store
        // time is left alone.
        if (m_hiddenPipe && !m_storeHiddenPipeActive)
        {
            m_gunObject.SetActive(false);
        }

        // Rewinds the detector flag as well, so Update's fire check sees the stored inside state.
        m_tiplerDector.TiplerInside = m_storeTiplerInside;
    }
}
