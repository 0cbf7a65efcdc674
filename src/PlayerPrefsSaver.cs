/*
 * Implements iGameSaver directly on PlayerPrefs. Each getter returns the caller's default when the
 * key is missing. WriteData flushes with PlayerPrefs.Save. DeleteAll erases every PlayerPrefs key,
 * not only the ones this class wrote.
 */
using UnityEngine;

public class PlayerPrefsSaver : iGameSaver
{
	public PlayerPrefsSaver()
	{
	}
	
	public void Initialize()
	{
		
	}
	
	public float GetFloat(string key, float defaultVal)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetFloat(key);
		}
		return defaultVal;
	}
	
	public int GetInt(string key, int defaultVal)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetInt(key);
		}
		return defaultVal;
	}
	
	public string GetString(string key, string defaultVal)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}
		return defaultVal;
	}
	
	public bool GetBool(string key, bool defaultVal)
	{
		if (PlayerPrefs.HasKey(key))
		{
			// Bools are stored as int 1 or 0. Any non-zero int reads as true, including one
			// written by SetInt under the same key.
			return PlayerPrefs.GetInt(key) == 0 ? false : true;
		}
		return defaultVal;
	}
	
	public void SetFloat(string key, float val)
	{
		PlayerPrefs.SetFloat (key, val);
	}
	
	public void SetInt(string key, int val)
	{
		PlayerPrefs.SetInt (key, val);
	}
	
	public void SetString(string key, string val)
	{
		PlayerPrefs.SetString (key, val);
	}
	
	public void SetBool(string key, bool val)
	{
		PlayerPrefs.SetInt(key, val ? 1 : 0);
	}

	public void WriteData()
	{
		PlayerPrefs.Save();
	}
	
	public void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
}
