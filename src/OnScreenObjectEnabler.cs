/*
 * Activates or deactivates every listed object together, depending on whether this object lies
 * within half a screen of the viewport. OnScreenEnabler refreshes that result only periodically.
 */
using UnityEngine;

public class OnScreenObjectEnabler : MonoBehaviour
{
    public GameObject[] m_objects;
    public bool m_screenElement = false;

    private Camera m_camera;

    private OnScreenEnabler m_onScreenEnabler = new OnScreenEnabler();

    // Use this for initialization
    void Start()
    {
        m_camera = Camera.main;

    }


    public void Update()
    {
        bool shouldUpdate = m_onScreenEnabler.CheckShouldUpdate(m_camera, gameObject, m_screenElement);
        for (int index = 0; index < m_objects.Length; index++)
        {
            // Called every frame with the cached result, even between checks.
            m_objects[index].SetActive(shouldUpdate);
        }
    }

}
