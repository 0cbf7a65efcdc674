/*
 * Marks a trigger region whose settings CameraFollow applies while the Tipler is inside. Entering
 * adds the zone to CameraFollow's list, and exiting or disabling the zone removes it. The enum
 * picks a vertical offset, and m_cameraZoom is a camera z used when m_adjustCameraZoom is set.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour 
{
    public bool m_adjustCameraZoom;
    public bool m_lockX;
    public float m_lockedXPosition;

    public bool m_lockY;
    public float m_lockedYPosition;
    public bool m_autoZoomToFitScreenSize;

    public enum CameraZonePosition
    {
        Top,
        Middle,
        Bottom,
    }

    public CameraZonePosition m_cameraPosition = CameraZonePosition.Middle;

    public float m_cameraZoom = -30;


    BoxCollider2D m_boxCollider;
    public float ZoneWidth
    {
        // Uses the BoxCollider2D size, which is in local units, so scaling the object does not
        // change it.
        get { return m_boxCollider.size.x; }
    }
    public void Awake()
    {
        m_boxCollider = GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Leaving on disable keeps a deactivated zone from staying active in CameraFollow.
    /// </summary>
    public void OnDisable()
    {
        if (CameraFollow.instance != null)
        {
            CameraFollow.instance.OnExitCameraZone(this);
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if(PhysicHelper.ColliderIsTipler(other))
        {
            CameraFollow.instance.OnEnterCameraZone(this);   
        }

    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if(PhysicHelper.ColliderIsTipler(other))
        {
            CameraFollow.instance.OnExitCameraZone(this);           
        }

    }

  
}
