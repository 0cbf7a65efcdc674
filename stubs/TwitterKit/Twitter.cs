// Stand-in for TwitterKit's TwitterKit.Unity (posting service): a local session, and posts written to twitter_outbox.txt under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

namespace TwitterKit.Unity
{
    public class TwitterSession
    {
        internal TwitterSession() { }
    }

    public class ApiError
    {
        public int code;
        public string message;

        internal ApiError(int code, string message) { this.code = code; this.message = message; }
    }

    public static class Twitter
    {
        static bool s_Initialised;

        static Twitter() { Engine.ResetHooks += () => { s_Initialised = false; Session = null; }; }

        public static TwitterSession Session { get; private set; }

        public static void Init() { s_Initialised = true; }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            if (!s_Initialised)
            {
                failureCallback(new ApiError(-1, "Twitter.Init must be called before LogIn"));
                return;
            }
            Session = new TwitterSession();
            successCallback(Session);
        }

        // One post a line: id, text, hashtags and image path, separated by tabs; the id is the post's line number.
        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags, Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
        {
            // Unlike TwitterKit, no compose screen appears. The session argument is unchecked,
            // cancelCallback and failureCallback never run, and success is reported at once.
            string outbox = Path.Combine(Application.persistentDataPath, "twitter_outbox.txt");
            Directory.CreateDirectory(Application.persistentDataPath);
            string id = ((File.Exists(outbox) ? File.ReadAllLines(outbox).Length : 0) + 1).ToString();
            string line = string.Join("\t", id, OneLine(text), OneLine(string.Join(" ", hashtags)), OneLine(imageUri));
            File.AppendAllText(outbox, line + "\n");
            successCallback(id);
        }

        static string OneLine(string s) { return (s ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '); }
    }
}
