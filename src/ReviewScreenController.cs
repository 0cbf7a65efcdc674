using UnityEngine;

/// <summary>
/// Popup asking the player to rate the game, opened once a level marked for it unlocks.
/// </summary>
public class ReviewScreenController : MonoBehaviour
{
	public string m_reviewURL;

	public void OpenPopup()
	{
		gameObject.SetActive(true);
	}

	public void ReviewClicked()
	{
		Application.OpenURL(m_reviewURL);
		gameObject.SetActive(false);
	}

	public void ClosePopup()
	{
		gameObject.SetActive(false);
	}
}
