using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Lives on the PersistentScripts prefab. Plays rewarded video ads through the ad service and
/// tells the caller whether the video was watched to the end.
/// </summary>
public class AdManager : MonoBehaviour
{
	public static AdManager instance;

	public string m_incentivisedPlacement = "rewardedVideo";

	void Awake()
	{
		instance = this;
	}

	public bool IsIncentivisedVideoAdReady()
	{
		return Advertisement.IsReady(m_incentivisedPlacement);
	}

	/// <summary>
	/// finished gets true only for a video watched to the end; skipped and failed videos give
	/// false.
	/// </summary>
	public void PlayIncentivisedVideoAd(Action<bool> finished)
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult result) =>
		{
			finished(result == ShowResult.Finished);
		};
		Advertisement.Show(m_incentivisedPlacement, options);
	}
}
