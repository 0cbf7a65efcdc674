/// <summary>
/// Every costume in the game. Arguments: sprite lookup name, display localisation id, price,
/// pineapples to unlock, shop tab, VO language (empty: the UI language), scene whose completion
/// grants it, and the unlock message's localisation id.
/// </summary>
public enum Costume
{
    [Costume("none", "COSTUME_NONE", 0, 0, CostumeTab.Unloved)]
    None = 0,
    [Costume("bob", "COSTUME_BOB", 0, 0, CostumeTab.Unloved)]
    Tipler,
    [Costume("scarecrow", "COSTUME_SCARECROW", 150, 0, CostumeTab.Unloved)]
    Scarecrow,
    [Costume("astronaut", "COSTUME_ASTRONAUT", 500, 10, CostumeTab.Worthy)]
    Astronaut,
    [Costume("chef", "COSTUME_CHEF", 800, 25, CostumeTab.Worthy, "French")]
    Chef,
    [Costume("snowman", "COSTUME_SNOWMAN", 0, 0, CostumeTab.Worthy, "", "Christmas_3_Lvl3", "UNLOCK_SNOWMAN")]
    Snowman,
    [Costume("wizard", "COSTUME_WIZARD", 2000, 50, CostumeTab.Superior)]
    Wizard,
    [Costume("robot", "COSTUME_ROBOT", 3500, 80, CostumeTab.Superior)]
    Robot,
}
