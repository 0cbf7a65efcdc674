/*
 * Sets up a row of swords or spears, plays the matching sound once at Start, and staggers their
 * timers so each rises 0.2 s after the previous one.
 */
using UnityEngine;

public class SwordPipe : PipeBase
{
    public enum SwordGraphic
    {
        Swords,
        Spears
    }

    public SwordGraphic m_swordGraphic;

    public Sprite m_spearSprite;

    public Sword[] m_swords;

    public SFXPlayer m_swordSFX;
    public SFXPlayer m_spearSFX;

    void Start()
    {
        AssignGraphic();

        for (int x = 0; x < m_swords.Length; ++x)
        {
            // E.g. the fourth sword gets -0.6, so with the 1.2 s default it first rises at 1.8 s.
            m_swords[x].SetStartSpikeDelay(-x * 0.2f);
        }
    }

    private void AssignGraphic()
    {

        if (m_swordGraphic == SwordGraphic.Spears)
        {
            for (int x = 0; x < m_swords.Length; ++x)
            {
                // Spears rise to 2.3 at speed 30, fall at 5 and repeat every 1.5 s; swords keep
                // the Sword defaults.
                m_swords[x].Setup(m_spearSprite, 2.3f, 30.0f, 5.0f, 1.5f);
            }

            m_spearSFX.PlayClip();
        }
        else
        {
            m_swordSFX.PlayClip();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
