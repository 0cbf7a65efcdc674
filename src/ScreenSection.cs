/// <summary>
/// The parts of the screen a touch can fall in. None marks a free slot in InputManager.
/// </summary>
public enum ScreenSection
{
    None = 0,
    LeftBottom,
    RightBottom,
}
