/*
 * Offers coins for watching a rewarded video ad: the screen opens only when an ad is ready, and it
 * closes itself once a completed ad adds the coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class NeedCoinsScreen : MonoBehaviour
{
    public Text m_amountText;

    public int m_adCoinAmount = 200;

    public void ShowScreen()
    {
        if (AdManager.instance.IsIncentivisedVideoAdReady())
        {
            gameObject.SetActive(true);

            // With the default amount, the label reads "+200".
            m_amountText.text = "+" + m_adCoinAmount;
        }
    }

    public void CloseButtonClicked()
    {
        gameObject.SetActive(false);
    }

    public void WatchAdClickeded()
    {
        // Readiness is checked again because the ad may have stopped being ready while the screen
        // was open.
        if (AdManager.instance.IsIncentivisedVideoAdReady())
        {
            AdManager.instance.PlayIncentivisedVideoAd((result) =>
            {
                // A false result leaves the screen open and adds no coins.
                if(result)
                {
                    GameDataManager.instance.AddCoinsCollected(m_adCoinAmount);

                    gameObject.SetActive(false);
                }
            });
        }
    }
}
