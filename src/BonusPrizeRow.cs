/*
 * Holds the UI parts of one row of the possible-prizes bar. SetUpPossiblePrizeUI turns on either a
 * text's parent or the image, depending on the prize kind.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusPrizeRow : MonoBehaviour 
{
    public Text m_coinText;
    public Text m_livesText;
    public Image m_costumeImage;
}
