/// <summary>
/// One counted condition of an achievement: a stat event that must happen a number of times,
/// optionally only in one theme or only in chase levels. A requirement that is not persistent
/// counts within one level attempt and starts again at each level start.
/// </summary>
public class AchievementRequirement
{
	private StatEvent m_requirementStat;
	private int m_timesRequired;
	private int m_timesHappened;
	private bool m_completed;
	private bool m_persistent;
	// Default matches every theme.
	private LevelTheme m_theme;
	private bool m_chaseLevelOnly;

	public StatEvent RequirementStat { get { return m_requirementStat; } }
	public int TimesHappened { get { return m_timesHappened; } }
	public int TimesRequired { get { return m_timesRequired; } }
	public bool Persistent { get { return m_persistent; } }

	public AchievementRequirement(StatEvent stat, int timesRequired, bool persistent = true, LevelTheme theme = LevelTheme.Default, bool chaseLevelOnly = false)
	{
		m_requirementStat = stat;
		m_timesRequired = timesRequired;
		m_persistent = persistent;
		m_theme = theme;
		m_chaseLevelOnly = chaseLevelOnly;
	}

	/// <summary>
	/// Once reached, a requirement stays completed even after its level count is reset.
	/// </summary>
	public bool RequirementCompleted()
	{
		return m_completed || m_timesHappened >= m_timesRequired;
	}

	public void Load(int timesHappened, bool completed)
	{
		m_timesHappened = timesHappened;
		m_completed = completed;
	}

	/// <summary>
	/// Counts the event when it matches this requirement. Returns true when the count changed.
	/// </summary>
	public bool EventHappened(StatEvent statEvent, StatMetaData meta)
	{
		if (statEvent != m_requirementStat || RequirementCompleted())
		{
			return false;
		}

		if (m_theme != LevelTheme.Default || m_chaseLevelOnly)
		{
			LevelTheme theme = LevelTheme.Default;
			bool chaseLevel = false;
			if (meta is ThemeBoolStatMetaData)
			{
				theme = ((ThemeBoolStatMetaData)meta).m_theme;
				chaseLevel = ((ThemeBoolStatMetaData)meta).m_value;
			}
			else if (meta is BoolStatMetaData)
			{
				chaseLevel = ((BoolStatMetaData)meta).m_value;
			}

			if ((m_theme != LevelTheme.Default && theme != m_theme) || (m_chaseLevelOnly && !chaseLevel))
			{
				return false;
			}
		}

		m_timesHappened++;
		if (m_timesHappened >= m_timesRequired)
		{
			m_completed = true;
		}
		return true;
	}

	/// <summary>
	/// Clears the count of a level-scoped requirement that has not been reached yet.
	/// </summary>
	public bool ResetNonPersistentProgress()
	{
		if (m_persistent || m_completed || m_timesHappened == 0)
		{
			return false;
		}
		m_timesHappened = 0;
		return true;
	}
}
