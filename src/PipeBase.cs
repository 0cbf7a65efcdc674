using UnityEngine;

/// <summary>
/// Shared base for pipes: optional fire look and an always-solid collider layer applied on Awake.
/// </summary>
public class PipeBase : MonoBehaviour
{
    public enum LevelMarkup
    {
        Normal,
        LevelEndPiece,
        BonusStartPiece
    }

    public BoxCollider2D m_pipeCollider;

    public LevelMarkup m_levelMarkup;

    public bool m_onFire = false;

    public GameObject m_fireObject;

    //Use on pipes without colliders, we need it to be always solid and not affected by switch
    public bool m_alwaysSolid = false;

    public GameObject m_spriteObj;

    public virtual void Awake()
    {
        if (m_onFire)
        {
            if (m_fireObject != null)
            {
                m_fireObject.SetActive(true);
                //Deactivate pipe background because the colour won't match the fire background... Naughty..
                if (m_spriteObj != null)
                {
                    // The fire visuals replace the pipe sprite.
                    m_spriteObj.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("ERROR: Trying to set non setup pipe to fire pipe, if you want this pipe to be a fire pipe the prefab needs updating", gameObject);
            }
        }

        if (m_alwaysSolid)
        {
            if (m_pipeCollider != null)
            {
                // Moves the collider to the AlwaysSolid layer so it stays solid regardless of
                // switches.
                m_pipeCollider.gameObject.layer = LayerMask.NameToLayer("AlwaysSolid");
            }
            else
            {
                Debug.LogError("Error: Trying to set pipe Always Solid but pipe collider not assigned: " + gameObject.name);
            }
        }
    }
}
