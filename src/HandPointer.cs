/*
 * Hides this hand pointer once its level item's level is completed. When the item has no level
 * data, the object is left as it is.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class HandPointer : MonoBehaviour {

	public LevelItem m_levelItem;

	void Start ()
	{
		if (m_levelItem.LevelData != null)
		{
			LevelData data = m_levelItem.LevelData.Value;
			gameObject.SetActive(data.PlayerProfileData.LevelCompleted == false);
		}
	}
}
