using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Screen mask on the camera. maskValue 1 covers the screen and 0 leaves it clear; Open and
/// CloseAndChangeScene move it over m_transitionTime seconds of unscaled time, so a paused game
/// still transitions. Drawing the mask is the renderer's work and is not done here.
/// </summary>
public class ScreenTransitionImageEffect : MonoBehaviour
{
	public float maskValue = 1.0f;
	public float m_transitionTime = 0.5f;

	public void Open()
	{
		StopAllCoroutines();
		StartCoroutine(MoveMask(0.0f, null));
	}

	/// <summary>
	/// The scene loads once the mask has fully closed.
	/// </summary>
	public void CloseAndChangeScene(string scene)
	{
		StopAllCoroutines();
		StartCoroutine(MoveMask(1.0f, scene));
	}

	private IEnumerator MoveMask(float target, string scene)
	{
		float start = maskValue;
		float time = 0.0f;
		while (time < m_transitionTime)
		{
			time += Time.unscaledDeltaTime;
			maskValue = Mathf.Lerp(start, target, time / m_transitionTime);
			yield return null;
		}
		maskValue = target;

		if (scene != null)
		{
			SceneManager.LoadScene(scene);
		}
	}
}
