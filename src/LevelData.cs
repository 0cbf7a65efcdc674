/// <summary>
/// One level as LevelSettings lists it, with the player's saved progress for it. An EndLevelScene of
/// "NormalFinish" ends the level with no bonus run.
/// </summary>
public struct LevelData
{
    /// <summary>
    /// The saved progress of one level.
    /// </summary>
    public struct PlayerProfileLevelData
    {
        /// <summary>
        /// Which of the level's three pineapples have been picked up; read-only after construction,
        /// so changing one means building a new struct.
        /// </summary>
        private bool m_pineapple1Collected;
        private bool m_pineapple2Collected;
        private bool m_pineapple3Collected;
        /// <summary>
        /// Kept apart from the three flags, and nothing here derives it from them.
        /// LevelDatabase.GetTotalPineapples adds this value over every scene.
        /// </summary>
        private int m_pineapplesCollected;
        private bool m_levelCompleted;
        /// <summary>
        /// LevelDatabase.GetTotalStars counts one star for each level with this set.
        /// </summary>
        private bool m_levelCompletedNoDeath;

        public PlayerProfileLevelData(bool pineapple1Collected, bool pineapple2Collected, bool pineapple3Collected, int pineapplesCollected, bool levelCompleted, bool levelCompletedNoDeath)
        {
            m_pineapple1Collected = pineapple1Collected;
            m_pineapple2Collected = pineapple2Collected;
            m_pineapple3Collected = pineapple3Collected;
            m_pineapplesCollected = pineapplesCollected;
            m_levelCompleted = levelCompleted;
            m_levelCompletedNoDeath = levelCompletedNoDeath;
        }

        public bool Pineapple1Collected { get { return m_pineapple1Collected; } }
        public bool Pineapple2Collected { get { return m_pineapple2Collected; } }
        public bool Pineapple3Collected { get { return m_pineapple3Collected; } }

        public int PineapplesCollected
        {
            get { return m_pineapplesCollected; }
            set { m_pineapplesCollected = value; }
        }

        public bool LevelCompleted
        {
            get { return m_levelCompleted; }
            set { m_levelCompleted = value; }
        }

        public bool LevelCompletedNoDeath
        {
            get { return m_levelCompletedNoDeath; }
            set { m_levelCompletedNoDeath = value; }
        }
    }

    private LevelTheme m_levelTheme;
    /// <summary>
    /// 0 for the gambling scenes, which keeps them out of LevelDatabase.GetWorldLevelOrder; listed
    /// levels take their number from LevelSettings.
    /// </summary>
    private int m_levelNumber;
    /// <summary>
    /// Empty for the three gambling scenes until LevelDatabase.UpdateGamblingData sets it along
    /// with BGMTrack.
    /// </summary>
    private string m_endLevelScene;
    private string m_bgmTrack;
    /// <summary>
    /// Read from LevelSettings with the invariant culture; 0 for the gambling scenes.
    /// </summary>
    private float m_backgroundYOffset;
    private PlayerProfileLevelData m_playerProfileData;

    public LevelData(LevelTheme levelTheme, int levelNumber, string endLevelScene, string bgmTrack, float backgroundYOffset, PlayerProfileLevelData playerProfileData)
    {
        m_levelTheme = levelTheme;
        m_levelNumber = levelNumber;
        m_endLevelScene = endLevelScene;
        m_bgmTrack = bgmTrack;
        m_backgroundYOffset = backgroundYOffset;
        m_playerProfileData = playerProfileData;
    }

    public LevelTheme LevelTheme { get { return m_levelTheme; } }
    public int LevelNumber { get { return m_levelNumber; } }
    public float BackgroundYOffset { get { return m_backgroundYOffset; } }

    public string EndLevelScene
    {
        get { return m_endLevelScene; }
        set { m_endLevelScene = value; }
    }

    public string BGMTrack
    {
        get { return m_bgmTrack; }
        set { m_bgmTrack = value; }
    }

    /// <summary>
    /// LevelData is a struct, so the value read here is a copy. Changing it, or changing a
    /// LevelData taken from a dictionary, alters nothing until it is assigned back, as
    /// LevelDatabase does.
    /// </summary>
    public PlayerProfileLevelData PlayerProfileData
    {
        get { return m_playerProfileData; }
        set { m_playerProfileData = value; }
    }
}
