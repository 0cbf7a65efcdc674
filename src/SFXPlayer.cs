using UnityEngine;

/// <summary>
/// Plays one sound effect through an AudioSource at the effects master level, and follows that
/// level while registered with the AudioManager.
/// </summary>
public class SFXPlayer : MonoBehaviour
{
	public AudioClip m_clip;
	public float m_volume = 1.0f;

	private AudioSource m_audioSource;
	private AudioManager m_audioManager;
	// Set while a clip plays at full level, so a level change does not silence it.
	private bool m_ignoreMute;

	/// <summary>
	/// Public so an owner can set the player up before this object's own Start runs (Boulder does
	/// this from OnEnable). Registers once with the AudioManager that exists at the time.
	/// </summary>
	public void Start()
	{
		SetupAudioSource();

		if (m_audioManager == null && AudioManager.instance != null)
		{
			m_audioManager = AudioManager.instance;
			m_audioManager.AddVolumeChangedCB(VolumeChanged);
		}
	}

	private void SetupAudioSource()
	{
		if (m_audioSource == null)
		{
			m_audioSource = GetComponent<AudioSource>();
			if (m_audioSource == null)
			{
				m_audioSource = gameObject.AddComponent<AudioSource>();
			}
		}
		m_audioSource.playOnAwake = false;
		m_audioSource.clip = m_clip;
	}

	/// <summary>
	/// Plays from the start at the current effects level, or at full level when ignoreMute is
	/// set (the confirmation played as effects are switched off).
	/// </summary>
	public void PlayClip(bool ignoreMute = false)
	{
		if (m_audioSource == null)
		{
			SetupAudioSource();
		}

		m_ignoreMute = ignoreMute;
		float level = 1.0f;
		if (!ignoreMute && AudioManager.instance != null)
		{
			level = AudioManager.instance.SFXMasterVolume;
		}
		m_audioSource.volume = m_volume * level;
		m_audioSource.Play();
	}

	public void StopClip()
	{
		if (m_audioSource != null)
		{
			m_audioSource.Stop();
		}
		m_ignoreMute = false;
	}

	private void VolumeChanged(float BGMaster, float SFXMaster, float VOMaster)
	{
		if (m_audioSource != null && !m_ignoreMute)
		{
			m_audioSource.volume = m_volume * SFXMaster;
		}
	}

	private void OnDestroy()
	{
		if (m_audioManager != null)
		{
			m_audioManager.RemoveVolumeChangedCB(VolumeChanged);
		}
	}
}
