/*
 * Fills and shows a costume-unlocked popup. ShowScreen finds the costume's smiling head sprite by
 * name, sets the localised text and activates the object, and HideMenu deactivates it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterUnlockedController : MonoBehaviour
{
	public Image m_headImage;

	public Text m_text;

	public void ShowScreen(Costume costume, string localisationID)
	{
		var mainSprites = AssetManager.instance.m_mainSprites;

		// For None the head image is left unchanged; if no sprite name matches, the image is set
		// to null.
		if (costume.ToString() != "None")
		{
			string spriteLookupName = CostumeKing.GetSpriteLookupName(costume);
			string smileHeadLookupName = "main_head_smile";

			Sprite headSprite = null;

			for (int i = 0; i < mainSprites.Length; i++)
			{
				Sprite sprite = mainSprites[i];
				if (sprite.name.Contains(smileHeadLookupName) && sprite.name.Contains(spriteLookupName))
				{
					headSprite = sprite;
					break;
				}
			}

			m_headImage.sprite = headSprite;
		}

		m_text.text = LocalisationSystem.Instance.GetText(localisationID);

		gameObject.SetActive(true);
	}

	public void HideMenu()
	{
		gameObject.SetActive(false);
	}
}
