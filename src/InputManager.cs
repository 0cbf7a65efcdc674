/*
 * Turns touches into per-frame sets of screen sections (began, held, released) that gameplay code
 * polls through static queries. Each frame that isn't paused, Update clears the sets, converts
 * each touch to viewport coordinates, classifies it as bottom-left, bottom-right or None, and
 * files it by touch phase. Each set is a fixed four-slot array in which ScreenSection.None marks
 * an empty slot. The camera used for conversion is refreshed on every scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputManager : MonoBehaviour {

	public static Camera m_camera;

	/// <summary>
	/// Static so the query methods need no instance. They hold what the last unpaused Update found.
	/// </summary>
	private static ScreenSection[] m_beganSections = new ScreenSection[4];
	private static ScreenSection[] m_heldSections = new ScreenSection[4];
	private static ScreenSection[] m_releasedSections = new ScreenSection[4];

	
	void OnEnable() {
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable() {
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	/// <summary>
	/// Update reads m_camera, so a touch before the first sceneLoaded event would find it unset.
	/// </summary>
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
		m_camera = Camera.main;
	}
	
	void Update ()
	{
		// We don't want any input to effect the game while the game is paused
		if (LevelController.instance.LevelState != LevelController.LevelStates.Paused)
		{
			// Clearing happens only on unpaused frames, so while paused the queries keep returning
			// the last frame's results.
			ArrayClear(m_beganSections);
			ArrayClear(m_releasedSections);
			ArrayClear(m_heldSections);

			for (int i = 0; i < InputHelper.touchCount; ++i)
			{
				TouchPhase phase = InputHelper.GetTouchPhase(i);

				// Canceled touches are ignored, so they never show up as released.
				if (phase == TouchPhase.Canceled)
				{
					continue;
				}

				Vector2 pos = InputHelper.GetTouchPosition(i);

				// Viewport coordinates run 0 to 1 from bottom-left, so the thresholds below work
				// at any resolution.
				pos = m_camera.ScreenToViewportPoint(pos);

				ScreenSection section = ScreenSection.None;

				// Only the lower 60% counts. Within it, x below 0.4 is left, x above 0.6 is right,
				// and the middle band stays None. Example: (0.2, 0.3) is LeftBottom, and (0.5,
				// 0.3) is None.
				if (pos.y < 0.6f)
				{
					if (pos.x < 0.4f)
					{
						section = ScreenSection.LeftBottom;
					}
					else if (pos.x > 0.6f)
					{
						section = ScreenSection.RightBottom;
					}
				}

				switch (phase)
				{
					// Checks only the held set, so a new finger in a section another finger
					// already holds is not reported as touched when the holding finger was
					// processed earlier.
					case TouchPhase.Began:
						if (!ArrayContains(m_heldSections, section))
						{
							ArrayAdd(m_beganSections, section);
						}
						break;
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						// Covers the other order: if a held finger comes after a new one in the
						// same section, the began entry is withdrawn. Either way, a section counts
						// as touched only when no other finger holds it.
						if (ArrayContains(m_beganSections, section))
						{
							ArrayRemove(m_beganSections, section);
						}
						if (!ArrayContains(m_heldSections, section))
						{
							ArrayAdd(m_heldSections, section);
						}
						break;
					// Removes the section from held only if an earlier touch this frame put it
					// there, then reports it as released once.
					case TouchPhase.Ended:
						if (ArrayContains(m_heldSections, section))
						{
							ArrayRemove(m_heldSections, section);
						}
						if (!ArrayContains(m_releasedSections, section))
						{
							ArrayAdd(m_releasedSections, section);
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// Determines whether the given section of the screen is being held.
	/// </summary>
	/// <returns><c>true</c>, if the section is held, <c>false</c> otherwise.</returns>
	public static bool OnSectionHeld(ScreenSection section)
	{
		return ArrayContains(m_heldSections, section);
	}

	public static bool OnSectionTouched(ScreenSection section)
	{
		return ArrayContains(m_beganSections, section);
	}

	public static bool OnSectionReleased(ScreenSection section)
	{
		return ArrayContains(m_releasedSections, section);
	}

	/// <summary>
	/// True on the frame a touch begins and on every frame it stays down.
	/// </summary>
	public static bool SectionTouched(ScreenSection section)
	{
		return (OnSectionHeld(section) || OnSectionTouched(section));
	}

	private void ArrayClear (ScreenSection[] sections)
	{
		for (int i = 0; i < sections.Length; ++i)
		{
			sections[i] = ScreenSection.None;
		}
	}

	private static bool ArrayContains (ScreenSection[] sections, ScreenSection sectionVal)
	{
		for (int i = 0; i < sections.Length; ++i)
		{
			if (sections[i] == sectionVal)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Fills the first None slot. Adding None just rewrites an empty slot. With all four slots
	/// taken, it logs an error and the value is dropped.
	/// </summary>
	private void ArrayAdd (ScreenSection[] sections, ScreenSection insertVal)
	{
		bool arrayNotFull = false;
		for (int i = 0; i < sections.Length; ++i)
		{
			if (sections[i] == ScreenSection.None)
			{
				sections[i] = insertVal;
				arrayNotFull = true;
				break;
			}
		}

		if (!arrayNotFull)
		{
			Debug.LogError("Error: Trying to add value to array in InputManager, but array is full!");
		}
	}

	private void ArrayRemove (ScreenSection[] sections, ScreenSection removeVal)
	{
		for (int i = 0; i < sections.Length; ++i)
		{
			if (sections[i] == removeVal)
			{
				sections[i] = ScreenSection.None;
				break;
			}
		}
	}

}
