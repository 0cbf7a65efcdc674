/*
 * Shows the end-of-game volcano: after each enable it checks once whether the required level is
 * completed, and if so plays the eruption and makes the button interactable; Clicked then opens
 * the rewatch popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameVolcano : MonoBehaviour
{
    public LevelItem m_requiredCompletedLevel;
    public Animator m_animator;
    private bool m_completed;

    public Button m_button;
    private bool m_dirty = true;

    private void OnEnable()
    {
        m_dirty = true;
    }

    void Update()
    {
        // The check runs on the first Update after each enable, then waits until the next enable.
        if (m_dirty)
        {
            if (m_requiredCompletedLevel.LevelData.HasValue)
            {
                if (m_requiredCompletedLevel.LevelData.Value.PlayerProfileData.LevelCompleted)
                {
                    m_animator.CrossFade("VolcanoErrupt", 0f);
                    m_completed = true;
                    m_button.interactable = true;
                }
            }

            m_dirty = false;
        }
    }

    public void ReturnToNormalAnimation()
    {
        m_animator.CrossFade("island4", 0f);
    }

    public void Clicked()
    {
        // Clicks before the required level is completed do nothing.
        if (m_completed)
        {
            ScreenManager.instance.m_rewatchScreenController.OpenPopup();
        }
    }
}
