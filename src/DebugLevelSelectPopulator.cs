/*
 * Builds a debug level list. It reads the "Levels" array from the LevelSettings JSON resource and,
 * for each entry, spawns an icon under m_contentChild whose DebugLoadScene loads that entry's
 * scene. Saved progress from LevelDatabase turns the icon's pineapple images fully opaque, one per
 * pineapple collected.
 */
using Career.Data.Levels;
using SimpleJSON;
using UnityEngine;

public class DebugLevelSelectPopulator : MonoBehaviour
{
    public GameObject m_levelSelectIconPrefab;
    public GameObject m_contentChild;

    private void Start()
    {
        //Load world level data
        TextAsset txt = (TextAsset)Resources.Load("LevelSettings");
        var levelSettings = JSON.Parse(txt.text);
        var dataArray = levelSettings["Levels"] as JSONArray;

        for (int i = 0; i < dataArray.Count; i++)
        {
            string key = dataArray[i]["scene"];
            GameObject go = Instantiate(m_levelSelectIconPrefab);
            go.transform.position = Vector3.zero;
            go.transform.SetParent(m_contentChild.transform);
            // SetParent keeps the world transform by default, so local scale is reset to 1 here to
            // undo any parent scaling.
            go.transform.localScale = new Vector3(1, 1, 1);

            DebugLoadScene dls = go.GetComponent<DebugLoadScene>();
            dls.m_sceneToLoad = key;
            dls.m_text.text = key;

            //progress check
            LevelData? levelData = LevelDatabase.instance.GetLevelDataForScene(key);
            if(levelData!=null)
            {
                Color c = dls.m_pineapple1.color;
                c.a = 1;
                // The thresholds are cumulative: with 2 collected, the first two images become
                // opaque and the third keeps the prefab's alpha.
                if (levelData.Value.PlayerProfileData.PineapplesCollected >= 1)
                {               
                    dls.m_pineapple1.color = c;
                }
                if (levelData.Value.PlayerProfileData.PineapplesCollected >= 2)
                {
                    c = dls.m_pineapple2.color;
                    c.a = 1;
                    dls.m_pineapple2.color = c;
                }
                if (levelData.Value.PlayerProfileData.PineapplesCollected >= 3)
                {
                    c = dls.m_pineapple3.color;
                    c.a = 1;
                    dls.m_pineapple3.color = c;
                }
            }
        }
    }
}
