/*
 * Toggles every linked Switchable when activated, once per triggered use, and rewinds through
 * checkpoints. Awake flips the switch on silently unless m_dontFlipOnAwake is set, then stores
 * that as the starting state. A live activation plays the animation, voice line and sound and
 * latches m_hasTriggered. The bypass path toggles the targets without any of that and ignores the
 * latch.
 */
using UnityEngine;

public class SwitchPipe : PipeBase, iCheckpointRestoreable
{
    [TooltipAttribute("The objects who's state will change when Tipler activates this switch")]
    public Switchable[] m_activateObjects;

    //Set to true if flip shouldn't be done on awake
    public bool m_dontFlipOnAwake;

    private Animator m_switchAnimator;
    private bool m_on;
    private bool m_hasTriggered;

    public SFXPlayer m_activateSFX;

    //Storage
    private bool m_storeSwitchState;
    private bool m_animState;


    public void OnEnable()
    {
        CheckpointManager.AddCheckpointRestoreable(this);
    }

    public void OnDisable()
    {
    }

    public override void Awake()
    {
        base.Awake();

        m_switchAnimator = GetComponent<Animator>();

        // m_on is false on Awake, so this silently flips it to true and toggles each target once.
        if (!m_on && !m_dontFlipOnAwake)
        {
            ActivateSwitch(true);
        }

        StoreState();
    }

    public void ActivateSwitch(bool bypassTrigger = false)
    {
        //Will only trigger if the switch hasn't already been triggered
        if (!m_hasTriggered || bypassTrigger)
        {
            m_on = !m_on;

            if (!bypassTrigger)
            {
                m_switchAnimator.SetBool("On", true);
            }

            for (int x = 0; x < m_activateObjects.Length; ++x)
            {
                m_activateObjects[x].ToggledBySwitch();
            }

            if (!bypassTrigger)
            {
                m_hasTriggered = true;

                VOManager.instance.PlayGeneralVO();

                m_activateSFX.PlayClip();
            }
        }
    }



    public void StoreState()
    {
        m_storeSwitchState = m_on;

        m_animState = m_switchAnimator.GetBool("On");
    }

    public void RestoreState()
    {
        // Only a differing state is reverted, by toggling again through the bypass path.
        // m_hasTriggered is cleared only here, so a switch whose state matches the store stays
        // used.
        if (m_storeSwitchState != m_on)
        {
            m_hasTriggered = false;

            ActivateSwitch(true);
        }

        m_switchAnimator.SetBool("On", m_animState);
    }
}
