/// <summary>
/// Extra detail handed to StatSystem with a stat event.
/// </summary>
public class StatMetaData
{
}

/// <summary>
/// A count, such as the level's death count.
/// </summary>
public class IntStatMetaData : StatMetaData
{
    public int m_value;

    public IntStatMetaData(int value)
    {
        m_value = value;
    }
}

/// <summary>
/// A flag, such as whether the level was a chase level.
/// </summary>
public class BoolStatMetaData : StatMetaData
{
    public bool m_value;

    public BoolStatMetaData(bool value)
    {
        m_value = value;
    }
}

/// <summary>
/// The level's theme and a flag, such as whether the level was a chase level.
/// </summary>
public class ThemeBoolStatMetaData : StatMetaData
{
    public LevelTheme m_theme;
    public bool m_value;

    public ThemeBoolStatMetaData(LevelTheme theme, bool value)
    {
        m_theme = theme;
        m_value = value;
    }
}
