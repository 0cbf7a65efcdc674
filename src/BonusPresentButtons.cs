/*
 * One present on the selection screen. It opens for free on the first showing of the screen and
 * only after a rewarded video on later showings, then hands its sprite and color to
 * BonusGameWinFlow.StartPresentOpeningSequence. Each button remembers that it was opened, so it
 * stays disabled on later showings.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusPresentButtons : MonoBehaviour 
{
    public BonusGameWinFlow m_winFlow;

    public Button m_button;

    private bool m_watchAd;
    public GameObject m_adImage;
    public Sprite m_presentSprite;

    public string m_color;

    public bool m_presentOpened;

    public void OnEnable()
    {
        // On the first showing this reads 0, because the flow raises the count only after
        // activating the screen. Later, every unopened button switches to ad mode, and that flag
        // is never cleared afterwards.
        if (m_winFlow.PresentSelectShownAmount > 0)
        {
            if(m_button.interactable)
            {
                m_watchAd = true;
                m_adImage.SetActive(true);
            }
            else
            {
                m_adImage.SetActive(false);
            }
            
        }
    }

    public void Clicked()
    {
        if(!m_watchAd)
        {
            OpenPresent();
        }
        else
        {
            // The present opens only when the ad callback reports true. A failed or skipped ad
            // leaves the button as it was.
            AdManager.instance.PlayIncentivisedVideoAd((bool result) =>
            {
                if (result)
                {
                    OpenPresent();
                }
            });
          
        }
    }


    //All starts come from clicking a present
    private void OpenPresent()
    {
        m_presentOpened = true;
        m_button.interactable = false;
        m_winFlow.StartPresentOpeningSequence(m_presentSprite, m_color);
    }

    private void Update()
    {
        // In ad mode the button and its ad icon follow ad readiness every frame, so nothing can be
        // tapped while no video is loaded.
        if(m_watchAd)
        {
            m_adImage.gameObject.SetActive(AdManager.instance.IsIncentivisedVideoAdReady() && !m_presentOpened);
            m_button.interactable = AdManager.instance.IsIncentivisedVideoAdReady() && !m_presentOpened;
        }
    }
}
