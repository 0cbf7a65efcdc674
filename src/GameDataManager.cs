/*
 * Stores the player's profile through an iGameSaver key-value store, here backed by PlayerPrefs.
 * Costume, coins, lives and infinite lives are cached in fields when the object wakes; every other
 * value is read from or written to the saver on each call. Per-level, per-achievement and
 * per-theme values use keys built by joining a ProfileKeys prefix with a scene name, an id or an
 * enum's ToString. Level progress is written both to the saver and to LevelDatabase's in-memory
 * entry, so the two stay in step.
 */
using UnityEngine;
using System;

public class GameDataManager : MonoBehaviour {
		public static		GameDataManager		instance;
		/// <summary>
		/// Created in Initialize; every Get/Set wrapper below depends on it, so no profile call can
		/// come before Initialize.
		/// </summary>
		private				iGameSaver			m_saver;

		public				int					m_totalCoins;
		private				int					m_lives;
		private				bool				m_infiniteLives;

		public				string				m_playerCostume							= string.Empty;

		public				string				PlayerCostume
		{
			get { return m_playerCostume; }
		}

		public int TotalCoins {
				get { return m_totalCoins; }
		}

		void Awake () {
				Initialize();
		}

		/// <summary>
		/// Also callable directly. It re-creates the saver and reloads the cached fields, for
		/// example after DeleteProfileData.
		/// </summary>
		public void Initialize() {
				instance = this;
				m_saver = new PlayerPrefsSaver();
				m_saver.Initialize();

				LoadGameData();
		}

		/// <summary>
		/// These defaults apply only when a caller leaves out the second argument.
		/// </summary>
		private float GetFloat(string key, float defVal = -1.0f) {
				return m_saver.GetFloat(key, defVal);
		}

		private int GetInt(string key, int defVal = -1) {
				return m_saver.GetInt(key, defVal);
		}

		private string GetString(string key, string defVal = "") {
				return m_saver.GetString(key, defVal);
		}
		
		private bool GetBool(string key, bool defVal = false) {
				return m_saver.GetBool(key, defVal);
		}

		private void SetBool(string key, bool val)
		{
			m_saver.SetBool(key, val);
		}

		private void SetString(string key, string val) {
				m_saver.SetString(key, val);
		}

		private void SetInt(string key, int val) {
				m_saver.SetInt(key, val);
		}

		/// <summary>
		/// First-run defaults: costume "bob", 0 coins, 25 lives, infinite lives off.
		/// </summary>
		private void LoadGameData() {
				m_playerCostume = GetString(ProfileKeys.PlayerCostumeID, "bob");
				m_totalCoins							= GetInt(ProfileKeys.TotalCoinsID, 0);
				m_lives									= GetInt(ProfileKeys.Lives, 25);
				m_infiniteLives							= GetBool(ProfileKeys.InfiniteLives, false);
		}

		/// <summary>
		/// Clears only the store. Cached fields such as m_totalCoins and m_lives keep their values
		/// until LoadGameData runs again.
		/// </summary>
		public void DeleteProfileData() {
				m_saver.DeleteAll();
				SocialManager.ClearAchievementProgress();
		}

		#region Levels

		/// <summary>
		/// Each value's key is its prefix plus the scene name, so scene "L1" reads Pineapple1ID +
		/// "L1". Missing keys give false or 0.
		/// </summary>
		public LevelData.PlayerProfileLevelData LoadLevelDataForScene(string scene) {
				bool pineapple1												= GetBool(ProfileKeys.Pineapple1ID + scene, false);	
				bool pineapple2												= GetBool(ProfileKeys.Pineapple2ID + scene, false);	
				bool pineapple3 											= GetBool(ProfileKeys.Pineapple3ID + scene, false);	
				int totalPineapplesCollected									= GetInt(ProfileKeys.TotalPineapplesCollected + scene, 0);
				bool levelCompleted											= GetBool(ProfileKeys.LevelCompleteID + scene, false);
				bool levelCompletedNoDeath 									= GetBool(ProfileKeys.LevelCompletedNoDeathID + scene, false);


				return new LevelData.PlayerProfileLevelData(pineapple1, pineapple2, pineapple3, totalPineapplesCollected, levelCompleted, levelCompletedNoDeath);
		}

		/// <summary>
		/// Reads the count from LevelDatabase's loaded data rather than the saver; a scene missing
		/// from the database gives 0.
		/// </summary>
		public int GetNumberOfPineapplesCollected(string scene)
		{
			var res = LevelDatabase.instance.GetLevelDataForScene(scene);
			if (res != null)
			{
				LevelData.PlayerProfileLevelData data = res.Value.PlayerProfileData;
				return data.PineapplesCollected;
			}
			return 0;
		}

		/// <summary>
		/// Stores the given count as-is, replacing the previous value without adding to it. A scene
		/// not in the database logs an error and saves nothing.
		/// </summary>
		public void SavePineapplesCollected(string scene, int pineapplesCollected)
		{
			var res = LevelDatabase.instance.GetLevelDataForScene(scene);
			if (res != null)
			{
				LevelData.PlayerProfileLevelData data = res.Value.PlayerProfileData;
				SetInt(ProfileKeys.TotalPineapplesCollected + scene, pineapplesCollected);
				data.PineapplesCollected = pineapplesCollected;
				LevelDatabase.instance.UpdatePlayerProfileLevelDataForScene(scene, data);
			}
			else
			{
				Debug.LogError("Error: Trying to load level data for scene not in level database in SavePineappleCollect(): " + scene);
			}
		}

		/// <summary>
		/// A scene missing from LevelDatabase is silently skipped and nothing is saved.
		/// </summary>
		public void SetLevelCompleted(string scene)
		{
			var res = LevelDatabase.instance.GetLevelDataForScene(scene);
			if (res != null)
			{
				LevelData.PlayerProfileLevelData data = res.Value.PlayerProfileData;
				data.LevelCompleted = true;
				SetBool(ProfileKeys.LevelCompleteID + scene, true);
				LevelDatabase.instance.UpdatePlayerProfileLevelDataForScene(scene, data);
			}
		}

		public void SetLevelCompletedNoDeath(string scene)
		{
			var res = LevelDatabase.instance.GetLevelDataForScene(scene);
			if (res != null)
			{
				LevelData.PlayerProfileLevelData data = res.Value.PlayerProfileData;
				data.LevelCompletedNoDeath = true;
				SetBool(ProfileKeys.LevelCompletedNoDeathID + scene, true);
				LevelDatabase.instance.UpdatePlayerProfileLevelDataForScene(scene, data);
			}
		}

		public bool GetWorldScreenNotifiedLevel(string scene)
		{
			return GetBool(ProfileKeys.WorldScreenNotifiedLevelID + scene, false);
		}

		public void SetWorldScreenNotifiedLevel(string scene)
		{
			SetBool(ProfileKeys.WorldScreenNotifiedLevelID + scene, true);
		}
		#endregion
		
		#region GamePlay

		public void SetPlayerCostume(string costume)
		{
			m_playerCostume = costume;
			SetString(ProfileKeys.PlayerCostumeID, costume);
		}

		#endregion

		#region PickUps

		public void AddCoinsCollected(int coins) {
				m_totalCoins += coins;
				SetInt(ProfileKeys.TotalCoinsID, m_totalCoins);
		}

		#endregion
		
		#region Death Count

		/// <summary>
		/// A read-modify-write on the saver: a missing key counts as 0, so the first death stores
		/// 1.
		/// </summary>
		public void IncrementDeathCount(string level) {
				string levelDeathKey						= ProfileKeys.LevelDeathsID(level);
				int count									= GetInt(levelDeathKey, 0) + 1;
				
				SetInt(levelDeathKey, count);
		}
		
		public int GetLevelDeathCount(string level) {
				string levelDeathKey						= ProfileKeys.LevelDeathsID(level);
				return GetInt(levelDeathKey, 0);
		}
		#endregion
		
		#region Achievement

		/// <summary>
		/// Key shape is achievementID_category_stat, then "_" and a suffix. For example "A1",
		/// "Jumps" and stat X give "A1_Jumps_X_" + RequirementTimesHappened.
		/// </summary>
		public void SaveRequirement(	string achievementID, string category, AchievementRequirement requirement) {
				string requirementKey 						= achievementID + "_" + category + "_" + requirement.RequirementStat.ToString();
			
				SetInt(requirementKey + "_" + ProfileKeys.RequirementTimesHappened, requirement.TimesHappened);
				SetBool(requirementKey + "_" + ProfileKeys.RequirementCompleted,	requirement.RequirementCompleted());
		}

		/// <summary>
		/// requirementStat must equal the RequirementStat.ToString() used in SaveRequirement, or
		/// the keys won't match and the defaults 0 and false come back.
		/// </summary>
		public void GetRequirementData( string achievementID, string category, string requirementStat, out int timesHappened, out bool completed) {
				string requirementKey 						= achievementID + "_" + category + "_" + requirementStat;
				timesHappened 								= GetInt(requirementKey + "_" + ProfileKeys.RequirementTimesHappened, 0);
				completed 									= GetBool(requirementKey + "_" + ProfileKeys.RequirementCompleted, false);
		}

		public void SetAchievementCompleted(string achievementID) {
				SetBool(ProfileKeys.AchievementComplete(achievementID),	true);
		}

		public bool GetAchievementCompleted(string achievementID) {
				return GetBool(ProfileKeys.AchievementComplete(achievementID),	false);
		}

		#endregion

		#region Audio

		/// <summary>
		/// Defaults to true, so a fresh profile has music, effects and voice on.
		/// </summary>
		public bool GetBGMMusicEnable() {
				return GetBool(ProfileKeys.BGMMusicEnabled, true);
		}

		public void SetBGMMusicEnabled(bool enabled) {
				SetBool(ProfileKeys.BGMMusicEnabled, enabled);
		}

		public bool GetSFXEnable() {
				return GetBool(ProfileKeys.SFXEnabled, true);
		}

		public void SetSFXEnabled(bool enabled) {
				SetBool(ProfileKeys.SFXEnabled, enabled);
		}

		public bool GetVOEnable()
		{
			return GetBool(ProfileKeys.VOEnabled, true);
		}

		public void SetVOEnabled(bool enabled)
		{
			SetBool(ProfileKeys.VOEnabled, enabled);
		}

		#endregion

		#region Costumes
		public bool GetCostumePurchased(Costume costume) {
				return GetBool(ProfileKeys.CostumePurchasedID+costume.ToString(), false);
		}

		/// <summary>
		/// Pass reportStat false to mark a costume owned without raising the CharacterCollected
		/// stat event.
		/// </summary>
		public void SetCostumePurchased(Costume costume, bool reportStat = true) {
			if (reportStat)
			{
				StatSystem.StatEventHappened(StatEvent.CharacterCollected);
			}
				SetBool(ProfileKeys.CostumePurchasedID+costume.ToString(), true);
		}
		#endregion

		public bool GetIntroWatched() {
				return GetBool(ProfileKeys.IntroWatchedID, false);
		}

		public void SetIntroWatched () {
				SetBool(ProfileKeys.IntroWatchedID, true);
		}

		/// <summary>
		/// The caller supplies the whole key; no prefix is added.
		/// </summary>
		public bool GetTutorialCompleted(string key)
		{
			return GetBool(key, false);
		}
		public void SetTutorialCompleted(string key)
		{
			SetBool(key, true);
		}

		public void SetPrizeCollected(string level)
		{
			SetBool(ProfileKeys.PrizeCollectedID + level, true);
		}

		public bool GetPrizeCollected(string level)
		{
			return GetBool(ProfileKeys.PrizeCollectedID + level, false);
		}

		public void SetLastLevelPlayed(string level)
		{
			SetString(ProfileKeys.LastLevelPlayedID, level);
		}

		public string GetLastLevelPlayed()
		{
			return GetString(ProfileKeys.LastLevelPlayedID, string.Empty);
		}

		public void SetShownLockedScreenForTheme(LevelTheme theme)
		{
			SetBool(ProfileKeys.ShownLockedScreenID + theme.ToString(), true);
		}

		public bool GetShownLockedScreenForTheme(LevelTheme theme)
		{
			return GetBool(ProfileKeys.ShownLockedScreenID + theme.ToString(), false);
		}

		/// <summary>
		/// Saved as the string form of DateTime.ToBinary, which GetMiniGamePlayedTime parses back
		/// with Convert.ToInt64 and DateTime.FromBinary.
		/// </summary>
		public void SetMiniGamePlayedTime (DateTime time) {
				SetString(ProfileKeys.MiniGamePlayedTime, time.ToBinary().ToString());
		}

		public bool GetShownEruption()
		{
			return GetBool(ProfileKeys.HasShownVolcanoEruption, false);
		}

		public void SetShownEruption()
		{
			SetBool(ProfileKeys.HasShownVolcanoEruption, true);
		}

		public DateTime GetMiniGamePlayedTime() {
				string time 								= GetString(ProfileKeys.MiniGamePlayedTime, string.Empty);
				if (!string.IsNullOrEmpty(time)) {
					return DateTime.FromBinary(System.Convert.ToInt64(time));
				}
				// With nothing saved, it reports a time one minute before now.
				return DateTime.Now.AddMinutes(-1);
		}

		/// <summary>
		/// Three attempts when nothing has been saved.
		/// </summary>
		public int GetMiniGameAttempts() {
			return GetInt(ProfileKeys.MiniGameAttemptsLeft, 3);
		}

		public void SetMiniGameAttempt(int attempts) {
			SetInt(ProfileKeys.MiniGameAttemptsLeft, attempts);
		}

		public bool GetHasShownEndVideo()
		{
			return GetBool(ProfileKeys.HasShownEndVideo, false);
		}

		public void SetHasShownEndVideo()
		{
			SetBool(ProfileKeys.HasShownEndVideo, true);
		}
		#region Lives

		public int GetLives()
		{
			return m_lives;
		}
		public void SetLives(int lives)
		{
			SetInt(ProfileKeys.Lives, lives);
			m_lives = lives;
		}

		public bool GetHasInfiniteLives()
		{
			return m_infiniteLives;
		}
		/// <summary>
		/// Also sets lives to 1, which goes through SetLives, so both the saver and m_lives change.
		/// </summary>
		public void SetInfiniteLives()
		{
			SetBool(ProfileKeys.InfiniteLives, true);
			m_infiniteLives = true;
			SetLives(1);
		}
		#endregion

		public bool GetHasTwitterShared() {
			return GetBool(ProfileKeys.HasTwitterShared, false);
		}

		public void SetHasTwitterShared () {
			SetBool(ProfileKeys.HasTwitterShared, true);
		}
}
