using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The no-lives screen, on the world screen and on the "UI/OutOfLives" prefab a level creates.
/// The component stays on an active object and shows or hides m_screenObj, so a level finds the
/// same instance again after the next death.
/// </summary>
public class OutOfLivesScreen : MonoBehaviour
{
	public GameObject m_screenObj;
	public Purchaser m_purchaser;

	public void Show()
	{
		m_screenObj.SetActive(true);
	}

	public void BuyInfiniteLivesClicked()
	{
		m_purchaser.BuyInfiniteLives();
	}

	/// <summary>
	/// In a level the player goes back to the world screen; on the world screen the screen just
	/// closes.
	/// </summary>
	public void CloseClicked()
	{
		m_screenObj.SetActive(false);

		if (LevelDatabase.instance.IsGameplayLevel(SceneManager.GetActiveScene()))
		{
			FindObjectOfType<GameUIController>().ReturnToMainMenu();
		}
	}

	/// <summary>
	/// The purchase is answered later by the store. Once infinite lives are owned the screen
	/// closes, and in a level the run carries on from where the player died.
	/// </summary>
	void Update()
	{
		if (m_screenObj.activeSelf && GameDataManager.instance.GetHasInfiniteLives())
		{
			m_screenObj.SetActive(false);

			if (LevelDatabase.instance.IsGameplayLevel(SceneManager.GetActiveScene()))
			{
				LevelController.instance.DeathLogic();
			}
		}
	}
}
