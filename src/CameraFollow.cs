/*
 * Moves the game camera in each LateUpdate, smoothing each axis with Mathf.SmoothDamp. The target
 * x keeps the player at a fixed fraction of the screen width, y comes from the player plus an
 * offset or from Y locks, and z comes from zoom settings. CameraZone triggers add and remove zones
 * in a list, and the most recently entered zone supplies offset, zoom and lock settings.
 * CameraShake, added in Awake, hands in a one-frame offset that is added after smoothing. One
 * instance is kept in a static field, and LevelBottomY and TiplerController are read every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//This script is for the camera to follow its target (the Tipler)
public class CameraFollow : MonoBehaviour
{
    #region Private Variables
    //Singleton pattern
    private static CameraFollow m_instance;

    //Parameters
    private float m_defaultYOffset;
    [SerializeField]
    [Range (0.01f, 2f)]
    private float m_cameraDampening = 0.35f;
    [SerializeField]
    [Range(0.01f, 2f)]
    private float m_cameraDampeningY = 0.5f;
    [Range(0.01f, 1f)]
    public float m_defaultScreenXPercentage = 0.15f;
    /// <summary>
    /// Viewport x at which the target is kept; 0.15 places it 15% in from the left edge.
    /// </summary>
    [HideInInspector]
    public float m_screenXPercentage = 0.15f;
    [HideInInspector]
    private Vector2 m_cameraOffset = new Vector2();
    private float m_startCameraZ = -30;
    private Vector3 m_veloctiyV3 = new Vector3();
    private float m_positionZ = -30;
    public float m_positionZDampening = 0.5f;
    private float m_targetPositionZ;
    private Vector2 m_workVector2 = Vector2.zero;
    private Vector3 m_workVector3 = Vector3.zero;
    /// <summary>
    /// Zones in entry order. The last one is the active zone, and leaving it falls back to the one
    /// entered before it.
    /// </summary>
    private List<CameraZone> m_currentCameraZones = new List<CameraZone>();

    private Vector3 m_frameShakeAmount;
    
    //Initial Variables
    [HideInInspector]
    public Transform m_target;
    private Camera m_camera;
    public static bool m_cameraSetup = false;
    const float m_referenceResolutionWidth = 1334f;
    private static float m_zoomScaler = 1f;

    private Vector3 m_lastFramePos;
    private Vector2 m_lastKnowPipeUnderTiplerPos;
    #endregion

    private LevelController m_levelController;
    #region Getter Properties
    public Camera GameCamera
    {
        get { return m_camera; }
    }
    public static CameraFollow instance
    {
        get { return m_instance; }
    }

    public Vector2 CameraOffset
    {
        set { m_cameraOffset = value; }
    }

    public float TargetPositionZ
    {
        set { m_targetPositionZ = value; }
    }

    private CameraZone CurrentCameraZone
    {
        get 
        {
            CameraZone currentZone = null;
            if (m_currentCameraZones.Count > 0)
            {
                currentZone = m_currentCameraZones[m_currentCameraZones.Count -1];
            }

            return currentZone;
        }
    }
 
    public static float ZoomScaler
    {
        get { return m_zoomScaler; }
    }

    /// <summary>
    /// Positive when the camera moved right during the last applied frame, in world units.
    /// </summary>
    public float Direction
    {
        get
        {
            return this.transform.position.x - m_lastFramePos.x;
        }
    }
    #endregion

    void Awake()
    {
        m_instance = this;
        
        m_lastFramePos = transform.position;
        // The camera's own CameraShake is created here, which is where CameraShake.Instance comes
        // from.
        gameObject.AddComponent<CameraShake>();

        m_camera = GetComponent<Camera>();
            
        m_cameraOffset.y = m_defaultYOffset;

        m_positionZ = m_targetPositionZ = m_startCameraZ;

        SetCameraToTargetPosition();

        GameCamera.farClipPlane = 325;
        // Screens narrower than 1334 pixels pull the camera back. Width 1000 gives 0.75, then 1 +
        // (1 - 0.75) = 1.25, so a target z of -30 becomes -37.5 in LateUpdate. Wider screens keep
        // 1.
        m_zoomScaler = Screen.width/m_referenceResolutionWidth;
        if(m_zoomScaler < 1f)
        {
            m_zoomScaler = 1f + (1f-1f*m_zoomScaler);
        }
        else
        {
            m_zoomScaler = 1f;
        }

        // Levels with ChaseWater use no zoom scaling and start with m_cameraSetup false;
        // EnsureEdgesInViewWorker sets it true later.
        ChaseWater water = FindObjectOfType<ChaseWater>();
        if (water == null)
        {
            m_cameraSetup = true;
        }
        else
        {
            m_cameraSetup = false;
            m_zoomScaler = 1f;
        }
    }

	void Start () 
    {
 
        m_levelController = LevelController.instance;
      
	}



    public void SetCameraToTargetPosition(float yOfset = 0)
    {
        //hack to work round how they set up final levels
        if (m_target != null)
        {

            // Only x and y snap; z keeps its current depth.
            transform.position = new Vector3(m_target.transform.position.x + m_cameraOffset.x, m_target.transform.position.y + m_cameraOffset.y + yOfset, transform.position.z);
        }
    }

    void LateUpdate()
    {
        if (LevelController.instance.LevelState != LevelController.LevelStates.EndScreen) //hack for rocket scene
        {
            // In an auto-zoom zone the target z backs off 10 units per second while the zone's
            // left edge sits more than 5% left of the viewport. The zoom scaler is not applied
            // there.
            if (CurrentCameraZone != null && CurrentCameraZone.m_autoZoomToFitScreenSize)
            {
                Vector3 zoneLeftEdgeInWorldCoOrds = CurrentCameraZone.transform.position;
                zoneLeftEdgeInWorldCoOrds.x -= CurrentCameraZone.ZoneWidth / 2f;


                if (m_camera.WorldToViewportPoint(zoneLeftEdgeInWorldCoOrds).x <= -.05f)
                {
                    m_targetPositionZ -= 10 * Time.deltaTime;
                }

                m_workVector3.z = m_targetPositionZ;
            }
            else
            {
                m_workVector3.z = m_targetPositionZ * m_zoomScaler;
            }

            m_workVector3.x = GetFinalXPos();
            m_workVector3.y = GetFinalYPos();

            // Below the water level the camera holds its current x and stays 4 units above the
            // water.
            if (LevelBottomY.instance != null && m_workVector3.y < LevelBottomY.m_waterY)
            {
                m_workVector3.y = LevelBottomY.m_waterY + 4;
                m_workVector3.x = transform.position.x;
            }

            float dampenMultiplier = 1;
            // Smoothing time scales inversely with the Tipler's speed. At speed 40 in direction 1
            // the multiplier is 20 / 40 = 0.5, so x uses 0.35 × 0.5 = 0.175 s and follows more
            // tightly.
            if (TiplerController.instance.HorizontalSpeed != 0)
            {
                dampenMultiplier = m_defaultTiplerSpeed / TiplerController.instance.HorizontalSpeed;
                dampenMultiplier *= TiplerController.instance.Direction;
            }

            Vector3 targetPos = new Vector3();
            targetPos.x = Mathf.SmoothDamp(transform.position.x, m_workVector3.x, ref m_veloctiyV3.x, m_cameraDampening * dampenMultiplier);
            targetPos.y = Mathf.SmoothDamp(transform.position.y, m_workVector3.y, ref m_veloctiyV3.y, m_cameraDampeningY);
            targetPos.z = Mathf.SmoothDamp(transform.position.z, m_workVector3.z, ref m_veloctiyV3.z, m_cameraDampening);

            // A NaN result leaves the camera in place for this frame and zeroes only the NaN
            // velocity parts, so the next frame can recover.
            if (!float.IsNaN(targetPos.x) && !float.IsNaN(targetPos.y) && !float.IsNaN(targetPos.z))
            {
                m_lastFramePos = transform.position;
                transform.position = targetPos;
            }
            else //if gets in a really weird state where smooth dampen can return NaN, reset the velocity
            {
                if (float.IsNaN(m_veloctiyV3.y)) m_veloctiyV3.y = 0;
                if (float.IsNaN(m_veloctiyV3.x)) m_veloctiyV3.x = 0;
                if (float.IsNaN(m_veloctiyV3.z)) m_veloctiyV3.z = 0;

            }



            // The shake is added after smoothing and then cleared, so it lasts one frame; the next
            // SmoothDamp starts from the shaken position.
            ApplyCameraShake();

        }
    }

    public float GetFinalXPos()
    {
        float xPos = 0;
        if (m_lockX)
        {
            xPos = m_xLockPos;
        }
        else
        {
            // Finds the world x seen at the chosen viewport fraction on the z 0 plane and shifts
            // the camera by its gap to the target. If that point is at 10 and the target at 14,
            // vecDis is -4 and the camera moves 4 to the right.
            Vector3 point = GameCamera.ViewportToWorldPoint(new Vector3(m_screenXPercentage, 0, -transform.position.z));
            float vecDis = point.x - m_target.transform.position.x;
            xPos = transform.position.x - vecDis;
        }

        return xPos;
    }

    public float GetFinalYPos()
    {
        // With a relative Y lock, the visible height at z 0 is compared with the Tipler's
        // position. If the Tipler plus half that height passes m_maxY, the view is pushed down so
        // its top meets m_maxY, and likewise up against m_minY. An absolute lock pins y to m_minY.
        float yPos = m_target.position.y + m_cameraOffset.y;
        if (m_lockY && !m_absLockY)
        {
            m_cameraTop.z = -transform.position.z;
            m_cameraBottom.z = m_cameraTop.z;
            Vector3 top = GameCamera.ViewportToWorldPoint(m_cameraTop);
            Vector3 bottom = GameCamera.ViewportToWorldPoint(m_cameraBottom);
            if (TiplerController.instance.transform.position.y + (top.y - bottom.y) / 2 > m_maxY)
            {
                yPos = transform.position.y - (top.y - m_maxY);
            }

            if (TiplerController.instance.transform.position.y - (top.y - bottom.y) / 2 < m_minY)
            {
                yPos = transform.position.y + (m_minY - bottom.y);
            }
        }
        else if (m_absLockY)
        {
            yPos = m_minY;
        }

        return yPos;
    }

    public void OnEnterCameraZone(CameraZone zone)
    {
        // Zone changes are ignored during the bonus game, and a zone already in the list is not
        // added twice.
        if (m_levelController.LevelState != LevelController.LevelStates.BonusGame)
        {
            if (!m_currentCameraZones.Contains(zone))
            {
                m_currentCameraZones.Add(zone);
                ReadCurrentCamerazoneSettings();
            }
        }
    }

    private void ReadCurrentCamerazoneSettings()
    {
        // A Y-locking zone locks absolutely to its y and zeroes the offset. An auto-zoom zone
        // starts from the camera's present depth.
        m_cameraOffset = GetOffsetFromCameraZone(CurrentCameraZone.m_cameraPosition);

        if (CurrentCameraZone.m_adjustCameraZoom)
        {
            m_targetPositionZ = CurrentCameraZone.m_cameraZoom;
        }

        //Lock current position

        m_lockX = CurrentCameraZone.m_lockX;
        m_xLockPos = CurrentCameraZone.m_lockedXPosition;

        if (CurrentCameraZone.m_lockY)
        {
            LockY(CurrentCameraZone.m_lockedYPosition, CurrentCameraZone.m_lockedYPosition, true);
            m_cameraOffset = Vector2.zero;
        }

        if (CurrentCameraZone.m_autoZoomToFitScreenSize)
        {
            m_targetPositionZ = m_camera.transform.position.z;
        }

      
    }

    public void OnExitCameraZone(CameraZone zone)
    {
        // Does nothing while m_levelController is unset, that is before Start has run.
        if (m_levelController != null)
        {
            if (m_levelController.LevelState != LevelController.LevelStates.BonusGame)
            {
                if (m_currentCameraZones.Contains(zone))
                {
                    m_currentCameraZones.Remove(zone);
                    // With another zone still active, its settings take over; otherwise offset,
                    // depth and the X lock return to defaults.
                    if (CurrentCameraZone != null)
                    {
                        ReadCurrentCamerazoneSettings();
                        return;
                    }
                    else
                    {
                        m_cameraOffset.y = m_defaultYOffset;
                        m_targetPositionZ = m_startCameraZ;
                        m_lockX = false;
                    }
                }
            }
        }
    }

    Vector2 GetOffsetFromCameraZone(CameraZone.CameraZonePosition cameraPosition)
    {
        switch (cameraPosition)
        {
            case CameraZone.CameraZonePosition.Top:
                // Only y is written, so x of the shared work vector stays 0. The returned Vector2
                // is a copy.
                m_workVector2.y = -12.5f;
                break;
            case CameraZone.CameraZonePosition.Middle:
                m_workVector2.y = 0;
                break;
            case CameraZone.CameraZonePosition.Bottom:
                m_workVector2.y = 12.5f;
                break;

        }

        return m_workVector2;
    }

    private bool m_lockX;
    public bool XLocked { get { return m_lockX; } }
    private float m_xLockPos;
    /// <summary>
    /// Pins x to the camera's current position and shortens x smoothing to 0.1; UnLockX sets it to
    /// 0.6.
    /// </summary>
    public void LockX()
    {
        m_lockX = true;
        m_xLockPos = transform.position.x;
        m_cameraDampening = 0.1f;
    }

    public void UnLockX()
    {
        m_lockX = false;
        m_cameraDampening = 0.6f;
    }

    private bool m_lockY;
    private bool m_absLockY;
    private float m_minY;
    private float m_maxY;
    /// <summary>
    /// With absLock false, min and max bound the visible area; with true, y is fixed at min.
    /// </summary>
    public void LockY(float min, float max, bool absLock = false)
    {
        m_lockY = true;
        m_minY = min;
        m_maxY = max;
        m_absLockY = absLock;
    }

    private float m_defaultTiplerSpeed = 20f;
    /// <summary>
    /// Stores the offset for this frame only; ApplyCameraShake consumes it.
    /// </summary>
    public void SetShakeAmount(Vector3 amount)
    {
        m_frameShakeAmount = amount;
    }

    private void ApplyCameraShake()
    {
        transform.position += m_frameShakeAmount;
        m_frameShakeAmount = Vector3.zero;
    }
    public void EnsureEdgesInView()
    {//In case the tipler is far left off screen ensure that we're in an ok zoom state - called from boss room collider as inside the collider doesnt cause any zoom as target pos through code stops it zooming
        StartCoroutine(EnsureEdgesInViewWorker());
    }

    private Vector3 m_cameraTop = new Vector3(0, 1, 0);
    private Vector3 m_cameraBottom = new Vector3(0, 0, 0);

    /// <summary>
    /// Snaps x to the locked position with smoothing off and waits for the end of the frame. Then,
    /// within that same frame, it steps the camera back 0.1 units at a time until the active zone's
    /// left edge is in view, and makes that depth the new zoom target. Smoothing is restored and
    /// m_cameraSetup set true afterwards, even when no zone is active.
    /// </summary>
    IEnumerator EnsureEdgesInViewWorker()
    {
        Vector3 mPos = transform.position;
        mPos.x = m_xLockPos;
        transform.position = mPos;

        float startDampening = m_cameraDampening;
        m_cameraDampening = 0;

        yield return new WaitForEndOfFrame();
        if (CurrentCameraZone != null)
        {
            Vector3 zoneLeftEdgeInWorldCoOrds = CurrentCameraZone.transform.position;
            zoneLeftEdgeInWorldCoOrds.x -= CurrentCameraZone.ZoneWidth / 2f;

            
            while (m_camera.WorldToViewportPoint(zoneLeftEdgeInWorldCoOrds).x <= 0)
            {
                Vector3 temp = m_camera.transform.position;
                temp.z -= .1f;
                m_camera.transform.position = temp;
                
            }

            m_targetPositionZ = m_camera.transform.position.z;

            m_positionZ = m_targetPositionZ;
        }

        m_cameraDampening = startDampening;

        m_cameraSetup = true;
    }
}
