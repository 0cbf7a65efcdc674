/*
 * Builds a lookup from scene name to LevelData out of the Resources/LevelSettings JSON, pairing
 * each scene with the progress GameDataManager has saved for it. It then adds the three gambling
 * scenes with level number 0 and no end scene or music. The other methods rely on LoadDatabase
 * having run, since it sets instance and fills the dictionary. Queries read entries by scene name,
 * group a theme's numbered levels, and total pineapples and stars over every entry, gambling
 * scenes included. Because LevelData is a struct, each update copies an entry, changes the copy
 * and stores it back under the same key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds every playable scene from Resources/LevelSettings with the player's saved progress.
/// The three gambling scenes are listed apart; their end scene is chosen on the gambling screen.
/// </summary>
public class LevelDatabase : MonoBehaviour
{
    /// <summary>
    /// Set only by LoadDatabase, not on Awake, so it stays null until that call.
    /// </summary>
    public static LevelDatabase instance;

    private Dictionary<string, LevelData> m_levels = new Dictionary<string, LevelData>();

    private string m_tropicalGamblingScene;
    private string m_nuclearGamblingScene;
    private string m_hellGamblingScene;

    public string TropicalGamblingScene { get { return m_tropicalGamblingScene; } }
    public string NuclearGamblingScene { get { return m_nuclearGamblingScene; } }
    public string HellGamblingScene { get { return m_hellGamblingScene; } }

    public static Scene ActiveScene()
    {
        return SceneManager.GetActiveScene();
    }

    public static string ActiveSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Reads the level list and each level's saved progress, so GameDataManager must be
    /// initialised first.
    /// </summary>
    public void LoadDatabase()
    {
        instance = this;
        // A fresh dictionary means a second call drops scenes no longer listed and reloads every
        // saved profile.
        m_levels = new Dictionary<string, LevelData>();

        // Resources.Load gives null when the asset is missing, and the next line then throws.
        TextAsset txt = (TextAsset)Resources.Load("LevelSettings");
        JSONNode root = JSON.Parse(txt.text);
        JSONArray levels = root["Levels"] as JSONArray;

        for (int i = 0; i < levels.Count; i++)
        {
            JSONNode level = levels[i];
            // Enum.Parse throws for a name that is not a LevelTheme member, which stops the whole
            // load.
            LevelTheme theme = (LevelTheme)Enum.Parse(typeof(LevelTheme), level["theme"].Value);
            // The invariant culture keeps "0.5" reading as one half on devices whose locale writes
            // decimals with a comma.
            float backgroundYOffset = float.Parse(level["backgroundYOffset"].Value, CultureInfo.InvariantCulture);
            AddLevel(level["scene"].Value, theme, level["levelNumber"].AsInt, level["endLevelScene"].Value, level["bgmTrack"].Value, backgroundYOffset);
        }

        m_tropicalGamblingScene = root["TropicalGamblingScene"].Value;
        m_nuclearGamblingScene = root["NuclearGamblingScene"].Value;
        m_hellGamblingScene = root["HellGamblingScene"].Value;
        // Added after the listed levels, so a scene both listed and named as a gambling scene ends
        // up with these values.
        AddLevel(m_tropicalGamblingScene, LevelTheme.Tropical, 0, string.Empty, string.Empty, 0f);
        AddLevel(m_nuclearGamblingScene, LevelTheme.Nuclear, 0, string.Empty, string.Empty, 0f);
        AddLevel(m_hellGamblingScene, LevelTheme.Hell, 0, string.Empty, string.Empty, 0f);
    }

    private void AddLevel(string scene, LevelTheme theme, int levelNumber, string endLevelScene, string bgmTrack, float backgroundYOffset)
    {
        LevelData.PlayerProfileLevelData profile = GameDataManager.instance.LoadLevelDataForScene(scene);
        // The indexer replaces a scene already present rather than throwing, so the last entry for
        // a scene wins.
        m_levels[scene] = new LevelData(theme, levelNumber, endLevelScene, bgmTrack, backgroundYOffset, profile);
    }

    public bool IsGameplayLevel(Scene scene)
    {
        // True for the gambling scenes as well, since they are in the dictionary.
        return m_levels.ContainsKey(scene.name);
    }

    public LevelData? GetLevelDataForActiveScene()
    {
        return GetLevelDataForScene(ActiveSceneName());
    }

    /// <summary>
    /// Null for a scene that is not in the database.
    /// </summary>
    public LevelData? GetLevelDataForScene(string scene)
    {
        LevelData data;
        if (m_levels.TryGetValue(scene, out data))
        {
            return data;
        }
        return null;
    }

    public void UpdatePlayerProfileLevelDataForScene(string scene, LevelData.PlayerProfileLevelData profile)
    {
        LevelData data;
        if (m_levels.TryGetValue(scene, out data))
        {
            data.PlayerProfileData = profile;
            // data is a copy of the stored struct, so without this write-back the change would be
            // lost.
            m_levels[scene] = data;
        }
    }

    /// <summary>
    /// Level number (1 to N) to scene name for the theme's numbered levels; empty for a theme with
    /// none.
    /// </summary>
    public Dictionary<int, string> GetWorldLevelOrder(LevelTheme theme)
    {
        Dictionary<int, string> order = new Dictionary<int, string>();
        foreach (KeyValuePair<string, LevelData> pair in m_levels)
        {
            if (pair.Value.LevelTheme == theme && pair.Value.LevelNumber > 0)
            {
                // Example: Tropical scenes numbered 1, 2 and 3 give keys 1, 2 and 3 mapped to
                // their scene names, and the gambling scene, numbered 0, is skipped. Two scenes
                // with the same theme and number leave whichever the dictionary enumerates last.
                order[pair.Value.LevelNumber] = pair.Key;
            }
        }
        return order;
    }

    public int GetTotalPineapples()
    {
        int total = 0;
        foreach (LevelData data in m_levels.Values)
        {
            total += data.PlayerProfileData.PineapplesCollected;
        }
        return total;
    }

    /// <summary>
    /// A star is a level completed with no death.
    /// </summary>
    public int GetTotalStars()
    {
        int total = 0;
        foreach (LevelData data in m_levels.Values)
        {
            if (data.PlayerProfileData.LevelCompletedNoDeath)
            {
                ++total;
            }
        }
        return total;
    }

    public void UpdateTropicalGamblingData(string endLevelScene, string bgmTrack)
    {
        UpdateGamblingData(m_tropicalGamblingScene, endLevelScene, bgmTrack);
    }

    public void UpdateNuclearGamblingData(string endLevelScene, string bgmTrack)
    {
        UpdateGamblingData(m_nuclearGamblingScene, endLevelScene, bgmTrack);
    }

    public void UpdateHellGamblingData(string endLevelScene, string bgmTrack)
    {
        UpdateGamblingData(m_hellGamblingScene, endLevelScene, bgmTrack);
    }

    private void UpdateGamblingData(string scene, string endLevelScene, string bgmTrack)
    {
        // Before LoadDatabase the gambling scene fields are null and this indexer throws
        // ArgumentNullException; an unknown name throws KeyNotFoundException.
        LevelData data = m_levels[scene];
        data.EndLevelScene = endLevelScene;
        data.BGMTrack = bgmTrack;
        m_levels[scene] = data;
    }
}
