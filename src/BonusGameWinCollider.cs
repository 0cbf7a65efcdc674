using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The landing spot at the end of a bonus run. Each boulder dodged raises the multiplier; when
/// Tipler lands here he stops and the prize flow starts. An ordinary level pays coins by the
/// multiplier, hearts and a costume; a gambling scene pays gold in the range and costume chances
/// that GamblingScreenController set on the LevelController.
/// </summary>
public class BonusGameWinCollider : TiplerDetector
{
	// Inactive until the win; activated here before stage1 starts its coroutines.
	public BonusGameWinFlow m_winFlow;
	// Where the confetti bursts.
	public GameObject m_buttPos;
	public int m_coinsPerMultiplier = 25;
	public int m_heartPrize = 3;

	private int m_multiplier = 1;
	private bool m_won;
	private GameUIController m_gameUI;

	void Start()
	{
		m_gameUI = FindObjectOfType<GameUIController>();
	}

	/// <summary>
	/// The multiplier stops rising once the prizes are built.
	/// </summary>
	public void IncreaseMultiplier()
	{
		if (!m_won)
		{
			m_multiplier++;
			m_gameUI.SetMultiplierText(m_multiplier);
		}
	}

	/// <summary>
	/// Passing through in the air does not count: Tipler must be standing inside during the bonus
	/// run, and alive.
	/// </summary>
	void Update()
	{
		if (!m_won && m_tiplerInside
			&& LevelController.instance.LevelState == LevelController.LevelStates.BonusGame
			&& TiplerController.instance.IsLanded
			&& !TiplerController.instance.TiplerDead())
		{
			Win();
		}
	}

	private void Win()
	{
		m_won = true;

		TiplerController tipler = TiplerController.instance;
		tipler.enabled = false;
		tipler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		List<Prize> prizes = LevelController.instance.IsGamblingScene ? BuildGamblingPrizes() : BuildLevelPrizes();

		m_winFlow.gameObject.SetActive(true);
		m_winFlow.stage1(prizes, m_buttPos, this);
	}

	/// <summary>
	/// stage1 hands out the first prize and shows one of the rest in each prize row, and two more
	/// presents can be opened after it: at least three prizes, and one more than the rows.
	/// </summary>
	private int PrizeCount()
	{
		return Mathf.Max(3, m_winFlow.m_bonusPrizeRows.Length + 1);
	}

	/// <summary>
	/// Given in this order: coins by the multiplier, hearts, a costume not yet owned from the
	/// Unloved tab (coins again when every one is owned), then coins for any further rows.
	/// </summary>
	private List<Prize> BuildLevelPrizes()
	{
		List<Prize> prizes = new List<Prize>();
		int coins = m_coinsPerMultiplier * m_multiplier;

		prizes.Add(CoinPrize(coins));

		Prize hearts = new Prize();
		hearts.m_heartPrize = m_heartPrize;
		prizes.Add(hearts);

		Costume costume = PickCostume(CostumeTab.Unloved);
		if (costume != Costume.None)
		{
			Prize costumePrize = new Prize();
			costumePrize.m_costumePrize = costume;
			prizes.Add(costumePrize);
		}
		else
		{
			prizes.Add(CoinPrize(coins));
		}

		while (prizes.Count < PrizeCount())
		{
			prizes.Add(CoinPrize(coins));
		}
		return prizes;
	}

	/// <summary>
	/// The first prize is gold in the range plus the costume roll; every other prize is gold in
	/// the range.
	/// </summary>
	private List<Prize> BuildGamblingPrizes()
	{
		List<Prize> prizes = new List<Prize>();

		Prize first = CoinPrize(GamblingGold());
		first.m_costumePrize = RollGamblingCostume();
		prizes.Add(first);

		while (prizes.Count < PrizeCount())
		{
			prizes.Add(CoinPrize(GamblingGold()));
		}
		return prizes;
	}

	private int GamblingGold()
	{
		return Random.Range(LevelController.instance.MinGold, LevelController.instance.MaxGold + 1);
	}

	/// <summary>
	/// The chances are percentages on one roll, rarest tab first. For chances 10, 8 and 5 (unloved,
	/// worthy, superior) a roll below 5 gives Superior, below 13 Worthy, below 23 Unloved, and the
	/// rest no costume. A tab with no costume left to win gives none.
	/// </summary>
	private Costume RollGamblingCostume()
	{
		LevelController level = LevelController.instance;
		float roll = Random.Range(0f, 100f);

		if (roll < level.SuperiorChance)
		{
			return PickCostume(CostumeTab.Superior);
		}
		roll -= level.SuperiorChance;
		if (roll < level.WorthyChance)
		{
			return PickCostume(CostumeTab.Worthy);
		}
		roll -= level.WorthyChance;
		if (roll < level.UnlovedChance)
		{
			return PickCostume(CostumeTab.Unloved);
		}
		return Costume.None;
	}

	/// <summary>
	/// A random costume of the tab that the player does not own (Tipler is worn from the start) and
	/// that no level completion grants, or None.
	/// </summary>
	private Costume PickCostume(CostumeTab tab)
	{
		List<Costume> costumes = new List<Costume>();
		foreach (Costume costume in System.Enum.GetValues(typeof(Costume)))
		{
			if (costume != Costume.None && costume != Costume.Tipler
				&& CostumeKing.GetTab(costume) == tab
				&& string.IsNullOrEmpty(CostumeKing.GetUnlockedAfterScene(costume))
				&& !GameDataManager.instance.GetCostumePurchased(costume))
			{
				costumes.Add(costume);
			}
		}

		if (costumes.Count == 0)
		{
			return Costume.None;
		}
		return costumes[Random.Range(0, costumes.Count)];
	}

	private Prize CoinPrize(int coins)
	{
		Prize prize = new Prize();
		prize.m_coinPrize = coins;
		return prize;
	}
}
