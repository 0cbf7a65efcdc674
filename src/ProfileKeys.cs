/*
 * A central table of save-key strings for profile data, plus builders for per-achievement and
 * per-level keys. Saved data is looked up by each stored string, not by the field name. Changing a
 * value therefore makes earlier saves under the old string unreachable. Several values add an ID
 * suffix that the field name lacks, and HasShownVolcanoEruption's string is spelled differently
 * from its name.
 */
using UnityEngine;

public class ProfileKeys : MonoBehaviour
{
	public static string Pineapple1ID = "Pineapple1ID";
	public static string Pineapple2ID = "Pineapple2ID";
	public static string Pineapple3ID = "Pineapple3ID";
	
	public static string TotalPineapplesCollected = "TotalPineapplesCollectedID";
	public static string LevelCompleteID = "LevelCompleteID";
	public static string LevelCompletedNoDeathID = "LevelCompletedNoDeathID";
	public static string WorldScreenNotifiedLevelID = "WorldScreenNotifiedLevelID";
	public static string PlayerCostumeID = "PlayerCostumeID";
	public static string TotalCoinsID = "TotalCoinsID";
	public static string RequirementTimesHappened = "RequirementTimesHappenedID";
	public static string RequirementCompleted = "RequirementCompletedID";
	public static string BGMMusicEnabled = "BGMMusicEnabledID";
	public static string SFXEnabled = "SFXEnabledID";
	public static string VOEnabled = "VOEnabledID";
	public static string CostumePurchasedID = "CostumePurchasedID";
	public static string IntroWatchedID = "IntroWatchedID";
	public static string PrizeCollectedID = "PrizeCollectedID";
	public static string LastLevelPlayedID = "LastLevelPlayedID";
	public static string ShownLockedScreenID = "ShownLockedScreenID";
	
	public static string MiniGamePlayedTime = "MiniGamePlayedTime";
	public static string HasShownVolcanoEruption = "HasShownVocanoEruptionID";
	public static string MiniGameAttemptsLeft = "MiniGameAttemptsLeftID";
	
	public static string HasShownEndVideo = "HasShownEndVideo";
	
	public static string Lives = "LivesID";
	public static string InfiniteLives = "InfiniteLivesID";
	
	public static string HasTwitterShared = "HasTwitterShared";
	
	/// <summary>
	/// For example, "Jump" gives "Jump_CompletedID".
	/// </summary>
	public static string AchievementComplete(string achievementID)
	{
		return achievementID + "_CompletedID";
	}
	
	/// <summary>
	/// For example, "Level1" gives "DeathsID_Level1".
	/// </summary>
	public static string LevelDeathsID(string levelName)
	{
		return "DeathsID_" + levelName;
	}
	
}
