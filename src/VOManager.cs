/*
 * Plays voice-over clips from Resources, grouped by folder and by the voice language of the
 * player's costume. Awake fills the folder list, and Start loads every folder for the current
 * costume's language into a cache. The cache is rebuilt only when that language changes. Each Play
 * method picks a random clip that avoids the last index used for its category. PlayVO starts the
 * clip when the cooldown has passed or the call forces it, and quietens the music. Update resumes
 * the music once the clip ends. Buy-costume lines are reloaded separately per costume language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class VOManager : MonoBehaviour
{
    public static VOManager instance;

    public AudioSource m_audioSource;

    public string[] m_deathGeneral;
    public string[] m_deathElectric;
    public string[] m_deathFire;
    public string[] m_deathWater;

    public string[] m_cannon;
    public string[] m_levelComplete;
    public string[] m_tapToPlay;
    public string[] m_levelUnlocked;
    public string[] m_general;

    /// <summary>
    /// Folder names used as cache keys; also the candidates for random previews.
    /// </summary>
    List<string> m_folders = new List<string>();

    #region Folder names

    const string CANNON = "Cannon";
    const string DEATH_ELECTRIC = "DeathElectric";
    const string DEATH_FIRE = "DeathFire";
    const string DEATH_GENERAL = "DeathGeneral";
    const string DEATH_WATER = "DeathWater";
    const string GENERAL = "General";
    const string LEVEL_COMPLETE = "LevelComplete";
    const string LEVEL_UNLOCKED = "LevelUnlocked";
    const string TAP_TO_PLAY = "TapToPlay";

    const string BONUS_MONSTER = "BonusMonster";
    const string BUY_COSTUME = "BuyCostume";

    #endregion

    /// <summary>
    /// Maps folder name to its loaded clips for the current language; rebuilt whole on a language
    /// change.
    /// </summary>
    Dictionary<string, AudioClip[]> m_folderClipMapping;
    /// <summary>
    /// Both start empty, so the first load always runs.
    /// </summary>
    string m_currentVOLanguage = string.Empty;
    string m_buyVOLanguage = string.Empty;

    public  bool m_hasQuietedBGM;
    /// <summary>
    /// Starts 20 seconds back so the first VO already clears the 10 second cooldown.
    /// </summary>
    float m_lastVOTime = -20;
    float m_voDelay = 10f;

    /// <summary>
    /// Last clip index per category; -1 means none played yet, so any index is accepted first.
    /// </summary>
    int m_deathLastIndex = -1;
    int m_cannonVOLastIndex = -1;
    int m_levelCompleteLastIndex = -1;
    int m_tapToPlayLastIndex = -1;
    int m_levelUnlockedLastIndex = -1;
    int m_bonusMonsterLastIndex = -1;
    int m_costumeBuyLastIndex = -1;
    int m_generalLastIndex = -1;



    private void Awake()
    {
        instance = this;

        m_folders.Add(CANNON);
        m_folders.Add(DEATH_ELECTRIC);
        m_folders.Add(DEATH_FIRE);
        m_folders.Add(DEATH_GENERAL);
        m_folders.Add(DEATH_WATER);
        m_folders.Add(GENERAL);
        m_folders.Add(LEVEL_COMPLETE);
        m_folders.Add(LEVEL_UNLOCKED);
        m_folders.Add(TAP_TO_PLAY);
        m_folders.Add(BONUS_MONSTER);
        m_folders.Add(BUY_COSTUME);
    }

    private void Start()
    {
        LoadVOForCostume();
    }

    /// <summary>
    /// Scans all costumes for one whose sprite lookup name matches; empty when none matches.
    /// </summary>
    string GetLanguageForCostume(string costumeStr)
    {
        foreach(Costume costume in Enum.GetValues(typeof(Costume)))
        {
            if(CostumeKing.GetSpriteLookupName(costume) == costumeStr)
            {
                return CostumeKing.GetVOLanguage(costume);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Takes a costume and loads the relevant set of audio files from Resources/Audio/
    /// </summary>
    public void LoadVOForCostume(string costume)
    {
        LoadVO(GetLanguageForCostume(costume));
    }

    public void LoadVOForCostume()
    {
        LoadVO(GetLanguageForCostume(GameDataManager.instance.PlayerCostume));
    }

    void LoadVO(string language)
    {


        // An empty costume language falls back to the current UI language.
        if (string.IsNullOrEmpty(language))
        {
            language = LocalisationSystem.m_currentLanguage.ToString();
        }

        // Both Chinese variants share one voice folder.
        if (language.Equals("ChineseSimplified") || language.Equals("ChineseTraditional"))
        {
            language = "Chinese";
        }

        // Same language keeps the existing cache, so repeated calls are cheap.
        if (language != m_currentVOLanguage)
        {
            m_currentVOLanguage = language;
            m_buyVOLanguage = language;
            // Rebuilding includes the buy-costume folder, and the buy language is reset to match.
            m_folderClipMapping = new Dictionary<string, AudioClip[]>();

            for (int i = 0; i < m_folders.Count; i++)
            {
                m_folderClipMapping.Add(m_folders[i], LoadVOFolder(m_folders[i], m_currentVOLanguage));
            }
        }
    }

    void LoadBuyVOForCharacter(Costume costume)
    {
        string lang = GetLanguageForCostume(CostumeKing.GetSpriteLookupName(costume));

        if (string.IsNullOrEmpty(lang))
        {
            lang = LocalisationSystem.m_currentLanguage.ToString();
        }

        if (lang.Equals("ChineseSimplified") || lang.Equals("ChineseTraditional"))
        {
            lang = "Chinese";
        }

        // The buy folder is replaced only when the costume's language differs from the last buy
        // language.
        if (lang != m_buyVOLanguage)
        {
            m_buyVOLanguage = lang;
            if (m_folderClipMapping.ContainsKey(BUY_COSTUME))
            {
                m_folderClipMapping.Remove(BUY_COSTUME);
            }

            m_folderClipMapping.Add(BUY_COSTUME, LoadVOFolder(BUY_COSTUME, lang));
        }

    }

    /// <summary>
    /// Takes a language and folder, and loads the relevant set of audio files from Resources/Audio/
    /// </summary>
    AudioClip[] LoadVOFolder(string folder, string language)
    {
        // Loads every clip under the path, so language Chinese and folder Cannon read
        // Audio/VO/Chinese/Cannon.
        return Resources.LoadAll<AudioClip>("Audio/VO/" + language + "/" + folder);
    }

    #region Play VO

    public void PlayDeathVO(LevelController.DeathType deathtype)
    {
        // Range gives 0 to 9, and only 7, 8 or 9 pass, so 3 deaths in 10 try a line, still subject
        // to the cooldown.
        int chanceForVO = UnityEngine.Random.Range(0, 10);

        if (chanceForVO > 6)
        {
            PlayVO(GetRandomVO(GetListForDeathType(deathtype), m_deathLastIndex, out m_deathLastIndex), false);
        }
    }

    AudioClip[] GetListForDeathType(LevelController.DeathType deathType)
    {
        switch (deathType)
        {
            case LevelController.DeathType.Normal:
                return m_folderClipMapping[DEATH_GENERAL];
            case LevelController.DeathType.Fire:
                return m_folderClipMapping[DEATH_FIRE];
            case LevelController.DeathType.Electric:
                return m_folderClipMapping[DEATH_ELECTRIC];
            case LevelController.DeathType.Water:
                return m_folderClipMapping[DEATH_WATER];
            default:
                return m_folderClipMapping[DEATH_GENERAL];
        }
    }



    /// <summary>
    /// Picks a clip index, returns the clip, and reports the index to store. With no clips it
    /// returns null and index 0.
    /// </summary>
    AudioClip GetRandomVO(AudioClip[] possibleVOs, int lastIndex, out int newIndex)
    {
        int newVO = lastIndex;
        if (possibleVOs.Length > 1)
        {
            // Redraws until the index differs from the last: with 3 clips and last 1, it repeats
            // until 0 or 2; with last -1 the first draw is kept.
            while (newVO == lastIndex)
            {
                newVO = UnityEngine.Random.Range(0, possibleVOs.Length);
            }
        }
        else if (possibleVOs.Length > 0)
        {
            // A single clip is always chosen, even if it was the last one.
            newVO = 0;
        }
        else
        {
            newIndex = 0;
            return null;
        }

        // The stored index only moves when the cooldown has passed; forced plays during the
        // cooldown keep the old index.
        if (CanPlayVO())
        {
            newIndex = newVO;
        }
        else
        {
            newIndex = lastIndex;
        }

        return possibleVOs[newVO];
    }

    public void PlayCannonVO()
    {
        PlayVO(GetRandomVO(m_folderClipMapping[CANNON], m_cannonVOLastIndex, out m_cannonVOLastIndex), true);
    }

    public void PlayLevelCompleteVO()
    {
        PlayVO(GetRandomVO(m_folderClipMapping[LEVEL_COMPLETE], m_levelCompleteLastIndex, out m_levelCompleteLastIndex), true);
    }

    public void PlayTapToPlayVO()
    {
        PlayVO(GetRandomVO(m_folderClipMapping[TAP_TO_PLAY], m_tapToPlayLastIndex, out m_tapToPlayLastIndex), true);
    }

    public void PlayLevelUnlockedVO()
    {
        PlayVO(GetRandomVO(m_folderClipMapping[LEVEL_UNLOCKED], m_levelUnlockedLastIndex, out m_levelUnlockedLastIndex), true);
    }

    public void PlayBonusMonsterGiftVO()
    {
        PlayVO(GetRandomVO(m_folderClipMapping[BONUS_MONSTER], m_bonusMonsterLastIndex, out m_bonusMonsterLastIndex), true);
    }

    public void PlayBuyCostumeVO(Costume costume)
    {
        LoadBuyVOForCharacter(costume);

        PlayVO(GetRandomVO(m_folderClipMapping[BUY_COSTUME], m_costumeBuyLastIndex, out m_costumeBuyLastIndex), true);
    }

    public void PlayGeneralVO()
    {
        // Range gives 0 to 14 and only 14 passes, so 1 call in 15 tries a general line.
        int chanceForVO = UnityEngine.Random.Range(0, 15);

        if (chanceForVO > 13)
        {
            PlayVO(GetRandomVO(m_folderClipMapping[GENERAL], m_generalLastIndex, out m_generalLastIndex), false);
        }
    }

    void PlayVO(AudioClip vo, bool forcePlay = false)
    {
        if (CanPlayVO() || forcePlay)
        {
            // Even a forced play never interrupts a clip already playing, and a null clip plays
            // nothing.
            if (!m_audioSource.isPlaying && vo != null)
            {
				// Music is quietened, and the flag set, only when VO volume is non-zero, so Update
				// only resumes music quietened here.
				if (AudioManager.instance.VOMasterVolume != 0)
				{
					m_hasQuietedBGM = true;
					AudioManager.instance.QuietMusicForVO();
				}
                m_lastVOTime = Time.realtimeSinceStartup;
                m_audioSource.clip = vo;
                m_audioSource.volume = AudioManager.instance.VOMasterVolume;
                m_audioSource.Play();
            }
        }

    }

    public void StopVO()
    {
        m_audioSource.Stop();
    }

    public bool VOPlaying()
    {
        return m_audioSource.isPlaying;
    }

    public void PlayRandomVO()
    {
        // Picks a random folder from the cache, then a random clip in it. An empty folder plays
        // nothing.
        int randomFolder = UnityEngine.Random.Range(0, m_folderClipMapping.Keys.Count);
        List<string> folders = new List<string>(m_folderClipMapping.Keys);
        AudioClip[] vos = m_folderClipMapping[folders[randomFolder]];
        int randomVO = UnityEngine.Random.Range(0, vos.Length);
        if (vos.Length > 0)
        {
            PlayVO(vos[randomVO], true);
        }

    }

    private void Update()
    {
        if (m_hasQuietedBGM)
        {
            // Resumes music when the source has stopped or is missing.
            if (m_audioSource != null && !m_audioSource.isPlaying || m_audioSource == null)
            {
                AudioManager.instance.ResumeMusicAfterVO();
                m_hasQuietedBGM = false;
            }
        }
    }

    /// <summary>
    /// A costume in the current language reuses the loaded clips. Other languages are loaded
    /// straight from Resources without touching the cache, trying random folders until one has
    /// clips; with none, nothing plays.
    /// </summary>
    public void PlayPreviewRandomVO(Costume costume)
    {
        string lang = CostumeKing.GetVOLanguage(costume);
        if (string.IsNullOrEmpty(lang))
        {
            lang = m_currentVOLanguage;
        }

        // Compares the costume's own language, not the fallback, so a costume with no language
        // takes the loading path below with the current language.
        if (CostumeKing.GetVOLanguage(costume) == m_currentVOLanguage)
        {
            PlayRandomVO();
        }
        else
        {
            AudioClip[] previewVOs = null;
            List<string> folders = new List<string>(m_folders);

            // Draws folders without replacement until one yields clips or all are tried.
            while ((previewVOs == null || previewVOs.Length == 0) && folders.Count > 0)
            {
                int folder = UnityEngine.Random.Range(0, folders.Count);
                previewVOs = LoadVOFolder(folders[folder], lang);
                folders.RemoveAt(folder);
            }

            if (previewVOs.Length == 0)
            {
                return;
            }

            PlayVO(previewVOs[UnityEngine.Random.Range(0, previewVOs.Length)], true);
        }
    }
    #endregion

    /// <summary>
    /// Can Play VO if enough time laps since last VO was played
    /// We don't want spamming of VOs
    /// </summary>
    public bool CanPlayVO()
    {
        // True once more than 10 seconds of real time have passed since the last VO started.
        return Time.realtimeSinceStartup - m_lastVOTime > m_voDelay;
    }
}
