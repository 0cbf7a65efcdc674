using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        // Play Games is activated before authenticating, so the Social calls go through it.
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    /// <summary>
    /// Results are only logged; achievements load only after a successful sign-in.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");

            // Request loaded achievements, and register a callback for processing them
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
            Debug.Log("Failed to authenticate");
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        // An empty list is only logged.
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got " + achievements.Length + " achievements");
    }

    // Call this method to bring up the achievement UI
    public static void ShowAchievementUI()
    {
        Social.ShowAchievementsUI();
    }

    // Call this method to report achievement progress
    public static void ReportAchievementProgress(string achievementID, double progress, System.Action<bool> cb)
    {
        Social.ReportProgress(achievementID, progress, cb);
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public static void ClearAchievementProgress()
    {
    }
}
