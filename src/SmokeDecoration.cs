/*
 * Switches the animator, and the sprite renderer if one is set, on and off together with this
 * component's own enable and disable.
 */
using UnityEngine;

public class SmokeDecoration : MonoBehaviour {
    public Animator m_animator;
    public SpriteRenderer m_spriteRenderer;

    public void OnEnable()
    {
        m_animator.enabled = true;
        if(m_spriteRenderer != null)
        {
            m_spriteRenderer.enabled = true;
        }
    }

    public void OnDisable()
    {
        m_animator.enabled = false;
        if (m_spriteRenderer != null)
        {
            m_spriteRenderer.enabled = false;
        }
    }
}
