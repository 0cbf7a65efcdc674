/*
 * Publishes this object's y as a static water level, which CameraFollow reads once instance is set
 * to keep the camera above it. The value is taken in Start, after Awake registers the instance.
 */
using UnityEngine;

public class LevelBottomY : MonoBehaviour 
{
    public static LevelBottomY instance = null;
    public static float m_waterY;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        m_waterY = transform.position.y;
    }
}
