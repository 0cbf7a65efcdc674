/*
 * Runs a paid bonus-round screen with three price tiers for each of three level themes.
 * ButtonOptions holds one tier's price, scene name, gold range and three chances. Setup fills
 * three lists of three tiers and must run before OpenScreen or any click, since both index those
 * lists. Each tier button charges through Purchased, then SetupAndLoadGame hands the tier to
 * LevelController and LevelDatabase and starts the scene transition. Once loading begins, further
 * purchases are refused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Read-only after construction: the fields are private and exposed only through getters.
/// </summary>
public struct ButtonOptions
{
	/// <summary>
	/// Arguments in order: price, scene name, minimum and maximum gold, then the unloved, worthy
	/// and superior chances.
	/// </summary>
	public ButtonOptions(int price, string buttonScene, int minGold, int maxGold, float unlovedChance, float worthyChance, float superiorChance)
	{
		m_buttonPrice = price;
		m_buttonScene = buttonScene;
		m_minGold = minGold;
		m_maxGold = maxGold;
		m_unlovedChance = unlovedChance;
		m_worthyChance = worthyChance;
		m_superiorChance = superiorChance;
	}

	private int m_buttonPrice;
	private string m_buttonScene;
	private int m_minGold;
	private int m_maxGold;
	private float m_unlovedChance;
	private float m_worthyChance;
	private float m_superiorChance;

	public int ButtonPrice { get { return m_buttonPrice; } }
	public string ButtonScene { get { return m_buttonScene; } }
	public int MinGold { get { return m_minGold; } }
	public int MaxGold { get { return m_maxGold; } }
	public float UnlovedChance { get { return m_unlovedChance; } }
	public float WorthyChance { get { return m_worthyChance; } }
	public float SuperiorChance { get { return m_superiorChance; } }
}

public class GamblingScreenController : MonoBehaviour
{
	public GameObject m_screenObj;

	public Image m_backgroundImage;
	public Image m_statueImage;

	public Sprite m_statueTropical;
	public Sprite m_statueNuclear;
	public Sprite m_statueHell;

	/// <summary>
	/// Index 0, 1 and 2 map to the easy, medium and hard buttons of that theme.
	/// </summary>
	private List<ButtonOptions> m_tropicalButtons = new List<ButtonOptions>();
	private List<ButtonOptions> m_nuclearButtons = new List<ButtonOptions>();
	private List<ButtonOptions> m_hellButtons = new List<ButtonOptions>();

	/// <summary>
	/// Set by OpenScreen for the current theme; they stay zero until then.
	/// </summary>
	private int m_button1Price;
	private int m_button2Price;
	private int m_button3Price;

	public Text m_button1Text;
	public Text m_prizeRange1Text;

	public Text m_button2Text;
	public Text m_prizeRange2Text;

	public Text m_button3Text;
	public Text m_prizeRange3Text;

	private LevelTheme m_theme;

	private ScreenTransitionImageEffect m_transitionEffect;

	/// <summary>
	/// Cleared by Setup and set by LoadLevel; while true, Purchased refuses every click.
	/// </summary>
	private bool m_levelIsLoading;

	public GamblingItem m_tropicalIndicator;
	public GamblingItem m_nuclearIndicator;
	public GamblingItem m_hellIndicator;

	public Animator m_headAnimator;

	/// <summary>
	/// Appends to the lists without clearing them, so a second call adds entries while indices 0 to
	/// 2 keep the first set.
	/// </summary>
	public void Setup()
	{
		m_levelIsLoading = false;
		m_transitionEffect = FindObjectOfType<ScreenTransitionImageEffect>();

		//Tropical

		m_tropicalButtons.Add(new ButtonOptions(25, "CannonBonusTropical 3", 25, 30, 0f, 0f, 0f));
		// Example: the 50-coin tropical tier pays 50 to 60 gold, with all three chances zero.
		m_tropicalButtons.Add(new ButtonOptions(50, "CannonBonusTropical 4", 50, 60, 0f, 0f, 0f));
		m_tropicalButtons.Add(new ButtonOptions(100, "CannonBonusTropical 5", 100, 110, 10f, 0f, 0f));

		//Nuclear

		m_nuclearButtons.Add(new ButtonOptions(125, "CannonBonusNuclear2", 125, 140, 0f, 0f, 0f));
		m_nuclearButtons.Add(new ButtonOptions(250, "CannonBonusNuclear4", 250, 270, 0f, 0f, 0f));
		m_nuclearButtons.Add(new ButtonOptions(500, "CannonBonusNuclear6", 500, 530, 15f, 10f, 1f));

		//Hell

		m_hellButtons.Add(new ButtonOptions(400, "CannonBonusHell1", 400, 450, 10f, 8f, 5f));
		m_hellButtons.Add(new ButtonOptions(600, "CannonBonusHell2", 600, 700, 20f, 15f, 8f));
		m_hellButtons.Add(new ButtonOptions(800, "CannonBonusHell3", 800, 900, 40f, 20f, 12f));

		UpdateIndicators();
	}

	/// <summary>
	/// A theme counts as buyable when coins cover its first, cheapest tier. With 300 coins,
	/// tropical (25) and nuclear (125) are buyable but hell (400) is not.
	/// </summary>
	public void UpdateIndicators()
	{
		int totalGold = GameDataManager.instance.TotalCoins;

		m_tropicalIndicator.UpdateBuyable(totalGold >= m_tropicalButtons[0].ButtonPrice);
		m_nuclearIndicator.UpdateBuyable(totalGold >= m_nuclearButtons[0].ButtonPrice);
		m_hellIndicator.UpdateBuyable(totalGold >= m_hellButtons[0].ButtonPrice);
	}

	/// <summary>
	/// A theme outside the three cases leaves the prices and ranges from the previous open. The
	/// zero-length CrossFade switches the head animation at once.
	/// </summary>
	public void OpenScreen(LevelTheme theme)
	{
		m_screenObj.SetActive(true);

		m_theme = theme;

		switch (theme)
		{
			case LevelTheme.Tropical:
				{
					m_headAnimator.CrossFade("TropicalHeadAnim", 0f);

					m_button1Price = m_tropicalButtons[0].ButtonPrice;
					m_button2Price = m_tropicalButtons[1].ButtonPrice;
					m_button3Price = m_tropicalButtons[2].ButtonPrice;

					m_prizeRange1Text.text = GetPrizeRangeText(m_tropicalButtons[0]);
					m_prizeRange2Text.text = GetPrizeRangeText(m_tropicalButtons[1]);
					m_prizeRange3Text.text = GetPrizeRangeText(m_tropicalButtons[2]);
				}
				break;
			case LevelTheme.Nuclear:
				{
					m_headAnimator.CrossFade("NuclearHeadAnim", 0f);

					m_button1Price = m_nuclearButtons[0].ButtonPrice;
					m_button2Price = m_nuclearButtons[1].ButtonPrice;
					m_button3Price = m_nuclearButtons[2].ButtonPrice;

					m_prizeRange1Text.text = GetPrizeRangeText(m_nuclearButtons[0]);
					m_prizeRange2Text.text = GetPrizeRangeText(m_nuclearButtons[1]);
					m_prizeRange3Text.text = GetPrizeRangeText(m_nuclearButtons[2]);
				}
				break;
			case LevelTheme.Hell:
				{
					m_headAnimator.CrossFade("HellHeadAnim", 0f);

					m_button1Price = m_hellButtons[0].ButtonPrice;
					m_button2Price = m_hellButtons[1].ButtonPrice;
					m_button3Price = m_hellButtons[2].ButtonPrice;

					m_prizeRange1Text.text = GetPrizeRangeText(m_hellButtons[0]);
					m_prizeRange2Text.text = GetPrizeRangeText(m_hellButtons[1]);
					m_prizeRange3Text.text = GetPrizeRangeText(m_hellButtons[2]);
				}
				break;
		}

		m_button1Text.text = m_button1Price.ToString();
		m_button2Text.text = m_button2Price.ToString();
		m_button3Text.text = m_button3Price.ToString();
	}

	private string GetPrizeRangeText(ButtonOptions options)
	{
		// Example: the first tropical tier shows "25 - 30".
		return options.MinGold + " - " + options.MaxGold;
	}

	public void CloseScreen()
	{
		m_screenObj.SetActive(false);
	}

	/// <summary>
	/// Takes the price from the coins and returns true when affordable. When short, opens the
	/// need-coins screen and returns false. While a level is loading, it returns false without
	/// doing anything.
	/// </summary>
	private bool Purchased(int price)
	{
		if (m_levelIsLoading == false)
		{
			if (GameDataManager.instance.TotalCoins >= price)
			{
				GameDataManager.instance.AddCoinsCollected(-price);
				return true;
			}
			else
			{
				ScreenManager.instance.OpenNeedCoinScreen();
			}
		}
		return false;
	}

	/// <summary>
	/// Charges tier 0 of the current theme. The sound played depends on the tier, not on the theme.
	/// </summary>
	public void EasyClicked()
	{
		if (Purchased(m_button1Price))
		{
			AudioManager.instance.m_gamblingTropicalSFX.PlayClip();

			switch (m_theme)
			{
				case LevelTheme.Tropical:
					{
						SetupAndLoadGame(m_tropicalButtons[0]);
						break;
					}
				case LevelTheme.Nuclear:
					{
						SetupAndLoadGame(m_nuclearButtons[0]);
						break;
					}
				case LevelTheme.Hell:
					{
						SetupAndLoadGame(m_hellButtons[0]);
						break;
					}
			}
		}
	}

	public void MediumClicked()
	{
		if (Purchased(m_button2Price))
		{
			AudioManager.instance.m_gamblingNuclearSFX.PlayClip();

			switch (m_theme)
			{
				case LevelTheme.Tropical:
					{
						SetupAndLoadGame(m_tropicalButtons[1]);
						break;
					}
				case LevelTheme.Nuclear:
					{
						SetupAndLoadGame(m_nuclearButtons[1]);
						break;
					}
				case LevelTheme.Hell:
					{
						SetupAndLoadGame(m_hellButtons[1]);
						break;
					}
			}
		}
	}

	public void HardClicked()
	{
		if (Purchased(m_button3Price))
		{
			AudioManager.instance.m_gamblingHellSFX.PlayClip();

			switch (m_theme)
			{
				case LevelTheme.Tropical:
					{
						SetupAndLoadGame(m_tropicalButtons[2]);
						break;
					}
				case LevelTheme.Nuclear:
					{
						SetupAndLoadGame(m_nuclearButtons[2]);
						break;
					}
				case LevelTheme.Hell:
					{
						SetupAndLoadGame(m_hellButtons[2]);
						break;
					}
			}
		}
	}

	/// <summary>
	/// Order matters: LevelController gets the gold range and chances, then LevelDatabase stores
	/// the tier's scene, then the theme's gambling scene is loaded.
	/// </summary>
	private void SetupAndLoadGame(ButtonOptions buttonOptions)
	{
		LevelController.instance.SetIsGamblingScene(buttonOptions.MinGold, buttonOptions.MaxGold, buttonOptions.UnlovedChance, buttonOptions.WorthyChance, buttonOptions.SuperiorChance);

		switch (m_theme)
		{
			case LevelTheme.Tropical:
				{
					LevelDatabase.instance.UpdateTropicalGamblingData(buttonOptions.ButtonScene, string.Empty);
					LoadLevel(LevelDatabase.instance.TropicalGamblingScene);
					break;
				}
			case LevelTheme.Nuclear:
				{
					LevelDatabase.instance.UpdateNuclearGamblingData(buttonOptions.ButtonScene, string.Empty);
					LoadLevel(LevelDatabase.instance.NuclearGamblingScene);
					break;
				}
			case LevelTheme.Hell:
				{
					LevelDatabase.instance.UpdateHellGamblingData(buttonOptions.ButtonScene, string.Empty);
					LoadLevel(LevelDatabase.instance.HellGamblingScene);
					break;
				}
		}
	}

	/// <summary>
	/// Fades the music over 4 seconds, starts the scene transition and records this theme as the
	/// screen to return to. It then sets the loading flag, which blocks further purchases.
	/// </summary>
	private void LoadLevel(string level)
	{
		AudioManager.instance.FadeOutBGMTrack(4f);
		m_transitionEffect.CloseAndChangeScene(level);
		ScreenManager.SetReturnToGamblingScreen(m_theme);
		m_levelIsLoading = true;
	}

	public void ReturnToWorldScreen()
	{
		ScreenManager.instance.OpenWorldScreenToSpecificWorld(m_theme);
	}
}
