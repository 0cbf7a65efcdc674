using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The host's part of the game, as Unity's player does it: the build list (boot scene, WorldScreen, then
/// every scene the level data names) and the prefabs the scripts load by path.
/// </summary>
public static class Game
{
    public static void Setup(string dataPath)
    {
        Engine.Reset(dataPath);
        Prefabs.RegisterAll();
        Engine.AddScene("Boot", WorldScenes.BuildBoot);
        Engine.AddScene("WorldScreen", WorldScenes.BuildWorldScreen);
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Resources.Root, "LevelSettings.json"))))
        {
            var endScenes = new System.Collections.Generic.List<string>();
            foreach (JsonElement level in doc.RootElement.GetProperty("Levels").EnumerateArray())
            {
                string scene = level.GetProperty("scene").GetString();
                if (scene == "MiniGame") Engine.AddScene(scene, LevelScenes.BuildMiniGame);
                else Engine.AddScene(scene, () => LevelScenes.BuildLevel(scene));
                string end = level.GetProperty("endLevelScene").GetString();
                if (!string.IsNullOrEmpty(end) && !endScenes.Contains(end)) endScenes.Add(end);
            }
            foreach (string end in endScenes) Engine.AddScene(end, () => LevelScenes.BuildBonus(end));
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                if (p.Name.EndsWith("GamblingScene"))
                {
                    string scene = p.Value.GetString();
                    Engine.AddScene(scene, () => LevelScenes.BuildGambling(scene));
                }
        }
    }
}
