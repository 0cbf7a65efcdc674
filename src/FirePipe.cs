/*
 * Runs the flame animators only while OnScreenEnabler judges the pipe on screen against the main
 * camera. It deactivates the whole object once the Tipler reaches the CannonLaunched state.
 */
using UnityEngine;

public class FirePipe : PipeBase
{
    public Animator[] m_animators;

    private Camera m_camera;
    private OnScreenEnabler m_onScreenEnabler = new OnScreenEnabler();


    private void Start()
    {
        m_camera = Camera.main;
    }

    public void Update()
    {
        bool enableFlames = m_onScreenEnabler.CheckShouldUpdate(m_camera, gameObject);

        for (int x = 0; x < m_animators.Length; ++x)
        {
            m_animators[x].enabled = enableFlames;
        }

        //Disable GameObject if CannonLaunched
        if (TiplerController.instance.State == TiplerController.TiplerState.CannonLaunched)
        {
            this.gameObject.SetActive(false);
        }
    }

}
