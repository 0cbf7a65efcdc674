using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the levels hold beside the run: the intro and the tutorials of the tutorial level, and the
/// first cannon run's tutorial.
/// </summary>
public static partial class LevelScenes
{
    /// <summary>Called by BuildLevel once the layout stands.</summary>
    static void BuildExtras(string sceneName)
    {
        if (sceneName != "Tropical_1_Dim_Lvl1") return;
        BuildTutorials();
        BuildIntro();
    }

    /// <summary>
    /// The tutorials in the order a new player meets them (x before the level's shift): jump at the gap
    /// (x 47), the air jump over it, duck on the pipe after it (66, marked done at 78 even when jumped
    /// over), a jump (96) then a slam in the air onto the coin pipe, on fire on the burn pipe (138), the
    /// cow (the hydrant) puts the fire out (143). Ground zones are 1 wide over the pipe top; air zones
    /// start 2.8 up, above a running hero.
    /// </summary>
    static void BuildTutorials()
    {
        TutorialAt<JumpTutorial>("JumpTutorial", 47f, 1.5f, 1f, "TutorialJump", "Tap the right side to jump!").m_fireTutorialCompleteStatEvent = true;
        TutorialAt<FartTutorial>("FartTutorial", 51f, 4.4f, 2f, "TutorialFart", "Tap again in the air to fart higher!");
        TutorialAt<DuckTutorial>("DuckTutorial", 66f, 1.5f, 1f, "TutorialDuck", "Hold the left side to duck!");
        GameObject duckDone = Root("DuckTutorialDone", 78f, 1.5f);
        Kit.Box(duckDone, 1f, 3f, 0f, 0f, true);
        duckDone.AddComponent<TutorialCompleteCollider>().m_tutorialCompleteString = "TutorialDuck";

        JumpTutorial slamJump = TutorialAt<JumpTutorial>("SlamJumpTutorial", 96f, 1.5f, 1f, "", "Jump on the coin pipe!");
        slamJump.m_saveTutorialComplete = false;
        TutorialAt<SlamTutorial>("SlamTutorial", 98.5f, 4.4f, 3f, "TutorialSlam", "Hold the left side in the air to slam!").m_linkedTutorial = slamJump.gameObject;

        OnFireTutorial fire = TutorialAt<OnFireTutorial>("OnFireTutorial", 138f, 1.5f, 1f, "TutorialOnFire", "You are on fire! Tap.");
        fire.m_firstText = fire.m_enableObjects[0].GetComponentsInChildren<Text>(true)[0];
        fire.m_secondText = Kit.Text(fire.m_enableObjects[0].transform, "OnFireTutorialText2", "Find water before the timer ends! Tap.");
        fire.m_secondText.gameObject.SetActive(false);
        TutorialAt<CowTutorial>("CowTutorial", 143f, 1.5f, 1f, "TutorialCow", "The cow puts the fire out! Tap.");
    }

    /// <summary>A tutorial whose trigger zone (w wide, 3 or 3.2 high, centred at x, y) starts it; its prompt holds the line.</summary>
    static T TutorialAt<T>(string name, float x, float y, float w, string key, string line) where T : Tutorial
    {
        GameObject go = Root(name, x, y);
        T tutorial = go.AddComponent<T>();
        tutorial.m_tutorialSaveKey = key;
        GameObject prompt = Kit.Obj(name + "Prompt", go.transform, 0f, 0f, false);
        Kit.Text(prompt.transform, name + "Text", line);
        tutorial.m_enableObjects = new[] { prompt };
        GameObject zone = Kit.Obj(name + "Zone", go.transform);
        Kit.Box(zone, w, y > 2f ? 3.2f : 3f, 0f, 0f, true);
        zone.AddComponent<TutorialZone>().tutorial = tutorial;
        return tutorial;
    }

    /// <summary>
    /// Called by BuildBonus after its start pipe. The first cannon run holds the bonus tutorial, its
    /// zone (20 high) at the cannon's mouth: it counts taps without stopping the hero, and taps made in
    /// the flight count without jumping.
    /// </summary>
    static void BonusExtras(string sceneName, Transform root)
    {
        if (sceneName != "CannonBonusTropical 3") return;

        GameObject go = Kit.Obj("BonusGameTutorial", root, 14f, 10f);
        BonusGameTutorial tutorial = go.AddComponent<BonusGameTutorial>();
        tutorial.m_tutorialSaveKey = "TutorialBonusGame";
        tutorial.m_enableObjects = new[] { Kit.Obj("BonusGameTutorialPrompt", go.transform, 0f, 0f, false) };
        Kit.Text(tutorial.m_enableObjects[0].transform, "BonusGameTutorialText", "Tap tap tap to jump the boulders!");
        GameObject zone = Kit.Obj("BonusGameTutorialZone", go.transform);
        Kit.Box(zone, 2f, 20f, 0f, 0f, true);
        zone.AddComponent<TutorialZone>().tutorial = tutorial;
    }
}
