/// <summary>
/// Things that happen in play and count toward achievements.
/// </summary>
public enum StatEvent
{
    ActivatedSwitchPipe,
    CannonLaunched,
    CharacterCollected,
    CoinCollected,
    CowPipeUsed,
    Died,
    GiftCollected,
    HulkPipeActivated,
    LevelCompleted,
    PineappleCollected,
    ReversePipeActivated,
    SmashedPipe,
    StarCollected,
    TutorialCompleted,
}
