/*
 * Picks the gambling island animation from two flags, unlocked and buyable, and plays the ready
 * animation only when both are set. Changes made while the object is inactive are applied by
 * OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamblingItem : MonoBehaviour
{
    public Button m_button;
    public GameObject m_lockObj;
    public Text m_indicatorText;
    public Animator m_animator;

    private bool m_unlocked = false;
    private bool m_canBuy = false;

	public void SetUnlocked()
    {
        m_button.interactable = true;
        m_lockObj.SetActive(false);
        m_unlocked = true;
        // Reapplies the stored buyable flag so the animation matches the new unlocked state.
        UpdateBuyable(m_canBuy);
    }

    public void UpdateBuyable(bool buyable)
    {
        m_canBuy = buyable;

        if (isActiveAndEnabled)
        {
            UpdateAnimation();
        }
    }


    void UpdateAnimation()
    {
        if (m_canBuy && m_unlocked)
        {
            m_animator.CrossFade("GamblingIslandReady", 0f);
        }
        else
        {
            m_animator.CrossFade("GamblingIsland", 0f);
        }
    }

	private void OnEnable()
	{
        UpdateAnimation();
	}
}
