/*
 * Defines the achievements in Awake, then loads their saved state from GameDataManager the first
 * time a stat event or level reset arrives, with m_loaded making that load run once. Each stat
 * event is offered to every requirement of each achievement not yet completed, and any requirement
 * whose count changed is saved at once. UpdateAchievement then marks the achievement completed and
 * sends a whole-percent progress report to SocialManager when the percentage has risen. At level
 * start, the reset pass clears level-scoped counts and saves the cleared ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on the PersistentScripts prefab. Holds the achievements, counts stat events into their
/// requirements, saves every change to the profile and reports progress to the social platform
/// as a percentage.
/// </summary>
public class AchievementSystem : MonoBehaviour
{
	public static AchievementSystem instance;

	private class Achievement
	{
		public string m_id;
		public string m_category;
		public AchievementRequirement[] m_requirements;
		public bool m_completed;
		/// <summary>
		/// Last percentage sent to the social platform, or the progress found at load;
		/// UpdateAchievement reports only values above it.
		/// </summary>
		public int m_reportedProgress;

		public Achievement(string id, string category, params AchievementRequirement[] requirements)
		{
			m_id = id;
			m_category = category;
			m_requirements = requirements;
		}

		/// <summary>
		/// Whole percent of all required counts reached, for example 30 of 100 coins gives 30.
		/// </summary>
		public int Progress()
		{
			int happened = 0;
			int required = 0;
			for (int i = 0; i < m_requirements.Length; i++)
			{
				required += m_requirements[i].TimesRequired;
				// A completed requirement counts as exactly TimesRequired whatever its stored
				// count. For pipe master with counts 10, 10, 3 and 0, happened is 23 of 40 and the
				// result is 2300 / 40 = 57.
				happened += m_requirements[i].RequirementCompleted() ? m_requirements[i].TimesRequired : m_requirements[i].TimesHappened;
			}
			// Integer division rounds down, so 99.9% reports as 99; an achievement with no
			// requirements counts as 100.
			return required > 0 ? (happened * 100) / required : 100;
		}
	}

	private List<Achievement> m_achievements = new List<Achievement>();
	private bool m_loaded;

	void Awake()
	{
		instance = this;

		// The ids are the keys for GameDataManager saves and the ids reported to SocialManager.
		m_achievements.Add(new Achievement("achievement_first_flush", "Tutorial",
			new AchievementRequirement(StatEvent.TutorialCompleted, 1)));
		m_achievements.Add(new Achievement("achievement_coin_hoarder", "Coins",
			new AchievementRequirement(StatEvent.CoinCollected, 1000)));
		// Not persistent, so the 100 coins must all come within one level attempt.
		m_achievements.Add(new Achievement("achievement_coin_rush", "Coins",
			new AchievementRequirement(StatEvent.CoinCollected, 100, false)));
		m_achievements.Add(new Achievement("achievement_pipe_smasher", "Pipes",
			new AchievementRequirement(StatEvent.SmashedPipe, 50)));
		m_achievements.Add(new Achievement("achievement_pipe_master", "Pipes",
			new AchievementRequirement(StatEvent.ActivatedSwitchPipe, 10),
			new AchievementRequirement(StatEvent.ReversePipeActivated, 10),
			new AchievementRequirement(StatEvent.HulkPipeActivated, 10),
			new AchievementRequirement(StatEvent.CowPipeUsed, 10)));
		m_achievements.Add(new Achievement("achievement_human_cannonball", "Bonus",
			new AchievementRequirement(StatEvent.CannonLaunched, 10),
			new AchievementRequirement(StatEvent.GiftCollected, 10)));
		// These three share PineappleCollected and differ only by theme, so one event counts
		// toward at most the achievement whose theme matches the event's meta.
		m_achievements.Add(new Achievement("achievement_tropical_pineapples", "Pineapples",
			new AchievementRequirement(StatEvent.PineappleCollected, 42, true, LevelTheme.Tropical)));
		m_achievements.Add(new Achievement("achievement_nuclear_pineapples", "Pineapples",
			new AchievementRequirement(StatEvent.PineappleCollected, 42, true, LevelTheme.Nuclear)));
		m_achievements.Add(new Achievement("achievement_hell_pineapples", "Pineapples",
			new AchievementRequirement(StatEvent.PineappleCollected, 42, true, LevelTheme.Hell)));
		m_achievements.Add(new Achievement("achievement_star_collector", "Stars",
			new AchievementRequirement(StatEvent.StarCollected, 42)));
		m_achievements.Add(new Achievement("achievement_world_tour", "Levels",
			new AchievementRequirement(StatEvent.LevelCompleted, 42)));
		// Default theme matches any theme; the last argument counts a completion only when the
		// meta's bool marks a chase level.
		m_achievements.Add(new Achievement("achievement_outrun_the_flood", "Levels",
			new AchievementRequirement(StatEvent.LevelCompleted, 5, true, LevelTheme.Default, true)));
		m_achievements.Add(new Achievement("achievement_wardrobe", "Costumes",
			new AchievementRequirement(StatEvent.CharacterCollected, 5)));
		m_achievements.Add(new Achievement("achievement_never_give_up", "Deaths",
			new AchievementRequirement(StatEvent.Died, 100)));
	}

	/// <summary>
	/// Loaded on first use rather than in Awake, because GameDataManager.instance is set in an
	/// Awake on the same prefab.
	/// </summary>
	private void LoadAchievements()
	{
		for (int i = 0; i < m_achievements.Count; i++)
		{
			Achievement achievement = m_achievements[i];
			achievement.m_completed = GameDataManager.instance.GetAchievementCompleted(achievement.m_id);
			for (int r = 0; r < achievement.m_requirements.Length; r++)
			{
				AchievementRequirement requirement = achievement.m_requirements[r];
				int timesHappened;
				bool completed;
				// Each requirement's record is looked up by achievement id, category and the
				// stat's enum name.
				GameDataManager.instance.GetRequirementData(achievement.m_id, achievement.m_category, requirement.RequirementStat.ToString(), out timesHappened, out completed);
				requirement.Load(timesHappened, completed);
			}
			// Starting from the loaded value means that after a restart a report goes out only
			// when progress rises further.
			achievement.m_reportedProgress = achievement.Progress();
		}
		m_loaded = true;
	}

	public void StatEventHappened(StatEvent statEvent, StatMetaData meta)
	{
		if (!m_loaded)
		{
			LoadAchievements();
		}

		for (int i = 0; i < m_achievements.Count; i++)
		{
			Achievement achievement = m_achievements[i];
			// Completed achievements take no more counts, so their requirements stay as saved.
			if (achievement.m_completed)
			{
				continue;
			}

			bool changed = false;
			for (int r = 0; r < achievement.m_requirements.Length; r++)
			{
				if (achievement.m_requirements[r].EventHappened(statEvent, meta))
				{
					// Saved per change rather than in a batch, so progress is stored even if the
					// game stops right after.
					GameDataManager.instance.SaveRequirement(achievement.m_id, achievement.m_category, achievement.m_requirements[r]);
					changed = true;
				}
			}

			if (changed)
			{
				UpdateAchievement(achievement);
			}
		}
	}

	/// <summary>
	/// Marks the achievement completed once every requirement is, and reports progress whenever
	/// the whole percentage rises.
	/// </summary>
	private void UpdateAchievement(Achievement achievement)
	{
		bool allCompleted = true;
		for (int r = 0; r < achievement.m_requirements.Length; r++)
		{
			if (!achievement.m_requirements[r].RequirementCompleted())
			{
				allCompleted = false;
			}
		}

		if (allCompleted)
		{
			achievement.m_completed = true;
			GameDataManager.instance.SetAchievementCompleted(achievement.m_id);
		}

		int progress = achievement.Progress();
		// With 1000 coins, the tenth coin brings progress to 1 and is reported; coins 11 to 19
		// still give 1 and send nothing.
		if (progress > achievement.m_reportedProgress)
		{
			achievement.m_reportedProgress = progress;
			// Copied into locals so the callback logs the values of this report.
			string id = achievement.m_id;
			SocialManager.ReportAchievementProgress(id, progress, (bool success) =>
			{
				Debug.Log("Achievement progress " + id + " " + progress + "%: " + (success ? "reported" : "not reported"));
			});
		}
	}

	/// <summary>
	/// Called at each level start and full restart: counts kept within one level go back to 0.
	/// </summary>
	public void ResetNonPersistentAchievementProgress()
	{
		if (!m_loaded)
		{
			LoadAchievements();
		}

		for (int i = 0; i < m_achievements.Count; i++)
		{
			Achievement achievement = m_achievements[i];
			for (int r = 0; r < achievement.m_requirements.Length; r++)
			{
				// Only requirements whose count was actually cleared are written back.
				if (achievement.m_requirements[r].ResetNonPersistentProgress())
				{
					GameDataManager.instance.SaveRequirement(achievement.m_id, achievement.m_category, achievement.m_requirements[r]);
				}
			}
		}
	}
}
