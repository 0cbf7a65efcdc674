/*
 * Builds a costume shop with three tabs and runs a horizontal picker over it. Each tab has its own
 * content object, item list and ScrollRect. Start calls Populate once, which creates one item per
 * Costume value, then shows the stored tab. While the selected-position marker is active and the
 * tab has items, each Update does four things: it finds the item nearest the marker, refreshes the
 * HUD when that item changes, scales heads by distance, and eases the scroll toward the marker
 * once dragging stops. BuyButtonClicked and SetCostumeClicked write to GameDataManager and then
 * force a HUD refresh.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectController : MonoBehaviour
{
	/// <summary>
	/// Instantiated once per costume under its tab's content; each copy gets this prefab's
	/// localScale.
	/// </summary>
	public GameObject m_costumeItemPrefab;

	public GameObject m_unlovedContent;
	public GameObject m_worthyContent;
	public GameObject m_superiorContent;

	/// <summary>
	/// Marker that items are compared to by x; Update does nothing while it is inactive in the
	/// hierarchy.
	/// </summary>
	public GameObject m_selectedCostumePosition;

	public Text m_costumeNameText;
	public Text m_costumeNumberText;
	public Text m_costumePriceText;
	public Text m_costumeStatusText;
	public Text m_pineapplesUnlockAmountText;
	public GameObject m_pineapplesUnlockAmountObj;

	public Sprite m_purchaseButtonDisabledSprite;
	public Sprite m_purchaseButtonActiveSprite;

	public Sprite m_coinActiveSprite;
	public Sprite m_coinDisabledSprite;

	public Button m_purchaseButton;
	public Image m_purchaseButtonImage;

	public Image m_purchaseButtonCoinImage;

	public Color m_purchaseButtonActiveTextColor;
	public Color m_purchaseButtonDisabledTextColor;

	public ScrollRect m_unlovedScrollRect;
	public ScrollRect m_worthyScrollRect;
	public ScrollRect m_superiorScrollRect;

	/// <summary>
	/// Items are added in enum order, so each item's Index matches its position in its own tab's
	/// list.
	/// </summary>
	private List<CostumeItem> m_unlovedItems = new List<CostumeItem>();
	private List<CostumeItem> m_worthyItems = new List<CostumeItem>();
	private List<CostumeItem> m_superiorItems = new List<CostumeItem>();

	/// <summary>
	/// Set on the third active Update; until then it is the zero vector, so distances are measured
	/// against world x = 0.
	/// </summary>
	private Vector3 m_selectedCostumeWorldPosition;

	/// <summary>
	/// Distance within which heads grow. Populate scales it by screen width, then Update replaces
	/// it with the spacing of the first two unloved items.
	/// </summary>
	private float scaleDist = 150f;
	/// <summary>
	/// Extra scale at zero distance, so an item exactly on the marker is drawn at scale 2.
	/// </summary>
	private float scaleSize = 1f;
	/// <summary>
	/// Reused every frame for head scales instead of building a new vector per item.
	/// </summary>
	private Vector3 m_workVector;
	private const float m_referenceWidth = 1920f;
	private CostumeItem m_previousClosest;
	/// <summary>
	/// Set by OnDrag and cleared by OnDragEnd; SnapLock does nothing while it is true.
	/// </summary>
	private bool m_dragging;

	private CostumeItem m_closestToCenterCostumeItem;

	/// <summary>
	/// Never set before Start, so the first tab shown is the enum's default value.
	/// </summary>
	private CostumeTab m_currentActiveTab;

	public Image m_unlovedTabImage;
	public Image m_worthyTabImage;
	public Image m_superiorTabImage;

	public SFXPlayer m_centeredSFX;
	public SFXPlayer m_buySFX;
	public SFXPlayer m_noMoneySFX;

	public SFXPlayer m_normalTabSFX;
	public SFXPlayer m_worthyTabSFX;
	public SFXPlayer m_superiorTabSFX;

	/// <summary>
	/// The selected tab gets m_tabOff (alpha 0) and the others get m_tabOn (alpha 1).
	/// </summary>
	private Color m_tabOn = new Color(1f, 1f, 1f, 1f);
	private Color m_tabOff = new Color(1f, 1f, 1f, 0f);

	public GameObject m_previewVOButton;

	public GameObject m_canBuyNew;

	public GameObject m_getCoinsButton;

	/// <summary>
	/// Counts active Updates up to 3; positions are read on the third, after two earlier frames.
	/// </summary>
	private int firstFrame;

	private void Start()
	{
		Populate();

		// Runs after Populate so that only the stored tab's ScrollRect is left active.
		ChangeTab(m_currentActiveTab);
	}

	private void Populate()
	{
		int totalPineapples = LevelDatabase.instance.GetTotalPineapples();
		var mainSprites = AssetManager.instance.m_mainSprites;

		foreach (Costume costume in System.Enum.GetValues(typeof(Costume)))
		{
			// The enum member named None is skipped, so it never gets a shop item.
			if (costume.ToString() != "None")
			{
				string spriteLookupName = CostumeKing.GetSpriteLookupName(costume);
				string smileHeadLookupName = "main_head_smile";
				string bodyName = "main_body_main";
				CostumeTab costumeTab = CostumeKing.GetTab(costume);

				Sprite headSprite = null;
				Sprite bodySprite = null;

				// Takes sprites whose names contain both the part name and the costume's lookup
				// name. The loop stops once both are found, and a part with no match stays null
				// and is passed to Setup as null.
				for (int i = 0; i < mainSprites.Length; i++)
				{
					Sprite sprite = mainSprites[i];
					if (sprite.name.Contains(smileHeadLookupName) && sprite.name.Contains(spriteLookupName))
					{
						headSprite = sprite;
					}

					if (sprite.name.Contains(bodyName) && sprite.name.Contains(spriteLookupName))
					{
						bodySprite = sprite;
					}

					if (headSprite != null && bodySprite != null)
					{
						break;
					}
				}

				var instantiatedCostumeItem = Instantiate(m_costumeItemPrefab, GetObjectForTab(costumeTab).transform);
				CostumeItem costumeItem = instantiatedCostumeItem.GetComponent<CostumeItem>();
				instantiatedCostumeItem.transform.localScale = m_costumeItemPrefab.transform.localScale;

				// The index is the list count taken before the Add, so indices start at 0 in each
				// tab.
				costumeItem.Setup(costume, GetListForTab(costumeTab).Count, headSprite, bodySprite, totalPineapples);
				GetListForTab(costumeTab).Add(costumeItem);
			}
		}

		// Example: at 1280 pixels wide, 150 * 1280 / 1920 gives 100.
		scaleDist *= Screen.width / m_referenceWidth;

		CheckCanBuyAnything();
	}

	/// <summary>
	/// Shows the "can buy" marker if any unpurchased costume not tied to a world scene is both
	/// unlocked by pineapples and affordable; returns on the first match.
	/// </summary>
	public void CheckCanBuyAnything()
	{
		int totalPineapples = LevelDatabase.instance.GetTotalPineapples();
		int coins = GameDataManager.instance.TotalCoins;

		foreach (Costume costume in System.Enum.GetValues(typeof(Costume)))
		{
			if (costume.ToString() != "None")
			{
				int purchasePrice = CostumeKing.GetPurchasePrice(costume);
				int pineapplesToUnlock = CostumeKing.GetPineapplesToUnlock(costume);

				bool purchased = GameDataManager.instance.GetCostumePurchased(costume);

				// Costumes that have an unlocked-after-scene name never count, even when
				// affordable.
				if ((purchased == false) && (totalPineapples >= pineapplesToUnlock) && (coins >= purchasePrice) && string.IsNullOrEmpty(CostumeKing.GetUnlockedAfterScene(costume)))
				{
					m_canBuyNew.SetActive(true);
					return;
				}
			}
		}

		m_canBuyNew.SetActive(false);
	}

	/// <summary>
	/// Any tab value outside the three cases logs an error and returns null; the two helpers below
	/// follow the same pattern.
	/// </summary>
	private List<CostumeItem> GetListForTab(CostumeTab tab)
	{
		switch (tab)
		{
			case CostumeTab.Unloved:
				{
					return m_unlovedItems;
				}
			case CostumeTab.Worthy:
				{
					return m_worthyItems;
				}
			case CostumeTab.Superior:
				{
					return m_superiorItems;
				}
		}
		Debug.LogError("Error: Trying to get costume tab for category that doesnt exist: " + tab.ToString());
		return null;
	}

	private GameObject GetObjectForTab(CostumeTab tab)
	{
		switch (tab)
		{
			case CostumeTab.Unloved:
				{
					return m_unlovedContent;
				}
			case CostumeTab.Worthy:
				{
					return m_worthyContent;
				}
			case CostumeTab.Superior:
				{
					return m_superiorContent;
				}
		}
		Debug.LogError("Error: Trying to get costume tab for category that doesnt exist: " + tab.ToString());
		return null;
	}

	private ScrollRect GetScrollRectForTab(CostumeTab tab)
	{
		switch (tab)
		{
			case CostumeTab.Unloved:
				{
					return m_unlovedScrollRect;
				}
			case CostumeTab.Worthy:
				{
					return m_worthyScrollRect;
				}
			case CostumeTab.Superior:
				{
					return m_superiorScrollRect;
				}
		}
		Debug.LogError("Error: Trying to get costume tab for category that doesnt exist: " + tab.ToString());
		return null;
	}

	void Update()
	{
		if (m_selectedCostumePosition.activeInHierarchy && GetListForTab(m_currentActiveTab).Count > 0)
		{
			if (firstFrame < 3)
			{
				if (firstFrame++ == 2)
				{
					m_selectedCostumeWorldPosition = transform.TransformPoint(m_selectedCostumePosition.transform.position);

					// Always reads the unloved list, whichever tab is active, so that list needs
					// at least two items.
					Vector3 firstCostumeItem = transform.TransformPoint(m_unlovedItems[0].transform.position);
					Vector3 secondCostumeItem = transform.TransformPoint(m_unlovedItems[1].transform.position);

					// Example: with items at x 100 and 250, scaleDist becomes 150.
					scaleDist = Mathf.Abs(firstCostumeItem.x - secondCostumeItem.x);
				}
			}

			// Must run first, because UpdateHud, SnapLock and UpdateShowBuyCoinScreen all read the
			// closest item.
			m_closestToCenterCostumeItem = FindClosestCostumeItem(GetListForTab(m_currentActiveTab));
			UpdateHud(GetListForTab(m_currentActiveTab));
			UpdateCostumeItems(GetListForTab(m_currentActiveTab));
			SnapLock(GetScrollRectForTab(m_currentActiveTab));
			UpdateShowBuyCoinScreen();
		}
	}

	/// <summary>
	/// Scale is 1 + scaleSize * (1 - dist / scaleDist) inside scaleDist and 1 outside it. With
	/// scaleDist 150 and dist 75, the head is drawn at 1.5.
	/// </summary>
	private void UpdateCostumeItems(List<CostumeItem> costumeItems)
	{
		for (int i = 0; i < costumeItems.Count; i++)
		{
			CostumeItem currentCostumeItem = costumeItems[i];

			var world = transform.TransformPoint(currentCostumeItem.transform.position);
			var dist = Mathf.Abs(m_selectedCostumeWorldPosition.x - world.x);

			float sizeDiff = 0f;
			if (dist < scaleDist)
			{
				var a = dist / scaleDist;
				sizeDiff = scaleSize - (scaleSize * a);
			}

			m_workVector.x = 1f + sizeDiff;
			m_workVector.y = 1f + sizeDiff;
			m_workVector.z = 1f + sizeDiff;

			currentCostumeItem.m_headImage.transform.localScale = m_workVector;
		}
	}

	/// <summary>
	/// Rebuilds the HUD only when the centred item differs from last frame's or when forced, and
	/// plays the centred sound each time it does.
	/// </summary>
	private void UpdateHud(List<CostumeItem> costumeItems, bool forceUpdate = false)
	{
		if (m_closestToCenterCostumeItem != m_previousClosest || forceUpdate)
		{
			m_centeredSFX.PlayClip();

			m_costumeNameText.text = m_closestToCenterCostumeItem.Name;
			// Example: the third item of a ten-item tab shows "3/10".
			m_costumeNumberText.text = (m_closestToCenterCostumeItem.Index + 1) + "/" + costumeItems.Count;

			m_purchaseButtonCoinImage.gameObject.SetActive(true);

			m_costumeStatusText.gameObject.SetActive(m_closestToCenterCostumeItem.Purchased);
			m_costumePriceText.gameObject.SetActive(!m_closestToCenterCostumeItem.Purchased);

			if (m_closestToCenterCostumeItem.Purchased == false)
			{
				m_costumePriceText.text = m_closestToCenterCostumeItem.Price.ToString();

				m_purchaseButton.gameObject.SetActive(true);
				m_costumeStatusText.gameObject.SetActive(false);
			}
			else
			{
				m_purchaseButtonCoinImage.gameObject.SetActive(false);

				if (m_closestToCenterCostumeItem.m_costume == GameDataManager.instance.PlayerCostume)
				{
					m_costumeStatusText.text = LocalisationSystem.Instance.GetText("LABEL_SELECTED");
				}
				else
				{
					m_costumeStatusText.text = LocalisationSystem.Instance.GetText("LABEL_SELECT");
				}
			}

			// Clickable only for unlocked items the player is not wearing, so a purchased but
			// unworn item can be selected.
			m_purchaseButton.interactable = !m_closestToCenterCostumeItem.Locked && GameDataManager.instance.PlayerCostume != m_closestToCenterCostumeItem.m_costume;

			if (m_closestToCenterCostumeItem.Locked)
			{
				m_pineapplesUnlockAmountText.text = "X" + m_closestToCenterCostumeItem.RequiredPineapples;

				m_purchaseButtonCoinImage.sprite = m_coinDisabledSprite;
			}
			else
			{
				m_purchaseButtonCoinImage.sprite = m_coinActiveSprite;
			}

			if (!m_purchaseButton.interactable)
			{
				m_purchaseButtonImage.sprite = m_purchaseButtonDisabledSprite;
				m_costumePriceText.color = m_purchaseButtonDisabledTextColor;
			}
			else
			{
				m_purchaseButtonImage.sprite = m_purchaseButtonActiveSprite;
				m_costumePriceText.color = m_purchaseButtonActiveTextColor;
			}

			// Restarts the need-coins countdown each time a different item becomes centred.
			m_stoppedOnCostumeTime = 0f;
			m_hasShownCoinScreen = false;

			m_previewVOButton.SetActive(string.IsNullOrEmpty(CostumeKing.GetVOLanguage(m_closestToCenterCostumeItem.m_costumeEnum)) == false);

			// Comes after the earlier SetActive(true), so world-gated items always end with the
			// button hidden.
			m_purchaseButton.gameObject.SetActive(!m_closestToCenterCostumeItem.LockedtillWorldCompleted);

			// The pineapple count shows only for pineapple-locked items that are not also
			// world-gated.
			m_pineapplesUnlockAmountObj.gameObject.SetActive(m_closestToCenterCostumeItem.Locked && !m_closestToCenterCostumeItem.LockedtillWorldCompleted);
		}

		// Updated on every call, so a forced refresh still records the current item.
		m_previousClosest = m_closestToCenterCostumeItem;
	}

	/// <summary>
	/// When not dragging and horizontal speed is under 50, moves the content 200 units per second
	/// toward the marker, about 3.3 units per frame at 60 fps. Content moves right when the item is
	/// left of the marker. Within 0.1 units it stops moving and zeroes the velocity.
	/// </summary>
	private void SnapLock(ScrollRect rect)
	{
		if (!m_dragging)
		{
			if (Mathf.Abs(rect.velocity.x) < 50f)
			{
				var world = transform.TransformPoint(m_closestToCenterCostumeItem.transform.position);
				var dist = Mathf.Abs(m_closestToCenterCostumeItem.transform.position.x - m_selectedCostumePosition.transform.position.x);

				var position = rect.content.transform.localPosition;

				if (dist > 0.1f)
				{
					if (world.x < m_selectedCostumeWorldPosition.x)
					{
						position.x += 200f * Time.deltaTime;
					}
					else
					{
						position.x -= 200f * Time.deltaTime;
					}

					rect.content.transform.localPosition = position;
				}
				else
				{
					rect.content.transform.localPosition = position;
					rect.velocity = Vector2.zero;
				}
			}
		}
	}

	/// <summary>
	/// Time spent on the current item; the flag lets the need-coins check fire once per centred
	/// item.
	/// </summary>
	private float m_stoppedOnCostumeTime = 0f;
	private bool m_hasShownCoinScreen = false;

	/// <summary>
	/// After more than 1.5 seconds on an unlocked, unpurchased item priced above the player's
	/// coins, opens the need-coins screen once.
	/// </summary>
	private void UpdateShowBuyCoinScreen()
	{
		if (m_hasShownCoinScreen == false)
		{
			m_stoppedOnCostumeTime += Time.deltaTime;

			if (m_stoppedOnCostumeTime > 1.5f)
			{
				m_hasShownCoinScreen = true;

				if (m_closestToCenterCostumeItem.Locked == false)
				{
					if (m_closestToCenterCostumeItem.Purchased == false)
					{
						if (m_closestToCenterCostumeItem.Price > GameDataManager.instance.TotalCoins)
						{
							ScreenManager.instance.OpenNeedCoinScreen();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Linear scan by horizontal distance. Because the comparison is strict, ties keep the earlier
	/// item. An empty list returns null, which Update avoids by checking Count.
	/// </summary>
	private CostumeItem FindClosestCostumeItem(List<CostumeItem> costumeItems)
	{
		CostumeItem closest = null;
		float closestDist = float.MaxValue;

		for (int i = 0; i < costumeItems.Count; i++)
		{
			CostumeItem currentCostumeItem = costumeItems[i];
			var world = transform.TransformPoint(currentCostumeItem.transform.position);
			var diff = Mathf.Abs(world.x - m_selectedCostumeWorldPosition.x);

			if (diff < closestDist)
			{
				closestDist = diff;
				closest = currentCostumeItem;
			}
		}

		return closest;
	}

	public void OnDrag()
	{
		m_dragging = true;
	}

	public void OnDragEnd()
	{
		m_dragging = false;
	}

	public void UnlovedTabClicked()
	{
		m_normalTabSFX.PlayClip();
		ChangeTab(CostumeTab.Unloved);
	}

	public void WorthyTabClicked()
	{
		m_worthyTabSFX.PlayClip();
		ChangeTab(CostumeTab.Worthy);
	}

	public void SuperiorTabClicked()
	{
		m_superiorTabSFX.PlayClip();
		ChangeTab(CostumeTab.Superior);
	}

	/// <summary>
	/// Resets all three tab images and ScrollRects, then enables only the chosen one.
	/// m_previousClosest is not reset, so the HUD refreshes once a different item becomes centred.
	/// </summary>
	public void ChangeTab(CostumeTab tab)
	{
		m_superiorTabImage.color = m_tabOn;
		m_worthyTabImage.color = m_tabOn;
		m_unlovedTabImage.color = m_tabOn;

		GetScrollRectForTab(CostumeTab.Unloved).gameObject.SetActive(false);
		GetScrollRectForTab(CostumeTab.Worthy).gameObject.SetActive(false);
		GetScrollRectForTab(CostumeTab.Superior).gameObject.SetActive(false);

		m_currentActiveTab = tab;
		GetScrollRectForTab(m_currentActiveTab).gameObject.SetActive(true);

		switch (tab)
		{
			case CostumeTab.Unloved:
				{
					m_unlovedTabImage.color = m_tabOff;
					break;
				}
			case CostumeTab.Worthy:
				{
					m_worthyTabImage.color = m_tabOff;
					break;
				}
			case CostumeTab.Superior:
				{
					m_superiorTabImage.color = m_tabOff;
					break;
				}
		}
	}

	/// <summary>
	/// Locked items do nothing. An affordable unpurchased item is equipped, marked purchased and
	/// charged, then the HUD is forced. A purchased item the player is not wearing is simply
	/// selected.
	/// </summary>
	public void BuyButtonClicked()
	{
		if (m_closestToCenterCostumeItem.Locked == false)
		{
			if (m_closestToCenterCostumeItem.Purchased == false)
			{
				if (GameDataManager.instance.TotalCoins >= m_closestToCenterCostumeItem.Price)
				{
					m_buySFX.PlayClip();

					VOManager.instance.PlayBuyCostumeVO(m_closestToCenterCostumeItem.m_costumeEnum);

					GameDataManager.instance.SetPlayerCostume(m_closestToCenterCostumeItem.m_costume);
					GameDataManager.instance.SetCostumePurchased(m_closestToCenterCostumeItem.m_costumeEnum, true);
					// A negative amount takes the price away from the coin total.
					GameDataManager.instance.AddCoinsCollected(-m_closestToCenterCostumeItem.Price);

					m_closestToCenterCostumeItem.SetPurchased();

					UpdateHud(GetListForTab(m_currentActiveTab), true);
				}
				else
				{
					m_noMoneySFX.PlayClip();

					ScreenManager.instance.OpenNeedCoinScreen();
				}
			}
			else
			{
				if (GameDataManager.instance.PlayerCostume != m_closestToCenterCostumeItem.m_costume)
				{
					SetCostumeClicked(m_closestToCenterCostumeItem.m_costume);
				}
			}
		}
	}

	/// <summary>
	/// Sets the worn costume and forces a HUD refresh so the status label and button state match
	/// it.
	/// </summary>
	public void SetCostumeClicked(string costume)
	{
		GameDataManager.instance.SetPlayerCostume(costume);
		UpdateHud(GetListForTab(m_currentActiveTab), true);
	}

	public void PreviewVOClicked()
	{
		VOManager.instance.PlayPreviewRandomVO(m_closestToCenterCostumeItem.m_costumeEnum);
	}
}
