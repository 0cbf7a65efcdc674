/*
 * Runs one gameplay level from scene load to end screen. A static instance is set in Awake, and
 * each time a scene the level database reports as gameplay finishes loading, LoadLevel rebuilds
 * the camera and background, may attach an additive end-level scene with bonus pipes, resets
 * per-level counters and only then switches to Playing. Death, DoDeathLogicAfterDelay and
 * DeathLogic form the death path: block repeats, play effects and spend a life, wait two seconds,
 * then restore a checkpoint, reload the scene, show the mini-game screen or end the bonus game.
 * EndLevel records pineapples, completion and coins before showing an end screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour {
	/// <summary>
	/// This class itself only assigns Loading, Playing and EndScreen; every other state arrives
	/// through SetState.
	/// </summary>
	public enum LevelStates {
		Loading,
		Playing,
		BonusGame,
		EndScreen,
		Invalid,
		Paused,
		Dead,
	}

	/// <summary>
	/// Picks the sound and visual in Death. Wall is the only type that calls HitChaseWall instead
	/// of Pop, and Normal shares the wall death sound.
	/// </summary>
	public enum DeathType {
		Normal,
		Fire,
		Electric,
		Water,
		Wall,
		Ball,
		Sword,
	}

	private LevelStates m_levelState; // LevelStates of the level

	public LevelStates LevelState { get { return m_levelState; } }

	private BonusGameCameraLocker m_cameraLocker;

	//Level stats
	public LevelDatabase m_levelDatabase;

	private string m_endLevelScene;

	/// <summary>
	/// Assigned in Awake, so the most recently awakened controller overwrites it.
	/// </summary>
	public static LevelController instance;
	
	/// <summary>
	/// Raised and lowered by SetPineappleCollected and zeroed in LoadLevel. EndLevel compares it
	/// with the saved count for this scene.
	/// </summary>
	private int m_numOfPineapplesCollected;

	public int TotalPineapplesCollected { get { return m_numOfPineapplesCollected; } }

	private int m_coinsCollect;

	public int CoinsCollected { get { return m_coinsCollect; } }
	
	private int m_bonusGameCoinsCollect;

	public int BonusGameCoinsCollect { get { return m_bonusGameCoinsCollect; }}
	
	private bool m_prizeCollected;

	public bool PrizeCollected { 
		get { return m_prizeCollected; } 
		set { m_prizeCollected = value;} 
	}
	private bool m_isChaselevel;

	public bool IsChaselevel { get { return m_isChaselevel; }}

	public SFXPlayer m_waterdeathSFX;
	public SFXPlayer m_firedeathSFX;
	public SFXPlayer m_walldeathSFX;
	public SFXPlayer m_elecdeathSFX;
	public SFXPlayer m_balldeathSFX;
	public SFXPlayer m_sworddeathSFX;

	private bool m_isGamblingScene;
	public bool IsGamblingScene { get { return m_isGamblingScene; } }

	private bool m_isMiniGame;
	public bool IsMiniGame { get { return m_isMiniGame; } }

	private MiniGameWinFlow m_miniGameWinFlow;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Paired with the removal in OnDisable so a disabled controller is no longer called from the
	/// static sceneLoaded event.
	/// </summary>
	void OnEnable() {
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable() {
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
		// Scenes that are not gameplay levels are ignored. The state is Loading while the
		// coroutine runs, and it becomes Playing only at the coroutine's end.
		if (m_levelDatabase.IsGameplayLevel(scene)) {
			m_levelState = LevelStates.Loading;
			StartCoroutine(LoadLevel());
		}

	}
	
	IEnumerator LoadLevel() {
		// Set up background music
		LevelData? currentLevelData = m_levelDatabase.GetLevelDataForActiveScene();
		AudioManager.instance.PlayBGMTrack(currentLevelData.Value.BGMTrack);
		AchievementSystem.instance.ResetNonPersistentAchievementProgress();

		// Spawn a new camera from prefab so the values in the inspector are correct
		// as they are sometimes overwritten at runtime
		GameObject newCam = (GameObject)Instantiate(Resources.Load("Main Camera"));
		// get camera follow
		CameraFollow follow = newCam.GetComponent<CameraFollow> ();
		follow.m_target = TiplerController.instance.transform;
		TiplerController.instance.CameraFollow = follow;
        follow.SetCameraToTargetPosition(0);
		Camera.main.backgroundColor = LevelThemeKing.GetBackgroundColor(currentLevelData.Value.LevelTheme);
        // DestroyImmediate removes the old themed background at once rather than at frame end, so
        // it is already gone before the replacement is instantiated further down this coroutine.
        GameObject oldBackground = GameObject.FindGameObjectWithTag("ThemeBackground");
        if (oldBackground != null)
        {
            DestroyImmediate(oldBackground);
        }
        // Background precedence: the theme's prefab, then the chase variant if a ChaseWater
        // exists, then "MiniGameBackground" if a MiniGameController exists, which wins over both.
        string newBackgroundPrefab = LevelThemeKing.GetBackgroundPrefab(currentLevelData.Value.LevelTheme);
        ChaseWater chaseWater = FindObjectOfType<ChaseWater>();
		if (chaseWater != null) {
			m_isChaselevel = true;
			newBackgroundPrefab = LevelThemeKing.GetChaseBackgroundPrefab (currentLevelData.Value.LevelTheme);
		}
		else {
			m_isChaselevel = false;
		}
		MiniGameController miniGameController = FindObjectOfType<MiniGameController>();
		if (miniGameController != null) {
			newBackgroundPrefab = "MiniGameBackground";
		}
		// Cleared on every load so a previous level's end scene is not reused.
		// ReloadSceneOnceTeardownComplete reads it to unload that scene.
		m_endLevelScene = string.Empty;
		if (currentLevelData != null) {
			string endLevelScene = currentLevelData.Value.EndLevelScene;
			if (!string.IsNullOrEmpty(endLevelScene)) {
				m_endLevelScene = endLevelScene;
			}
		}
		if (!string.IsNullOrEmpty(m_endLevelScene)) {
			// Loaded additively and polled once per frame until done, so its pipe pieces and
			// BonusRoot can be found below.
			AsyncOperation loading = SceneManager.LoadSceneAsync (m_endLevelScene, LoadSceneMode.Additive);
			while (!loading.isDone) {
				yield return new WaitForEndOfFrame();
			}
			PipeBase[] pipePieces = FindObjectsOfType<PipeBase>();
			PipeBase endPiece = null;
			PipeBase startPiece = null;
			GameObject bonusRoot = GameObject.FindGameObjectWithTag("BonusRoot");
			// Sorts pipes by markup. The first LevelEndPiece and the first BonusStartPiece found
			// are kept; any further ones are only logged.
			for (int i = 0; i < pipePieces.Length; ++i) {
				if (pipePieces[i].m_levelMarkup == PipeBase.LevelMarkup.LevelEndPiece) {
					if (endPiece == null) {
						endPiece = pipePieces[i];
					}
					else {
						Debug.LogError("ERROR: Multiple pipe pieces found marked as LevelEndPiece. There should only be ony LevelEndPiece per level");
					}
				}
				else if (pipePieces[i].m_levelMarkup == PipeBase.LevelMarkup.BonusStartPiece) {
					if (startPiece == null) {
						startPiece = pipePieces[i];
					}
					else {
						Debug.LogError("ERROR: Multiple pipe pieces found marked as BonusStartPiece. There should only be ony BonusStartPiece per level");
					}
				}
			}
			if (endPiece == null) {
				Debug.LogError("ERROR: No End Level piece found! Have you marked a pipe as the LevelEndPiece?");
			}
			// Places the bonus root so its start piece sits just right of the level end piece.
			// Example: end piece at x=100 and 6 wide, start piece at local x=4 and 2 wide, giving
			// 100-4=96, then +3+1=100. If the start piece is an unscaled, unrotated direct child
			// of the root, its world x is then 104, which is 3+1 right of the end piece so their
			// edges meet.
			Vector3 bonusRootPosition = endPiece.transform.position;
			bonusRootPosition -= startPiece.transform.localPosition;
			float levelPieceHalfWidth = endPiece.m_pipeCollider.bounds.size.x / 2.0f;
			bonusRootPosition.x += levelPieceHalfWidth + startPiece.m_pipeCollider.bounds.size.x / 2.0f;
			bonusRoot.transform.position = bonusRootPosition;
			EditorPipeControl[] editorPipeControls = bonusRoot.GetComponentsInChildren<EditorPipeControl>();
			// The static theme is set before SetPipeSprite runs; only the first control found gets
			// true.
			EditorPipeControl.LevelTheme = m_levelDatabase.GetLevelDataForActiveScene().Value.LevelTheme.ToString();
			for (int i = 0; i < editorPipeControls.Length; ++i) {
				editorPipeControls[i].SetPipeSprite(i == 0); 
			}
			// The bonus root is shown only after it has been positioned.
			bonusRoot.SetActive(true);
		}
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// Looked up after two more frames; Update reads its x position while the state is
		// BonusGame.
		m_cameraLocker = FindObjectOfType<BonusGameCameraLocker>();

		if (!string.IsNullOrEmpty(newBackgroundPrefab)) {
			// Loaded from Resources/Backgrounds and placed at the origin, then shifted by the
			// level's BackgroundYOffset and, outside chase levels, pushed 60 along z. Example:
			// offset 2 in a normal level gives (0, 2, 60).
			GameObject newBackObject = (GameObject)Instantiate(Resources.Load("Backgrounds/" + newBackgroundPrefab));
			newBackObject.transform.position = new Vector3 (0, 0, 0);
			if (currentLevelData != null) {
				Vector3 backgroundPos = newBackObject.transform.position;
				backgroundPos.y += currentLevelData.Value.BackgroundYOffset;
				if (chaseWater == null) {
					backgroundPos.z += 60;
				}
				newBackObject.transform.position = backgroundPos;
			}
		}

		// Per-level tallies reset each time a level loads, including reloads after death.
		m_numOfPineapplesCollected = 0;
		m_coinsCollect = 0;
		m_bonusGameCoinsCollect = 0;
		m_prizeCollected = false;

		CheckpointManager.OnLevelStartReset ();
        CameraFollow cameraFollow = FindObjectOfType<CameraFollow>();
        // Only chase levels or the scene named "MiniGame" call EnsureEdgesInView. The loop below
        // does not end until the static m_cameraSetup flag is set.
        if (chaseWater != null || SceneManager.GetActiveScene().name == "MiniGame")
        {
            cameraFollow.EnsureEdgesInView();
        }
        while (!CameraFollow.m_cameraSetup)
        {
            yield return new WaitForEndOfFrame();
        }
        if (chaseWater != null){
			// Sized only after the camera reports it is set up.
			chaseWater.SetWaterSize();
		}
		// turn screen transition back off
		ScreenTransitionImageEffect transition = FindObjectOfType<ScreenTransitionImageEffect> ();
        MiniGameController minigamecontroller = FindObjectOfType<MiniGameController>();
		m_isMiniGame = minigamecontroller != null;

        if (m_isMiniGame)
        {
            // The end UI is spawned and then found by type. ShowMiniGameWinScreen depends on
            // m_miniGameWinFlow being set here.
            Instantiate(Resources.Load("MiniGameEndUI"));
            m_miniGameWinFlow = FindObjectOfType<MiniGameWinFlow>();
            //Ensure the camera is properly set from first frame
            follow.SetCameraToTargetPosition(10.5f);
        }

		yield return new WaitForEndOfFrame();

        // The screen transition opens after one more frame.
        transition.Open();

        // Death and reload flags are cleared and any pending death delay is stopped, so a death
        // from before the reload cannot fire in the new level.
        m_hasCapturedScreenshot = false;
		m_sceneReloading = false;
		m_hasDied = false;
		if (m_deathDelayCoroutine != null) {
			StopCoroutine(m_deathDelayCoroutine);
			m_deathDelayCoroutine = null;
		}

        VOManager.instance.LoadVOForCostume();

		// Set Playing mode
		m_levelState = LevelStates.Playing;

        // In mini-games the countdown starts only after the state is Playing.
        if (m_isMiniGame)
        {
            GameUIController UI = FindObjectOfType<GameUIController>();
            UI.DoCountDown();
        }

        CheckpointManager.instance.SetCheckpoint (null);
    }

    // Deal with player death
    public void Death(DeathType deathType = DeathType.Normal)
	{
		// m_hasDied makes repeat calls do nothing until a checkpoint restore, a reload or a new
		// load clears it.
		if (!m_hasDied) {
			if (iOSHapticController.instance != null) {
				iOSHapticController.instance.TriggerImpactMedium ();
			}

            VOManager.instance.PlayDeathVO(deathType);
            m_hasDied = true;

			// Deaths in the bonus game do not add to the scene's death count, but the Died stat
			// below still fires with the current count.
			if (m_levelState != LevelStates.BonusGame) {
				GameDataManager.instance.IncrementDeathCount (LevelDatabase.ActiveSceneName ());
			}

			StatSystem.StatEventHappened (StatEvent.Died, new IntStatMetaData(GameDataManager.instance.GetLevelDeathCount (LevelDatabase.ActiveSceneName ())));

            if (deathType == DeathType.Normal)
            {
                TiplerVisual.instance.Pop();
                m_walldeathSFX.PlayClip();
            }
            else if (deathType == DeathType.Fire)
            {
                TiplerVisual.instance.Pop();
                m_firedeathSFX.PlayClip();
            }
            else if (deathType == DeathType.Electric)
            {
                TiplerVisual.instance.Pop();
                m_elecdeathSFX.PlayClip();
            }
            else if (deathType == DeathType.Water)
            {
                TiplerVisual.instance.Pop();
                m_waterdeathSFX.PlayClip();
            }
            else if (deathType == DeathType.Wall)
            {
                TiplerController.instance.HitChaseWall();
                m_walldeathSFX.PlayClip();
            }
            else if (deathType == DeathType.Ball)
            {
                TiplerVisual.instance.Pop();
                m_balldeathSFX.PlayClip();
            }
             else if (deathType == DeathType.Sword)
            {
                TiplerVisual.instance.Pop();
                m_sworddeathSFX.PlayClip();
            }


            // A life is spent only outside the bonus game and without infinite lives.
            if (m_levelState != LevelStates.BonusGame && !GameDataManager.instance.GetHasInfiniteLives()) {
				int lives = GameDataManager.instance.GetLives ();
				GameDataManager.instance.SetLives (lives - 1);
			}


            // The handle is kept so RestartLevel and LoadLevel can cancel the delayed logic.
            m_deathDelayCoroutine = StartCoroutine (DoDeathLogicAfterDelay ());
		}
	}

	/// <summary>
	/// One WaitForSeconds instance is reused for every death.
	/// </summary>
	WaitForSeconds m_deathWait = new WaitForSeconds (2.0f);

	IEnumerator DoDeathLogicAfterDelay() {
		yield return m_deathWait;
		// Example: with 1 life before dying, the count drops to 0, so this shows the out-of-lives
		// screen. An existing screen is reused, and otherwise one is spawned from
		// Resources/UI/OutOfLives.
		if (GameDataManager.instance.GetLives () > 0 || GameDataManager.instance.GetHasInfiniteLives()) {
			DeathLogic ();
		} else {
			OutOfLivesScreen outOfLives = FindObjectOfType<OutOfLivesScreen> ();
			if (outOfLives == null) {
				GameObject goScreen = (GameObject)Resources.Load ("UI/OutOfLives");
				GameObject go = Instantiate (goScreen);
				outOfLives = go.GetComponent<OutOfLivesScreen> ();
			}
			outOfLives.Show ();
		}
	}
		
	/// <summary>
	/// Outside the bonus game, a normal level restores a checkpoint, which clears m_hasDied so the
	/// player can die again, or else reloads the scene unless a reload is already underway. A
	/// mini-game shows its win screen. In the bonus game the level ends as a loss.
	/// </summary>
	public void DeathLogic()
	{
		CheckpointManager checkpointManager = CheckpointManager.instance;
		if (m_levelState != LevelStates.BonusGame) {
			if (!m_isMiniGame) {
				if (checkpointManager.HasCheckpoint ()) {
					checkpointManager.RestoreToCheckpoint ();
					m_hasDied = false;
				} else if (!m_sceneReloading) {
					StartCoroutine (ReloadSceneOnceTeardownComplete ());
				}
			} else {
				ShowMiniGameWinScreen ();
			}
		} else {
			// If in the bonus level loose
			EndLevel (false);
		}
	}

    public void ShowMiniGameWinScreen() {
        // EndScreen state, then camera follow and player control are disabled before the win flow
        // is shown.
        m_levelState = LevelStates.EndScreen;
        CameraFollow.instance.enabled = false;
        TiplerController.instance.enabled = false;
        m_miniGameWinFlow.Show();
    }


	public void RestartLevel() {
		// Ignored while a reload is in progress. Any pending death delay is cancelled first so it
		// cannot act during the reload.
		if (!m_sceneReloading) {
			if (m_deathDelayCoroutine != null) {
				StopCoroutine(m_deathDelayCoroutine);
				m_deathDelayCoroutine = null;
			}
			StartCoroutine(ReloadSceneOnceTeardownComplete());
		}
	}

	IEnumerator ReloadSceneOnceTeardownComplete() {
		// Set first so Update stops bonus checks and DeathLogic and RestartLevel start no second
		// reload.
		m_sceneReloading = true;
		CheckpointManager.Reset ();
		// The additive end scene is unloaded before the active scene reloads, and a null unload
		// operation ends the wait. The reload raises sceneLoaded, which runs LoadLevel again.
		if (!string.IsNullOrEmpty(m_endLevelScene)) {
			AsyncOperation operation = SceneManager.UnloadSceneAsync(m_endLevelScene);
			while (operation != null && !operation.isDone) {
				yield return new WaitForEndOfFrame();
			}
		}
		m_hasDied = false;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	// Change the level state
	public void SetState(LevelStates state)
	{
		m_levelState = state;
	}

	void Update()
	{
		// In the bonus game, the player dies once x passes 10 beyond the camera locker. Example:
		// locker at 50 and player at 61 calls Death. The m_hasDied guard stops this from repeating
		// every frame.
		if (m_levelState == LevelStates.BonusGame && !m_sceneReloading) {
			// If in bonus state player fell behind the camera
			if (TiplerController.instance.transform.position.x > m_cameraLocker.transform.position.x + 10) {
				Death ();
			}
		}
	}

	// End the level, record progress and show the end screen
	public void EndLevel(bool win)
	{
		// Progress and stats are recorded only for normal levels, not gambling scenes or
		// mini-games.
		if (!m_isGamblingScene && !m_isMiniGame) {
			bool levelWasCompletedNoDeath = false;
			LevelTheme theme = LevelTheme.Default;
			bool wasAlreadyCompleted = false;
			LevelData? levelData = LevelDatabase.instance.GetLevelDataForActiveScene();
			if (levelData.HasValue) {
				levelWasCompletedNoDeath = levelData.Value.PlayerProfileData.LevelCompletedNoDeath;
				theme = levelData.Value.LevelTheme;
				wasAlreadyCompleted = levelData.Value.PlayerProfileData.LevelCompleted;
			}
			// The completion stat fires only on a first completion and never for Scifi or
			// Christmas themes.
			if (!wasAlreadyCompleted && theme != LevelTheme.Scifi && theme != LevelTheme.Christmas) {
				StatSystem.StatEventHappened (StatEvent.LevelCompleted, new BoolStatMetaData (m_isChaselevel));
			}
			int prevNumOfPineapples = GameDataManager.instance.GetNumberOfPineapplesCollected (LevelDatabase.ActiveSceneName ());
			// One pineapple stat fires for each pineapple beyond the saved best. Example: saved 1
			// and collected 3 gives two events, skipped for Christmas. The save happens only when
			// the count is higher.
			for (int i = prevNumOfPineapples; i < m_numOfPineapplesCollected; ++i) {
				if (theme != LevelTheme.Christmas) {
					StatSystem.StatEventHappened (StatEvent.PineappleCollected, new ThemeBoolStatMetaData (theme, m_isChaselevel));
				}
			}
			if (m_numOfPineapplesCollected > prevNumOfPineapples) {
				GameDataManager.instance.SavePineapplesCollected (LevelDatabase.ActiveSceneName (), m_numOfPineapplesCollected);
			}
			GameDataManager.instance.SetLevelCompleted (LevelDatabase.ActiveSceneName ());
			// Finishing without using a checkpoint marks the level completed with no death, and
			// the star stat fires the first time this happens.
			if (!CheckpointManager.instance.PlayerHasUsedCheckpoint) {
				if (!levelWasCompletedNoDeath && theme != LevelTheme.Christmas) {
					StatSystem.StatEventHappened (StatEvent.StarCollected, new ThemeBoolStatMetaData (theme, m_isChaselevel));
				}
				GameDataManager.instance.SetLevelCompletedNoDeath (LevelDatabase.ActiveSceneName ());
			}
		}

        // Coins are added in every case, including gambling scenes and mini-games.
        GameDataManager.instance.AddCoinsCollected (m_coinsCollect);

		TiplerController.instance.enabled = false;

        GameUIController UI = GameObject.FindObjectOfType<GameUIController>();
		if (!LevelController.instance.IsGamblingScene) {
			LevelData? levelData = LevelDatabase.instance.GetLevelDataForActiveScene();
			// For level number 14 of the Hell theme, the full-screen video plays once, and a saved
			// flag stops later repeats.
			if (levelData.Value.LevelNumber == 14 && levelData.Value.LevelTheme == LevelTheme.Hell && !GameDataManager.instance.GetHasShownEndVideo()) {
				m_levelState = LevelStates.EndScreen;
				Handheld.PlayFullScreenMovie("EndVideo.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
				GameDataManager.instance.SetHasShownEndVideo ();
			}
			UI.ShowEndScreen();
		} else {
			GameUIController UIController = GameObject.FindObjectOfType<GameUIController> ();
			UIController.ReturnToMainMenuWithSFX ();
		}
	}

	/// <summary>
	/// false lowers the count, with no lower bound checked.
	/// </summary>
	public void SetPineappleCollected(bool collected) {
		if (collected) {
			++m_numOfPineapplesCollected;
		}
		else {
			--m_numOfPineapplesCollected;
		}
	}

	public void AddCoins(int num) {
		m_coinsCollect += num;
	}
	
	public void StopCoroutines() {
		// Stops every coroutine on this component, including LoadLevel, the death delay and a
		// pending reload.
		StopAllCoroutines();
	}


	// Gambling variables
	private int m_minGold;
	private int m_maxGold;
	private float m_unlovedChance;
	private float m_worthyChance;
	private float m_superiorChance;

	public int MinGold {
		get { return m_minGold; }
	}
		
	public int MaxGold {
		get { return m_maxGold; }
	}

	public float UnlovedChance {
		get { return m_unlovedChance; }
	}

	public float WorthyChance {
		get { return m_worthyChance; }
	}

	public float SuperiorChance {
		get { return m_superiorChance; }
	}
	
	/// <summary>
	/// These odds and gold limits are only stored and exposed by the read-only properties above.
	/// The flag also makes EndLevel skip progress saving, and LoadLevel does not reset it, so it
	/// lasts until SetNotGamblingScene.
	/// </summary>
	public void SetIsGamblingScene(int minGold, int maxGold, float unlovedChance, float worthyChance, float superiorChance) {
		m_isGamblingScene = true;
		m_minGold = minGold;
		m_maxGold = maxGold;
		m_unlovedChance = unlovedChance;
		m_worthyChance = worthyChance;
		m_superiorChance = superiorChance;
	}

	public void SetNotGamblingScene() {
		m_isGamblingScene = false;
	}

	/// <summary>
	/// Reset in LoadLevel, so CaptureScreenshot takes at most one shot per load.
	/// </summary>
	bool m_hasCapturedScreenshot;

	bool m_hasDied;

	bool m_sceneReloading;

	Coroutine m_deathDelayCoroutine;

	public void CaptureScreenshot() {
		if (!m_hasCapturedScreenshot) {
			m_hasCapturedScreenshot = true;
			TwitterManager.instance.TakeScreenShot ();
		}
	}
}
