/// <summary>
/// A level's world. The names are matched in sprite and animator state names through ToString.
/// </summary>
public enum LevelTheme
{
    Default,
    Tropical,
    Nuclear,
    Hell,
    Scifi,
    Christmas,
}
