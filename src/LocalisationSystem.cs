/*
 * Lazily creates one shared object that, on first access, reads a comma-separated localisation
 * table and a JSON language list from Resources, then voice-over clips, and serves text and audio
 * by key. The table's header row picks the column whose name matches the device's system language;
 * when none matches, column 1 is used. The JSON entry for the resolved language sets the static
 * font and right-to-left flag. Unknown keys are logged and answered with a placeholder string or a
 * null clip, not an exception.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using SimpleJSON;

public class LocalisationSystem
{

    /// <summary>
    /// Language assumed when no header column matches the system language.
    /// </summary>
    public static SystemLanguage m_defaultLanguage = SystemLanguage.English;
    /// <summary>
    /// Backing field for Instance; stays null until the first get.
    /// </summary>
    private static LocalisationSystem m_localisationSystem;
   
    public static int m_testMode;

    /// <summary>
    /// Set during text loading and read afterwards by the audio and language-data loaders.
    /// </summary>
    public static SystemLanguage m_currentLanguage;

    /// <summary>
    /// Stays null if no JSON entry matches the current language, so callers check it before use.
    /// </summary>
    public static Font m_font;

    public static bool m_RightToLeft;

    private Dictionary<string, string> m_localisationLookup = new Dictionary<string, string>();
    private Dictionary<string, AudioClip> m_localisationAudioLookup = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Characters trimmed from both ends of each parsed field; whitespace is not trimmed.
    /// </summary>
    private char[] removeList = { '"' };

    /// <summary>
    /// All Resources loading happens here, so the first Instance access bears the whole load cost.
    /// </summary>
    public LocalisationSystem()
    {
        LoadData();
    }

    public static LocalisationSystem Instance
    {
        get {

            if( m_localisationSystem == null)
            {
                m_localisationSystem = new LocalisationSystem();
            }
            return m_localisationSystem; 
        }
    }

    private void LoadData()
    {
        // Text must load first: it resolves m_currentLanguage, which picks the audio folder.
        LoadTextData();
        LoadAudioData();
    }

    private void LoadTextData()
    {
        TextAsset localisationText = (TextAsset)Resources.Load("Localisation/Localisations");
        // Splits on the newline character only; a trailing '\r' from Windows line endings is
        // removed per row below.
        string[] lines = localisationText.text.Split("\n"[0]);

        // The header is split on every comma, not through ParseLineData, so header names must not
        // hold quoted commas. Column 0 holds the keys.
        string[] headerColumns = lines[0].Trim().Split(","[0]);

        int currentLanguageIndex = 1;

        m_currentLanguage = Application.systemLanguage;

        // The enum name lower-cased, e.g. French becomes "french", compared with lower-cased
        // header names.
        string currentLangCode = m_currentLanguage.ToString().ToLower();

        bool foundCurrentLanguage = false;

        for (int i = 0; i < headerColumns.Length; i++)
        {
            string columnName = headerColumns[i].ToLower();
            if (columnName.Equals(currentLangCode))
            {
                currentLanguageIndex = i;
                foundCurrentLanguage = true;
                break;
            }
        }

        // The column index is left at 1 here, so text comes from column 1 while font and audio
        // follow the English setting.
        if(!foundCurrentLanguage)
        {
            Debug.LogErrorFormat("Error: No localisation language found for langauge {0}. Defaulting to English", currentLangCode);
            m_currentLanguage = m_defaultLanguage;
        }

        for (int i = 1; i < lines.Length; i++) // Start @ 1 as we want to ignore the header
        {
            List<string> parsedData = ParseLineData(lines[i].TrimEnd('\r'));
            // A blank row yields no fields and a key-only row yields one, so both are skipped.
            if (parsedData.Count > 1)
            {
                string key = parsedData[0];
                // Rows shorter than the chosen column give an empty value, which becomes the
                // marker below.
                string value = currentLanguageIndex < parsedData.Count ? parsedData[currentLanguageIndex] : string.Empty;
                // Empty or missing cells become MISSING_LOCALISATION, so GetText never finds an
                // empty stored value.
                if(string.IsNullOrEmpty(value))
                {
                    value = "MISSING_LOCALISATION";
                }
                // The first row with a key wins; later duplicates are logged and dropped.
                if (!m_localisationLookup.ContainsKey(key))
                {
                    m_localisationLookup.Add(key, value);
                }
                else
                {
                    Debug.LogErrorFormat("ERROR: Multiple key {0} was loaded into localisation system. Each localisation Key must be unique!", key);
                }
            }
        }

        // Runs after m_currentLanguage is settled, so the fallback language's font is picked.
        LoadLanguageData();
    }

    private void LoadLanguageData()
    {
        TextAsset languageData = (TextAsset)Resources.Load("Localisation/LanguageData");

        JSONNode languages = JSON.Parse(languageData.text);

        JSONArray langArray = languages["Languages"] as JSONArray;
        for (int i = 0; i < langArray.Count; i++)
        {
            string langName = langArray[i]["Name"];
            string currentLangCode = m_currentLanguage.ToString().ToLower();
            // If several entries match, the last one's settings remain.
            if (langName.ToLower().Equals(currentLangCode))
            {
                m_font = Resources.Load(langArray[i]["FontResourcePath"]) as Font;
                // bool.Parse throws on anything but true or false, ignoring case.
                m_RightToLeft = bool.Parse(langArray[i]["RightToLeft"]);
                    
            }
        }
        
    }

    private void LoadAudioData()
    {
        // Loads from a folder named by the enum, e.g. Audio/VO/English; each clip's name becomes
        // its key, and the first clip with a name wins.
        AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio/VO/" + m_currentLanguage.ToString());
        foreach (AudioClip clip in clips)
        {
            if (m_localisationAudioLookup.ContainsKey(clip.name))
            {
                Debug.LogError("Error: Multiple VO clips with same name: " + clip.name);
            }
            else
            {
                m_localisationAudioLookup.Add(clip.name, clip);
            }
        }
    }

    /// <summary>
    /// Splits one row on commas outside double quotes and strips quote marks from each field's
    /// ends. For a,"b,c",d the result is a, b,c and d; a row ending in a comma ends in an empty field.
    /// </summary>
    private List<string> ParseLineData(string input)
    {
        List<string> parsedOutput = new List<string>();

        int currIndex = 0;
        bool insideQuote = false;
        for (int i = 0; i < input.Length; i++)
        {
            if (input[i] == '"')
            {
                // A quote toggles the state, so commas between a pair of quotes stay inside the
                // field.
                insideQuote = !insideQuote;
            }
            bool isLastChar = (i == input.Length - 1);
            if (input[i] == ',' && !insideQuote)
            {
                parsedOutput.Add( input.Substring(currIndex, i - currIndex ).Trim(removeList) );
                currIndex = i + 1;
            }
            // Flushes the last field; when the row ends in a comma this adds an empty string. An
            // empty input adds nothing.
            if (isLastChar)
            {
                parsedOutput.Add(input.Substring(currIndex).Trim(removeList));
            }
        }
        return parsedOutput;
    }
    
    public string GetText( string localisationID )
    {
        string currentText = "NO TEXT FOUND";

        string outText;
        if( !m_localisationLookup.TryGetValue(localisationID, out outText) )
        {
            Debug.LogErrorFormat("ERROR: Tried to get value for non existant localisation ID {0}", localisationID);
        }

        // A missing key leaves outText null, so the placeholder is returned.
        if(!string.IsNullOrEmpty(outText))
        {
            currentText = outText;
        }

        return currentText;
    }

    public AudioClip GetClip( string clipName )
    {
        AudioClip audio;

        if (!m_localisationAudioLookup.TryGetValue(clipName, out audio))
        {
            Debug.LogErrorFormat("ERROR: Tried to get value for non existant localised Audio {0} in Langauge {1}", clipName, m_currentLanguage.ToString());
        }
        // Null when the clip is not found.
        return audio;
    }
    
}
