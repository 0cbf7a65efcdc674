/*
 * Gates a bonus-level button on total stars. Below 42 the button stays disabled and shows progress
 * such as "30 / 42". At 42 or more the star, text and lock are hidden, and a click loads
 * "BonusLevel1" through the scene's PreLevelBar.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameBonusButton : MonoBehaviour
{
	private PreLevelBar m_preLevelBar;

	public Text m_text;
	public GameObject m_starObj;
	public GameObject m_lockObj;
	public NonBlockingPointerDown m_button;

	void Start()
	{
		m_preLevelBar = FindObjectOfType<PreLevelBar>();

		int totalStars = LevelDatabase.instance.GetTotalStars();

		m_button.enabled = totalStars >= 42;

		if (m_button.enabled == false)
		{
			m_text.text = totalStars + " / 42";
		}
		else
		{
			m_starObj.SetActive(false);
			m_text.gameObject.SetActive(false);
			m_lockObj.SetActive(false);
		}
	}

	public void Clicked()
	{
		m_preLevelBar.LoadLevel("BonusLevel1");
	}
}
