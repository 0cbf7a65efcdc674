// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform (sign-in is local; achievement progress is kept in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform s_Instance;

        static PlayGamesPlatform() { Engine.ResetHooks += () => s_Instance = null; }

        readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();
        readonly Dictionary<string, PlayGamesAchievement> m_Achievements = new Dictionary<string, PlayGamesAchievement>();

        public static PlayGamesPlatform Activate()
        {
            if (s_Instance == null) s_Instance = new PlayGamesPlatform();
            Social.Active = s_Instance;
            return s_Instance;
        }

        public ILocalUser localUser { get { return m_LocalUser; } }

        // Progress is in percent (100 completes it) and never goes down; a signed-out user reports nothing.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!m_LocalUser.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            PlayGamesAchievement a;
            if (!m_Achievements.TryGetValue(achievementID, out a)) m_Achievements[achievementID] = a = new PlayGamesAchievement(achievementID);
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(m_LocalUser.authenticated ? m_Achievements.Values.ToArray<IAchievement>() : new IAchievement[0]);
        }

        /// <summary>
        /// Only logs the achievement list; the Google Play Games plugin opens its achievements
        /// screen instead.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("ShowAchievementsUI: " + string.Join(", ", m_Achievements.Values.Select(a => a.id + " " + a.percentCompleted + "%")));
        }
    }

    class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>
        /// Always signs in at once and reports success; a real Google Play sign-in can fail or
        /// answer later.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    class PlayGamesAchievement : IAchievement
    {
        public PlayGamesAchievement(string id) { this.id = id; }

        public string id { get; private set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100; } }
    }
}
