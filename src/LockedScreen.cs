/*
 * Shows the locked overlay for the world that the scroll view rests nearest to, with the player's
 * pineapple total against the world's requirement, for example "12/30". It recomputes only when
 * the nearest index changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedScreen : MonoBehaviour
{
    public WorldScrollViewSnapper m_scrollViewSnapper;

    public GameObject m_lockedScreen;
    public Text m_totalText;
    public LevelItem m_nuclearItem;
    public LevelItem m_hellItem;

    int m_nearest = -1;

	void Update () {
        int newNearest = m_scrollViewSnapper.GetNearestSelection();
        if (newNearest != m_nearest)
        {
            LevelTheme theme = GetThemeForIndex(newNearest);

            int requiredPineapples = LevelThemeKing.GetPineapplesToUnlock(theme);
            int currentPineapples = LevelDatabase.instance.GetTotalPineapples();
            bool hasEnoughPineapples = currentPineapples >= requiredPineapples;

            // Tropical is always reached; Nuclear uses the nuclear item's Unlocked flag, and every
            // other theme uses the hell item's.
            bool levelActive = false;
            if (theme == LevelTheme.Tropical)
            {
                levelActive = true;
            }
            else if(theme == LevelTheme.Nuclear)
            {
                levelActive = m_nuclearItem.Unlocked;
            }
            else
            {
                levelActive = m_hellItem.Unlocked;
            }

            bool unlocked = levelActive && hasEnoughPineapples;

            m_lockedScreen.SetActive(!unlocked);
            m_nearest = newNearest;
            m_totalText.text = currentPineapples + "/" + requiredPineapples;
        }
	}

    private LevelTheme GetThemeForIndex(int i)
    {
        // Indices 1 to 3 map to the three worlds; any other index falls back to Tropical.
        switch(i)
        {
            case 1:
                {
                    return LevelTheme.Tropical;
                }
            case 2:
                {
                    return LevelTheme.Nuclear;
                }
            case 3:
                {
                    return LevelTheme.Hell;
                }
        }

        return LevelTheme.Tropical;
    }
}
