/*
 * Keeps three master volume levels for music, effects and voice, each stored as 0 or 1 and lowered
 * to 0.4 while voice plays, and applies them to the music AudioSource. The enable flags are read
 * from and written back to GameDataManager's saved profile, and every other listener gets the
 * levels through the m_volumeChangedCB delegate. Music tracks are loaded from Resources by name,
 * and the fade-out coroutine uses the Playing/Fading/Stopped state so that only one fade runs at a
 * time. Toggle methods also play a feedback clip through SFXPlayer components assigned in the
 * inspector.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
		/// <summary>
		/// Listeners always get the arguments in the order music, effects, voice, matching the
		/// private level fields.
		/// </summary>
		public delegate void VolumeChanged(float BGMaster, float SFXMaster, float VOMaster);

		public AudioSource		m_bgmAudioSource;

		/// <summary>
		/// Set in Awake, so other scripts can use it only after this object has woken; if there are
		/// several managers, the last one to wake wins.
		/// </summary>
		public static AudioManager instance;

		public AudioClip		m_audioClip;
		public SFXPlayer		m_sfxOnSFX;
		public SFXPlayer		m_sfxOffSFX;
		public SFXPlayer		m_musicOnSFX;
		public SFXPlayer		m_musicOffSFX;
		public SFXPlayer		m_nextSFX;
		public SFXPlayer		m_retrySFX;
		public SFXPlayer		m_gamblingTropicalSFX;
		public SFXPlayer		m_gamblingNuclearSFX;
		public SFXPlayer		m_gamblingHellSFX;

		/// <summary>
		/// Every broadcast below checks this for null first, because invoking a delegate with no
		/// subscribers would throw.
		/// </summary>
		public VolumeChanged	m_volumeChangedCB;

	private	float m_bgmMasterVolumeLevel				= 1.0f;					// Background music master volume level
	public	float m_sfxMasterVolumeLevel				= 1.0f;					// Sound effects master volume level
	private float m_voMasterVolumeLevel					= 1.0f;					// Voice master volume level
	/// <summary>
	/// Guards FadeOutBGMTrack: only Playing can start a fade. PlayBGMTrack sets it back to Playing
	/// and the coroutine ends at Stopped.
	/// </summary>
	private MusicState m_musicState = MusicState.Stopped;
	/// <summary>
	/// One instance is reused for every yield of the fade loop instead of allocating one per frame.
	/// </summary>
	private WaitForEndOfFrame m_waitForEndOfFrame = new WaitForEndOfFrame();
	
	private enum MusicState { Playing, Fading, Stopped };

	public float MasterVolume {
		get { return m_bgmMasterVolumeLevel; }
	}

	public float SFXMasterVolume {
		get { return m_sfxMasterVolumeLevel; }
	}

	public float VOMasterVolume {
		get { return m_voMasterVolumeLevel; }
	}

	public void AddVolumeChangedCB(VolumeChanged cb)
	{
		m_volumeChangedCB += cb;
	}

	public void RemoveVolumeChangedCB(VolumeChanged cb)
    {
			m_volumeChangedCB -= cb;
	}

	void Awake() {
			instance = this;
	}

	/// <summary>
	/// Runs after Awake, so GameDataManager.instance, which that class sets in its own Awake, is
	/// expected to exist by now.
	/// </summary>
	void Start () {
			RestoreSound();
	}

	/// <summary>
	/// Each saved flag maps to exactly 1 or 0. Only the music source is set directly; effects and
	/// voice levels reach their players through the callback.
	/// </summary>
	public void RestoreSound() {
			if (GameDataManager.instance.GetBGMMusicEnable()) {
					m_bgmMasterVolumeLevel = 1.0f;
			} else {
					m_bgmMasterVolumeLevel = 0.0f;
			}
			if (GameDataManager.instance.GetSFXEnable()) {
					m_sfxMasterVolumeLevel = 1.0f;
			} else {
					m_sfxMasterVolumeLevel = 0.0f;
			}
			if (GameDataManager.instance.GetVOEnable()) {
					m_voMasterVolumeLevel = 1.0f;
			} else {
					m_voMasterVolumeLevel = 0.0f;
			}

			m_bgmAudioSource.volume = m_bgmMasterVolumeLevel;

			if (m_volumeChangedCB != null) {
					m_volumeChangedCB(m_bgmMasterVolumeLevel, m_sfxMasterVolumeLevel, m_voMasterVolumeLevel);
			}
	}

	/// <summary>
	/// All three levels drop to 0 but the saved flags are untouched, so a later RestoreSound brings
	/// back the player's choices.
	/// </summary>
	public void PauseSound()
	{
		m_bgmMasterVolumeLevel = 0.0f;
		m_sfxMasterVolumeLevel = 0.0f;
		m_voMasterVolumeLevel = 0.0f;

		m_bgmAudioSource.volume = m_voMasterVolumeLevel;
		VOManager.instance.m_audioSource.volume = m_voMasterVolumeLevel;

		if (m_volumeChangedCB != null) {
			m_volumeChangedCB(m_bgmMasterVolumeLevel, m_sfxMasterVolumeLevel, m_voMasterVolumeLevel);
		}
	}

	public void ClearBGMTrack() {
			if (m_bgmAudioSource.clip != null) {
					m_bgmAudioSource.clip = null;
			}
	}

	/// <summary>
	/// Loads and restarts only when the requested name differs from the current clip's name, so
	/// calling it every scene with the same track keeps playback continuous.
	/// </summary>
	public void PlayBGMTrack(string track) {
		if (m_bgmAudioSource.clip == null || !m_bgmAudioSource.clip.name.Equals(track)) {

			AudioClip clip = Resources.Load<AudioClip>("Audio/bgm/" + track);

			// Stops a running fade so it can't keep lowering the volume of the new track.
			StopAllCoroutines();
			m_bgmAudioSource.clip = clip;
			// Resets the volume, because a finished fade leaves the source at 0.
			m_bgmAudioSource.volume = m_bgmMasterVolumeLevel;
			m_bgmAudioSource.Play();
			m_musicState = MusicState.Playing;
		}
	}

	public void StopBGTrack() {
		m_bgmAudioSource.Stop();
	}

	public void FadeOutBGMTrack(float fadeOutSpeed) {
		// A second call during a fade, or a call after the fade finished, does nothing until
		// PlayBGMTrack sets Playing again.
		if (m_musicState == MusicState.Playing) {
			m_musicState = MusicState.Fading;
			StartCoroutine(FadeOutBGMMusic(fadeOutSpeed));
		}
	}

	/// <summary>
	/// Volume drops by fadeOutSpeed per second. For example, speed 2 from volume 1 takes about half
	/// a second. Volume stays at 0 until the next PlayBGMTrack of a different track, which also
	/// ends a fade still running. Without a clip, the state goes straight to Stopped.
	/// </summary>
	private	IEnumerator FadeOutBGMMusic(float fadeOutSpeed)
	{
		if (m_bgmAudioSource.clip != null) {
			while (m_bgmAudioSource.volume > 0) {
				m_bgmAudioSource.volume -= fadeOutSpeed*Time.deltaTime;
				yield return m_waitForEndOfFrame;
			}
		}
		m_musicState = MusicState.Stopped;
	}

	public void ToggleBGMMusic() {
		ToggleSFX();
		if (GameDataManager.instance.GetBGMMusicEnable()) {
			m_bgmMasterVolumeLevel = 0.0f;
			GameDataManager.instance.SetBGMMusicEnabled(false);
			m_musicOffSFX.PlayClip(true);
		} else {
			m_bgmMasterVolumeLevel = 1.0f;
			GameDataManager.instance.SetBGMMusicEnabled(true);
			m_musicOnSFX.PlayClip(false);
		}
		m_bgmAudioSource.volume = m_bgmMasterVolumeLevel;
	}
	
	/// <summary>
	/// Levels already at 0, meaning the player turned that channel off, stay at 0. Voice level is
	/// untouched. Example: music 1 becomes 0.4, and effects 0 stay 0.
	/// </summary>
	public void QuietMusicForVO()
	{
		if (m_bgmMasterVolumeLevel != 0.0f) {
			m_bgmMasterVolumeLevel = 0.4f;
			m_bgmAudioSource.volume = m_bgmMasterVolumeLevel;
		}
		if (m_sfxMasterVolumeLevel != 0.0f) {
			m_sfxMasterVolumeLevel = 0.4f;
		}

		if (m_volumeChangedCB != null) {
			m_volumeChangedCB(m_bgmMasterVolumeLevel, m_sfxMasterVolumeLevel, m_voMasterVolumeLevel);
		}
	}

	/// <summary>
	/// Restores only levels that are non-zero, so a channel that was off during QuietMusicForVO
	/// stays off. Example: 0.4 goes back to 1.
	/// </summary>
	public void ResumeMusicAfterVO()
	{
		if (m_bgmMasterVolumeLevel != 0.0f) {
			m_bgmMasterVolumeLevel = 1.0f;
			m_bgmAudioSource.volume = m_bgmMasterVolumeLevel;
		}
		if (m_sfxMasterVolumeLevel != 0.0f) {
			m_sfxMasterVolumeLevel = 1.0f;
		}

		if (m_volumeChangedCB != null) {
			m_volumeChangedCB(m_bgmMasterVolumeLevel, m_sfxMasterVolumeLevel, m_voMasterVolumeLevel);
		}
	}

	/// <summary>
	/// Flips the saved effects flag and plays the clip for the new state, then broadcasts all three
	/// levels.
	/// </summary>
	public void ToggleSFX() {
			if (GameDataManager.instance.GetSFXEnable()) {
					m_sfxMasterVolumeLevel = 0.0f;
					GameDataManager.instance.SetSFXEnabled(false);
					m_sfxOffSFX.PlayClip(true);
			} else {
					m_sfxMasterVolumeLevel = 1.0f;
					GameDataManager.instance.SetSFXEnabled(true);
					m_sfxOnSFX.PlayClip(false);
			}

			if (m_volumeChangedCB != null) {
					m_volumeChangedCB(m_bgmMasterVolumeLevel, m_sfxMasterVolumeLevel, m_voMasterVolumeLevel);
			}
	}

	public void ToggleVO() {
			if (GameDataManager.instance.GetVOEnable()) {
					m_voMasterVolumeLevel = 0.0f;
					GameDataManager.instance.SetVOEnabled(false);
			} else {
					m_voMasterVolumeLevel = 1.0f;
					GameDataManager.instance.SetVOEnabled(true);
			}
			// The voice source volume is set directly here as well as being broadcast.
			VOManager.instance.m_audioSource.volume = m_voMasterVolumeLevel;

			if (m_volumeChangedCB != null) {
					m_volumeChangedCB(m_bgmMasterVolumeLevel, m_sfxMasterVolumeLevel, m_voMasterVolumeLevel);
			}
	}

	public void PlayNextSFX() {
			m_nextSFX.PlayClip(false);
	}

	public void PlayRetrySFX() {
			m_retrySFX.PlayClip(false);
	}
}
