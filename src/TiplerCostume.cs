using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Swaps each default-costume sprite for the chosen costume's matching sprite after the animator
/// has set it each frame.
/// </summary>
public class TiplerCostume : MonoBehaviour {

	public SpriteRenderer[] m_spriteRenderers;
	Sprite[] m_lastFrameSprites;

	string m_costumeName = "bob";

	Dictionary<Sprite, Sprite> m_costumeDictionary = new Dictionary<Sprite, Sprite>();
	List<Sprite> m_baseSprites = new List<Sprite>();

	string m_defaultCostume = "bob";

	void Start () {

		m_costumeName = GameDataManager.instance.PlayerCostume;

		Sprite[] allSprites = AssetManager.instance.m_mainSprites;

		//fill the base sprites list
		for (int i = 0; i < allSprites.Length; i++){

			Sprite sprite = allSprites[i];

			string spriteName = sprite.name;

			//if we've found the Characters base sprites then save it
			if(spriteName.Contains("Characters") && spriteName.Contains(m_defaultCostume)){
				m_baseSprites.Add(sprite);
			}
		}

		//go through and find the costumes for the base sprites
		for (int i = 0; i < m_baseSprites.Count; i++){

			string baseSpriteName = m_baseSprites[i].name;
			string[] baseSpriteNameSplit = baseSpriteName.Split(new char[]{'-'});

			//we're going to use what follows the first '-' to match it to the costume version of it e.g. Butt-1, Butt-2
			string partToMatch = string.Empty;

			if(baseSpriteNameSplit.Length > 0)
				partToMatch = string.Join("-", baseSpriteNameSplit, 1, baseSpriteNameSplit.Length - 1);

			for (int j = 0; j < allSprites.Length; j++){

				Sprite costumeSprite = allSprites[j];
				string costumeSpriteName = costumeSprite.name;

				//if we've found the costume characters and the right part, add it to the dictionary
				if(costumeSpriteName.Contains("Characters") && costumeSpriteName.Contains(m_costumeName) && costumeSpriteName.EndsWith(m_costumeName + "-" + partToMatch)){
					m_costumeDictionary.Add(m_baseSprites[i], costumeSprite);
				}
			}
		}

		//start the last frame sprite list, one a renderer, empty so each renderer's first sprite is
		// taken as a change
		m_lastFrameSprites = new Sprite[m_spriteRenderers.Length];
	}

	void LateUpdate () {

		//go through the tipler sprite renderers
		for (int i = 0; i < m_spriteRenderers.Length; i++){

			SpriteRenderer spriteRenderer = m_spriteRenderers[i];

			//if the sprite is different from last frame, check if it is the dictionary and set it
			if(spriteRenderer.sprite != m_lastFrameSprites[i]){

				if(m_costumeDictionary.ContainsKey(spriteRenderer.sprite)){
					spriteRenderer.sprite = m_costumeDictionary[spriteRenderer.sprite];
				}
				//save the last sprite
				m_lastFrameSprites[i] = spriteRenderer.sprite;
			}
		}
	}
}
