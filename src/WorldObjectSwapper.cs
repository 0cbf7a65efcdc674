/*
 * Shows only the objects that belong to a level theme. Start looks up the active scene's theme and
 * calls SwapObject, which first deactivates all five arrays and then activates the one for that
 * theme. SwapObject is public, so other code can switch themes later.
 */
using UnityEngine;
using Career.Managers.Data;
using Base.Managers;

public class WorldObjectSwapper : MonoBehaviour {

    public GameObject[] m_tropicalObjs;
    public GameObject[] m_hellObjs;
    public GameObject[] m_nuclearObjs;
    public GameObject[] m_scifiObjs;
    public GameObject[] m_christmasObjs;
    // Use this for initialization
    void Start ()
    {
        LevelData? levelData =  LevelDatabase.instance.GetLevelDataForActiveScene();
        // A scene with no database entry keeps every object as it was set in the scene.
        if(levelData != null)
        {
            SwapObject(levelData.Value.LevelTheme);
        }
	}

    void SetListObjectsActive(GameObject[] array, bool active)
    {
        foreach (var gameObject in array)
        {
            gameObject.SetActive(active);
        }
    }

    void TurnAllOff()
    {
        SetListObjectsActive(m_tropicalObjs, false);
        SetListObjectsActive(m_hellObjs, false);
        SetListObjectsActive(m_nuclearObjs, false);
        SetListObjectsActive(m_scifiObjs, false);
        SetListObjectsActive(m_christmasObjs, false);
    }

    public void SwapObject(LevelTheme theme)
    {
        TurnAllOff();

        switch(theme)
        {
            case LevelTheme.Tropical: SetListObjectsActive(m_tropicalObjs, true); break;
            case LevelTheme.Nuclear: SetListObjectsActive(m_nuclearObjs, true); break;
            case LevelTheme.Hell: SetListObjectsActive(m_hellObjs, true); break;
            case LevelTheme.Scifi: SetListObjectsActive(m_scifiObjs, true); break;
            case LevelTheme.Christmas: SetListObjectsActive(m_christmasObjs, true); break;
            // An unlisted theme is logged and leaves every array off, since TurnAllOff has already
            // run.
            default: Debug.LogError("Error: Theme not implemented in WorldObjectSwapper: "+theme,gameObject); break;
        }     
    }
}
