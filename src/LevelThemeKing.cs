using UnityEngine;

/// <summary>
/// Per-theme look and unlock rules. Background names are prefabs under Resources/Backgrounds/; an
/// empty name means no background.
/// </summary>
public static class LevelThemeKing
{
    public static Color GetBackgroundColor(LevelTheme theme)
    {
        switch (theme)
        {
            case LevelTheme.Tropical:
                return new Color(0.55f, 0.82f, 0.95f);
            case LevelTheme.Nuclear:
                return new Color(0.36f, 0.45f, 0.22f);
            case LevelTheme.Hell:
                return new Color(0.4f, 0.08f, 0.05f);
            case LevelTheme.Scifi:
                return new Color(0.1f, 0.1f, 0.25f);
            case LevelTheme.Christmas:
                return new Color(0.78f, 0.87f, 0.96f);
        }
        return Color.black;
    }

    public static string GetBackgroundPrefab(LevelTheme theme)
    {
        if (theme == LevelTheme.Default)
        {
            return string.Empty;
        }
        return theme.ToString() + "Background";
    }

    public static string GetChaseBackgroundPrefab(LevelTheme theme)
    {
        if (theme == LevelTheme.Default)
        {
            return string.Empty;
        }
        return theme.ToString() + "ChaseBackground";
    }

    /// <summary>
    /// Total pineapples needed before the theme's first level opens.
    /// </summary>
    public static int GetPineapplesToUnlock(LevelTheme theme)
    {
        switch (theme)
        {
            case LevelTheme.Nuclear:
                return 20;
            case LevelTheme.Hell:
                return 50;
        }
        return 0;
    }
}
