/// <summary>
/// Entry point for gameplay stat events; each one is handed on to the achievement system.
/// </summary>
public static class StatSystem
{
	public static void StatEventHappened(StatEvent statEvent, StatMetaData meta = null)
	{
		if (AchievementSystem.instance != null)
		{
			AchievementSystem.instance.StatEventHappened(statEvent, meta);
		}
	}
}
