/// <summary>
/// The three shop tabs a costume is listed under.
/// </summary>
public enum CostumeTab
{
    Unloved,
    Worthy,
    Superior,
}
