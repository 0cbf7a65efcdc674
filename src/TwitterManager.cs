/*
 * Shares a screenshot to Twitter with a randomly chosen localised message and hashtags, and pays a
 * coin reward only for the first successful share. Login reuses an existing session or logs in,
 * then LoginComplete points the composer at Screenshot.png under the persistent data path, the
 * file TakeScreenShot is meant to write. Start fills the message list, so the composer has nothing
 * to pick from before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using TwitterKit.Unity;

public class TwitterManager : MonoBehaviour
{
	// Singleton
	public static TwitterManager instance;

    public Sprite sprite;
	public int m_shareReward = 400;
    private static Action<ApiError> m_apiErrorCallback;
    private static Action m_cancelCallback;
	private List<TwitterMessage> m_tweets = new List<TwitterMessage>();
	
	/// <summary>
	/// Each Awake overwrites the static instance, so the last manager to wake is the one other code
	/// reaches.
	/// </summary>
	void Awake() {
		instance = this;
	}
	
	// Use this for initialization
    void Start ()
    {
        Twitter.Init();
		m_tweets.Add(new TwitterMessage(LocalisationSystem.Instance.GetText("TWITTER_MESSAGE0"), new string[]{"#pipelord", "#lordofthepipes"}));
		m_tweets.Add(new TwitterMessage(LocalisationSystem.Instance.GetText("TWITTER_MESSAGE1"), new string[]{"#pipelord"}));
    }
	
	public void Login()
	{
		TwitterSession twitterSession = Twitter.Session;
        if (twitterSession == null)
        {
			Twitter.LogIn(LoginComplete, LoginFailure);
        }
		else {
			LoginComplete(twitterSession);
		}
	}

	public void LoginComplete(TwitterSession session)
    {
		string fileToShare = string.Concat("file://", Application.persistentDataPath, "/Screenshot.png");

		StartComposer(session, fileToShare);
    }

    public void LoginFailure(ApiError error)
    {
        Debug.Log("code=" + error.code + " msg=" + error.message);
    }
	
	private struct TwitterMessage {
		public string message;
		public string[] hashtags;
		
		public TwitterMessage(string _message, string[] _hashTags) {
			this.message = _message;
			this.hashtags = _hashTags;
		}
	}
	
	public void StartComposer(TwitterKit.Unity.TwitterSession session, string imageUri)
    {
		
		// Random.Range with int bounds excludes the upper bound, so with the two messages added in
		// Start the index is 0 or 1.
		TwitterMessage tweet = m_tweets[UnityEngine.Random.Range(0, m_tweets.Count)];
		TwitterKit.Unity.Twitter.Compose(session, imageUri, tweet.message, tweet.hashtags, (string tweetId) => {
			Debug.Log("Tweet Success, tweetId = " + tweetId);

			// Reward Player
			if (!GameDataManager.instance.GetHasTwitterShared()) {
				GameDataManager.instance.AddCoinsCollected(m_shareReward);
				GameDataManager.instance.SetHasTwitterShared();

				// Show twitter award
				LevelEndScreenController endScreen = FindObjectOfType<LevelEndScreenController>();
				if (endScreen != null) {
					endScreen.m_twitterRewardScreen.ShowMenu();
				}
			}
			
		}, (ApiError error) => {
			Debug.Log("Tweet Failed " + error.message);
		}, () => {
			Debug.Log("Compose cancelled");
		});
    }

    // Take screenshot and save to file
    public void TakeScreenShot()
    {
        Application.CaptureScreenshot("Screenshot.png");
    }

}
