/*
 * Sets up every level slot of one world screen from the database's level order for that world.
 * Each level number maps to slot index number - 1. A slot unlocks when the previous level is
 * completed, but the first level of any world other than Tropical needs the previous world's final
 * level completed plus enough total pineapples. Runs on enable when m_setupOnEnable is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelSelectSetup : MonoBehaviour
{
    public LevelTheme m_worldTheme;
    public LevelTheme m_previousWorldTheme;

    public LevelItem[] m_levelItems;

    public bool m_setupOnEnable;

    public void Setup()
    {
        Dictionary<int, string> levelOrder = LevelDatabase.instance.GetWorldLevelOrder(m_worldTheme);
        Dictionary<int, string> previousLevelOrder = LevelDatabase.instance.GetWorldLevelOrder(m_previousWorldTheme);
        PreLevelBar preLevelBar = FindObjectOfType<PreLevelBar>();
        if (levelOrder != null)
        {
            foreach(KeyValuePair<int, string> pair in levelOrder)
            {
                // Level numbers start at 1, so level 3 goes in slot index 2; a number beyond the
                // slot array is logged and skipped.
                if ((pair.Key - 1) < m_levelItems.Length)
                {
                    LevelItem currentItem = m_levelItems[pair.Key - 1];
                    currentItem.m_sceneName = pair.Value;

                    bool unlocked = false;
                    bool hasEnoughPineapples = true;

                    // Tropical's level 1 has no previous level, so it stays false here and opens
                    // only through the slot's m_unlockedByDefault.
                    if (pair.Key == 1
                        && m_worldTheme != LevelTheme.Tropical)
                    {
                        // The previous world's final level is taken as the key equal to the entry
                        // count, for example key 10 for 10 levels; this holds only if levels are
                        // numbered 1 to N without gaps.
                        if (previousLevelOrder.ContainsKey(previousLevelOrder.Keys.Count))
                        {
                            string finalLevelName = previousLevelOrder[previousLevelOrder.Keys.Count];
                            LevelData? levelData = LevelDatabase.instance.GetLevelDataForScene(finalLevelName);
                            if (levelData.HasValue)
                            {
                                unlocked = levelData.Value.PlayerProfileData.LevelCompleted;
                            }

                            LevelData? currentLevelData = LevelDatabase.instance.GetLevelDataForScene(currentItem.m_sceneName);
                            if (currentLevelData.HasValue)
                            {
                                // Pineapples default to enough, so only a world's first level can
                                // be held back by the pineapple threshold.
                                hasEnoughPineapples = (LevelDatabase.instance.GetTotalPineapples() >= LevelThemeKing.GetPineapplesToUnlock(currentLevelData.Value.LevelTheme));
                            }
                        }
                        else
                        {
                            Debug.LogError("Error - Theme: " + m_previousWorldTheme.ToString() + " has incorrect level number order. Is there a level missing?");
                        }
                    }
                    else
                    {
                        if (levelOrder.ContainsKey(pair.Key - 1))
                        {
                            LevelData? levelData = LevelDatabase.instance.GetLevelDataForScene(levelOrder[pair.Key - 1]);
                            if (levelData.HasValue)
                            {
                                unlocked = levelData.Value.PlayerProfileData.LevelCompleted;
                            }
                        }
                    }

                    currentItem.Setup(unlocked && hasEnoughPineapples, preLevelBar);

                    // The first time per theme that a world is reached without enough pineapples,
                    // the view scrolls right, and the theme is marked so this happens only once.
                    if (unlocked && !hasEnoughPineapples)
                    {
                        if (!GameDataManager.instance.GetShownLockedScreenForTheme(currentItem.LevelData.Value.LevelTheme))
                        {
                            GameDataManager.instance.SetShownLockedScreenForTheme(currentItem.LevelData.Value.LevelTheme);
                            WorldScrollViewSnapper snapper = FindObjectOfType<WorldScrollViewSnapper>();
                            if(snapper != null)
                            {
                                snapper.RightArrowClicked();
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("Error: Level set to too high level number! Level number cannont be higher than the number of level slots on the world screen! Level: " + pair.Value);
                }
            }
        }
    }

    private void OnEnable()
    {
        if (m_setupOnEnable)
        {
            Setup();
        }
    }
}
