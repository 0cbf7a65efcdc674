/*
 * Holds objects that live for the whole session. Awake publishes the static instance, keeps the
 * object across scene loads, creates the localisation system, then initialises game data before
 * loading the level database.
 */
using UnityEngine;

public class PersistentScripts : MonoBehaviour 
{
	private static PersistentScripts m_instance;
	public static PersistentScripts instance { get { return m_instance; } }

	LocalisationSystem m_localisationSystem;
    public LevelDatabase m_levelDatabase;
    public GameDataManager m_gameDataManager;

    public GameObject m_loadingScreen;

	void Awake () 
	{
		m_instance = this;
		// Keeps this object and its children alive when a new scene loads.
		DontDestroyOnLoad(this.gameObject);
		m_localisationSystem = new LocalisationSystem();
        // Game data is initialised before the level database loads.
        m_gameDataManager.Initialize();
        m_levelDatabase.LoadDatabase();
	}
	
}
