/*
 * Holds a pipe's on or off state and flips a set of child objects and components each time a
 * switch toggles it. Start applies one flip when the authored state is off.
 */
using UnityEngine;

public class Switchable : MonoBehaviour
{
    [TooltipAttribute("Children objects that get turned on and off depending on pipes state")]
    public GameObject[] m_toggleObjects;

    [TooltipAttribute("Components that get turned on and off depending on pipes state")]
    public MonoBehaviour[] m_toggleComponents;

    [TooltipAttribute("Controls if the pipe is On or Off. Changing this will change the pipes default start state in level")]
    public bool m_on = true;

    public void Start()
    {
        //If pipe is set to off behind switch at start, then switch it off here..
        if (!m_on)
        {
            UpdatePipeToSwitchState();
        }
    }

    public virtual void ToggledBySwitch()
    {
        // UpdatePipeToSwitchState inverts whatever is current rather than reading m_on, so m_on
        // and the targets stay in step only if every flip goes through both.
        m_on = !m_on;

        UpdatePipeToSwitchState();
    }

    private void UpdatePipeToSwitchState()
    {
        //Turn Objects on and off..
        for (int x = 0; x < m_toggleObjects.Length; ++x)
        {
            // Null entries are skipped.
            if (m_toggleObjects[x] != null)
            {
                // Inverts activeInHierarchy, so a child under an inactive parent reads as off and
                // is set active.
                m_toggleObjects[x].SetActive(!m_toggleObjects[x].activeInHierarchy);
            }
        }

        //Turn MonoBehaviours on and off..
        for (int x = 0; x < m_toggleComponents.Length; ++x)
        {

            if (m_toggleComponents[x] != null)
            {
                m_toggleComponents[x].enabled = !m_toggleComponents[x].enabled;
            }
        }
    }

}
