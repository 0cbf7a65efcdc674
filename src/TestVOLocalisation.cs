/*
 * Plays the localised clip for the "test" key once at start.
 */
using UnityEngine;

public class TestVOLocalisation : MonoBehaviour {
	public AudioSource m_audioSource;
	
	void Start() {
		m_audioSource.clip = LocalisationSystem.Instance.GetClip("test");
		m_audioSource.Play();
	}
}
