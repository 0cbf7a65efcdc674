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
    static int s_errorsShown;

    public static int Main(string[] args)
    {
        string dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "profile");
        Engine.EchoLog = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        Game.Setup(dataPath);
        Engine.Boot(0);
        Engine.Frame(10);
        Console.WriteLine("booted; profile in " + dataPath + "; commands: frames N, hold|release|tap left|right, click NAME, event NAME FUNCTION [ARG], print, quit");
        ShowErrors();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w[0] == "quit") break;
            Console.WriteLine("> " + line);
            Console.WriteLine(Run(w));
            ShowErrors();
        }
        return 0;
    }

    static Vector2 Side(string side)
    {
        return new Vector2(side == "left" ? Screen.width * 0.1f : Screen.width * 0.9f, Screen.height * 0.1f);
    }
    static int Finger(string side) { return side == "left" ? 1 : 2; }

    public static string Run(string[] w)
    {
        switch (w[0])
        {
            case "frames":
                Engine.Frame(w.Length > 1 ? int.Parse(w[1]) : 1);
                return "ran to frame " + Time.frameCount;
            case "hold":
                Engine.Press(Finger(w[1]), Side(w[1]));
                Engine.Frame();
                return "holding " + w[1];
            case "release":
                Engine.Release(Finger(w[1]));
                Engine.Frame();
                return "released " + w[1];
            case "tap":
                Engine.Press(Finger(w[1]), Side(w[1]));
                Engine.Frame();
                Engine.Release(Finger(w[1]));
                Engine.Frame();
                return "tapped " + w[1];
            case "click":
                {
                    GameObject go = GameObject.Find(string.Join(" ", w.Skip(1)));
                    if (go == null) return "no active object named " + string.Join(" ", w.Skip(1));
                    bool done = Engine.Click(go);
                    Engine.Frame();
                    return done ? "clicked " + go.name : go.name + " takes no click";
                }
            case "event":
                {
                    GameObject go = GameObject.Find(w[1]);
                    if (go == null) return "no active object named " + w[1];
                    Engine.AnimationEvent(go, w[2], w.Length > 3 ? w[3] : null);
                    Engine.Frame();
                    return "sent " + w[2] + " to " + go.name;
                }
            case "print":
                return Describe();
            default:
                return "unknown command: " + w[0];
        }
    }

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
        if (LevelDatabase.instance != null && GameDataManager.instance != null && !string.IsNullOrEmpty(GameDataManager.instance.GetLastLevelPlayed()))
        {
            string last = GameDataManager.instance.GetLastLevelPlayed();
            LevelData? data = LevelDatabase.instance.GetLevelDataForScene(last);
            if (data.HasValue)
                s.AppendLine("saved " + last + ": completed " + data.Value.PlayerProfileData.LevelCompleted + ", no-death star " + data.Value.PlayerProfileData.LevelCompletedNoDeath + ", pineapples " + data.Value.PlayerProfileData.PineapplesCollected);
        }
        var screens = Engine.All<Transform>().Select(t => t.gameObject)
            .Where(g => g.activeInHierarchy && (g.name.EndsWith("Screen") || g.name.EndsWith("Menu") || g.name.EndsWith("Popup")))
            .Select(g => g.name).Distinct();
        s.AppendLine("screens: " + string.Join(", ", screens));
        var texts = Engine.All<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.name + "=\"" + t.text + "\"");
        s.Append("texts: " + string.Join(", ", texts));
        return s.ToString();
    }

    static void ShowErrors()
    {
        for (; s_errorsShown < Engine.Errors.Count; s_errorsShown++)
            Console.WriteLine("ERROR in game code: " + Engine.Errors[s_errorsShown].GetType().Name + ": " + Engine.Errors[s_errorsShown].Message);
    }
}
