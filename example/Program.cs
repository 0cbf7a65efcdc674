/*
 * Drives the game from a console. Main resolves a profile folder, hands it to Game.Setup, boots
 * the engine and runs ten frames, then reads standard input until the input ends or a "quit" line
 * arrives. Each non-blank line that does not start with "#" is split into words and passed to Run.
 * Run turns the first word into engine input, a random seed or a printout, and returns one reply
 * line to echo. Describe and Show build those printouts from live scene objects. ShowErrors runs
 * after boot and after every command, printing only the Engine.Errors entries it has not printed
 * yet.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: boots the game as Unity's player would and reads commands from standard input, one a line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Index of the next Engine.Errors entry to print. It only grows, so each error is printed once
    /// across all calls to ShowErrors.
    /// </summary>
    static int s_errorsShown;

    public static int Main(string[] args)
    {
        // The first argument, or "profile" when none is given, becomes an absolute path: "profile"
        // run from /home/me/game gives /home/me/game/profile.
        string dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "profile");
        // Only the exact value "1" turns echoing on; an unset variable or any other value leaves
        // it off.
        Engine.EchoLog = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        // The order is Setup with the profile path, then Boot, then ten frames, and only then the
        // first prompt and the first error check.
        Game.Setup(dataPath);
        Engine.Boot(0);
        Engine.Frame(10);
        Console.WriteLine("booted; profile in " + dataPath + "; commands: frames N, hold|release|tap left|right, click NAME [N], drag NAME DX, event NAME FUNCTION [ARG], seed N, print, quit");
        ShowErrors();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Trimming comes before both checks, so an indented "#" line is skipped as a comment
            // and a line of only spaces is skipped as blank.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // RemoveEmptyEntries keeps runs of spaces from making empty words, and the trimmed
            // line is non-empty here, so w[0] always exists.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // "quit" is not echoed. Reaching the end of input also leaves the loop, and Main
            // returns 0 either way.
            if (w[0] == "quit") break;
            Console.WriteLine("> " + line);
            Console.WriteLine(Run(w));
            ShowErrors();
        }
        return 0;
    }

    /// <summary>
    /// Gives a touch point a tenth of the way up the screen, near the left or right edge. Any word
    /// other than "left" counts as right. On a 1920x1080 screen, "left" gives (192, 108) and
    /// "right" gives (1728, 108).
    /// </summary>
    static Vector2 Side(string side)
    {
        return new Vector2(side == "left" ? Screen.width * 0.1f : Screen.width * 0.9f, Screen.height * 0.1f);
    }
    /// <summary>
    /// Each side gets its own finger id, so both sides can be held at once and released separately.
    /// </summary>
    static int Finger(string side) { return side == "left" ? 1 : 2; }

    /// <summary>
    /// Arguments are read by position and parsed with int.Parse or float.Parse. A missing or
    /// malformed argument raises an exception out of Run and out of Main's loop, instead of
    /// returning a reply.
    /// </summary>
    public static string Run(string[] w)
    {
        switch (w[0])
        {
            case "frames":
                // "frames" with no count runs one frame. The reply gives Time.frameCount after the
                // run, not the number of frames asked for.
                Engine.Frame(w.Length > 1 ? int.Parse(w[1]) : 1);
                return "ran to frame " + Time.frameCount;
            case "hold":
                // The finger stays down after this frame until a "release" with the same side word
                // lifts it.
                Engine.Press(Finger(w[1]), Side(w[1]));
                Engine.Frame();
                return "holding " + w[1];
            case "release":
                Engine.Release(Finger(w[1]));
                Engine.Frame();
                return "released " + w[1];
            case "tap":
                // The press and the release each get their own frame, so the game sees the finger
                // down for at least one frame.
                Engine.Press(Finger(w[1]), Side(w[1]));
                Engine.Frame();
                Engine.Release(Finger(w[1]));
                Engine.Frame();
                return "tapped " + w[1];
            case "click":
                {
                    // A last word that is a number picks the Nth active object of that name (1 the first).
                    int n = 1;
                    // The number is only looked for when there are at least three words. "click 3"
                    // searches for an object named "3" with n left at 1. "click Play Button 2"
                    // gives n = 2 and the name "Play Button".
                    bool numbered = w.Length > 2 && int.TryParse(w[w.Length - 1], out n);
                    // When numbered, Take drops the trailing number, and the remaining words are
                    // joined back with single spaces.
                    string name = string.Join(" ", w.Skip(1).Take(w.Length - (numbered ? 2 : 1)));
                    GameObject go = FindNth(name, n);
                    if (go == null) return "no active object named " + name + (numbered ? " number " + n : "");
                    // A frame runs whether or not the click was taken. The reply tells the two
                    // cases apart.
                    bool done = Engine.Click(go);
                    Engine.Frame();
                    return done ? "clicked " + go.name + (numbered ? " number " + n : "") : go.name + " takes no click";
                }
            case "drag":
                {
                    // Only w[1] is used as the name, so a drag target cannot have a space in its
                    // name. Unlike click, no frame is run after the drag.
                    GameObject go = GameObject.Find(w[1]);
                    if (go == null) return "no active object named " + w[1];
                    // The invariant culture makes "." the decimal separator whatever the machine's
                    // locale, so "-12.5" parses the same everywhere.
                    bool done = Engine.Drag(go, float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
                    return done ? "dragged " + go.name + " by " + w[2] : go.name + " takes no drag";
                }
            case "event":
                {
                    GameObject go = GameObject.Find(w[1]);
                    if (go == null) return "no active object named " + w[1];
                    // With no fourth word, the event gets a null argument.
                    Engine.AnimationEvent(go, w[2], w.Length > 3 ? w[3] : null);
                    Engine.Frame();
                    return "sent " + w[2] + " to " + go.name;
                }
            case "seed":
                // Reseeding makes the game's later UnityEngine.Random draws repeat for the same N.
                UnityEngine.Random.InitState(int.Parse(w[1]));
                return "random seed " + w[1];
            case "print":
                // Words after "print" are joined back into one object name for Show. A bare
                // "print" gives the scene summary.
                return w.Length > 1 ? Show(string.Join(" ", w.Skip(1))) : Describe();
            default:
                return "unknown command: " + w[0];
        }
    }

    /// <summary>The Nth active object of that name in the order they were made (1 the first), or null.</summary>
    public static GameObject FindNth(string name, int n)
    {
        // ElementAtOrDefault returns null when there are fewer than n matches or when n is below
        // 1.
        return Engine.All<Transform>().Select(t => t.gameObject).Where(g => g.name == name && g.activeInHierarchy).ElementAtOrDefault(n - 1);
    }

    /// <summary>
    /// Each of the first lines appears only when its singleton or the main camera exists. The
    /// screens, texts and sounds lines are always written, even when they list nothing.
    /// </summary>
    public static string Describe()
    {
        var s = new System.Text.StringBuilder();
        s.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        if (LevelController.instance != null)
            s.AppendLine("level state: " + LevelController.instance.LevelState + ", coins this level: " + LevelController.instance.CoinsCollected + ", pineapples: " + LevelController.instance.TotalPineapplesCollected);
        if (TiplerController.instance != null && TiplerController.instance.gameObject.activeInHierarchy)
            s.AppendLine("hero: " + TiplerController.instance.transform.position + " " + TiplerController.instance.State);
        if (Camera.main != null) s.AppendLine("camera: " + Camera.main.transform.position);
        if (GameDataManager.instance != null)
            s.AppendLine("coins: " + GameDataManager.instance.TotalCoins + ", lives: " + GameDataManager.instance.GetLives() + ", costume: " + GameDataManager.instance.PlayerCostume);
        // The saved-progress line needs both singletons and a non-empty last level. A scene that
        // LevelDatabase does not know gives no value, and then no line.
        if (LevelDatabase.instance != null && GameDataManager.instance != null && !string.IsNullOrEmpty(GameDataManager.instance.GetLastLevelPlayed()))
        {
            string last = GameDataManager.instance.GetLastLevelPlayed();
            LevelData? data = LevelDatabase.instance.GetLevelDataForScene(last);
            if (data.HasValue)
                s.AppendLine("saved " + last + ": completed " + data.Value.PlayerProfileData.LevelCompleted + ", no-death star " + data.Value.PlayerProfileData.LevelCompletedNoDeath + ", pineapples " + data.Value.PlayerProfileData.PineapplesCollected);
        }
        // Screens are found by name suffix alone (…Screen, …Menu, …Popup). Distinct prints a name
        // once even when several active objects share it.
        var screens = Engine.All<Transform>().Select(t => t.gameObject)
            .Where(g => g.activeInHierarchy && (g.name.EndsWith("Screen") || g.name.EndsWith("Menu") || g.name.EndsWith("Popup")))
            .Select(g => g.name).Distinct();
        s.AppendLine("screens: " + string.Join(", ", screens));
        // Only active, enabled texts with non-empty content are listed, each as name="content".
        var texts = Engine.All<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.name + "=\"" + t.text + "\"");
        s.AppendLine("texts: " + string.Join(", ", texts));
        // "0.##" drops trailing zeros: a volume of 0.5 prints "0.5", 1 prints "1" and 0.333 prints
        // "0.33".
        var sounds = Engine.All<AudioSource>().Where(a => a.isPlaying).Select(a => a.name + "=" + a.clip.name + " (" + a.volume.ToString("0.##") + ")");
        s.Append("sounds: " + string.Join(", ", sounds));
        return s.ToString();
    }

    /// <summary>One object: position, turn, active children, and what its renderers and animators hold.</summary>
    static string Show(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) return "no active object named " + name;
        // The z angle is rounded to a whole degree, so 89.6 prints "90".
        var s = new System.Text.StringBuilder(go.name + ": at " + go.transform.position + ", turned " + go.transform.eulerAngles.z.ToString("0"));
        // Only direct children are listed, judged by their own active flag rather than their
        // parents'. Three active children named "Coin" print as "Coin x3".
        var children = go.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).GroupBy(c => c.name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
        s.Append("; active children: " + string.Join(", ", children));
        // The order of the type checks matters. SpriteRenderer and LineRenderer are matched before
        // the general Renderer branch, MeshRenderer is left out of it, and each component matches
        // at most one branch.
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is SpriteRenderer sr) s.Append("; sprite " + (sr.sprite == null ? "none" : sr.sprite.name) + (sr.enabled ? "" : " (off)") + " alpha " + sr.color.a.ToString("0.00"));
            else if (c is LineRenderer lr) s.Append("; line " + lr.GetPosition(0) + " to " + lr.GetPosition(1));
            else if (c is Renderer r && !(c is MeshRenderer)) s.Append("; drawn in layer " + r.sortingLayerName + " order " + r.sortingOrder);
            else if (c is Animator a) s.Append("; animator " + (a.enabled ? "on" : "off") + (Engine.AnimatorState(a) == "" ? "" : " in " + Engine.AnimatorState(a)) + " at " + a.GetCurrentAnimatorStateInfo(0).normalizedTime.ToString("0.00"));
            else if (c is ParticleSprites ps) s.Append("; mesh sprite " + ps.sprite.name);
        }
        return s.ToString();
    }

    static void ShowErrors()
    {
        // Starts from where the last call stopped, so errors logged between commands are printed
        // exactly once and in order.
        for (; s_errorsShown < Engine.Errors.Count; s_errorsShown++)
            Console.WriteLine("ERROR in game code: " + Engine.Errors[s_errorsShown].GetType().Name + ": " + Engine.Errors[s_errorsShown].Message);
    }
}
