using UnityEngine;

/// <summary>
/// Popup offering the end video again, opened from the erupted volcano on the world screen.
/// </summary>
public class RewatchScreenController : MonoBehaviour
{
	public void OpenPopup()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Plays the same movie, in the same way, as the end of the last Hell level.
	/// </summary>
	public void WatchClicked()
	{
		gameObject.SetActive(false);
		Handheld.PlayFullScreenMovie("EndVideo.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
	}

	public void ClosePopup()
	{
		gameObject.SetActive(false);
	}
}
