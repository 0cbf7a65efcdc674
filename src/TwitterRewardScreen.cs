using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown on the level end screen after the first shared post, with the coins it earned.
/// </summary>
public class TwitterRewardScreen : MonoBehaviour
{
	public Text m_rewardText;

	public void ShowMenu()
	{
		m_rewardText.text = "+" + TwitterManager.instance.m_shareReward;
		gameObject.SetActive(true);
	}

	public void HideMenu()
	{
		gameObject.SetActive(false);
	}
}
