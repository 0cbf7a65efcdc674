using UnityEngine;

/// <summary>
/// Turns the listed animators on or off depending on whether this object is on or near the screen.
/// The visibility check runs only once every few frames.
/// </summary>
public class OnScreenAnimatorEnabler : MonoBehaviour
{
    public Animator[] m_animators;
    public bool m_screenElement = false;

    private Camera m_camera;

    private OnScreenEnabler m_onScreenEnabler = new OnScreenEnabler();

    // Use this for initialization
    void Start ()
    {
        m_camera = Camera.main;

    }


    /// <summary>
    /// Every animator gets the same flag each frame. A null entry in m_animators throws here.
    /// </summary>
    public void Update ()
    {
        bool shouldUpdate = m_onScreenEnabler.CheckShouldUpdate(m_camera, gameObject, m_screenElement);
        for(int index = 0; index < m_animators.Length; index++)
        {
            m_animators[index].enabled = shouldUpdate;
        }
    }

}

/// <summary>
/// Throttled visibility test shared by the on-screen enablers. The last result is cached and
/// returned between checks.
/// </summary>
public class OnScreenEnabler
{

    private bool m_shouldUpdate = false;
    public static int index = 0;
    private int m_frameCount;
    private float m_padding = 0.5f;
    private int m_updateFrequency= 15;

   public OnScreenEnabler()
    {
        Awake();
    }

    void Awake()
    {
        m_frameCount = index;
        index++;
        if (index > 10)
        {
            index = 0;
        }
    }

    /// <summary>
    /// m_frameCount counts 0..15, so the test runs on every 16th call. Until the first test runs,
    /// the cached result is false. This means objects start switched off for 5 to 15 frames, staggered
    /// by the starting count each enabler takes.
    /// </summary>
    public bool CheckShouldUpdate(Camera camera, GameObject obj, bool screenSpace = false)
    {
        if (m_frameCount < m_updateFrequency)
        {
            m_frameCount++;
        }
        else
        {
            m_frameCount = 0;
            m_shouldUpdate = NearlyOnScreen(camera, obj, screenSpace);
        }

        return m_shouldUpdate;
    }

    /// <summary>
    /// The padding of 0.5 widens the accepted viewport to -0.5..1.5 on each axis, which is half a
    /// screen beyond every edge. Depth (z) is not checked.
    /// </summary>
    private bool NearlyOnScreen(Camera camera, GameObject obj, bool screenPos = false)
    {
        bool nearlyOnScreen = false;
        Vector3 screenPoint = camera.WorldToViewportPoint(obj.transform.position);

        if (screenPoint.x > -m_padding && screenPoint.x < 1 + m_padding &&
            screenPoint.y > -m_padding && screenPoint.y < 1 + m_padding)
        {
            nearlyOnScreen = true;
        }

        return nearlyOnScreen;
    }


}
