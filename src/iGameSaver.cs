/// <summary>
/// Where GameDataManager keeps the profile. Every getter returns defaultVal for a missing key.
/// </summary>
public interface iGameSaver
{
    void Initialize();
    float GetFloat(string key, float defaultVal);
    int GetInt(string key, int defaultVal);
    string GetString(string key, string defaultVal);
    bool GetBool(string key, bool defaultVal);
    void SetInt(string key, int val);
    void SetString(string key, string val);
    void SetBool(string key, bool val);
    void DeleteAll();
}
