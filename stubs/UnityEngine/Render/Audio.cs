// Stand-in for Unity's AudioSource: keeps its clip, volume and playing state; no sound is made.
namespace UnityEngine
{
    /// <summary>
    /// Playing lasts from Play until Stop (a clip never ends: there is no sound to run out), and stops when the
    /// source is disabled. Derives from MonoBehaviour (Unity: Behaviour) so that the core calls its
    /// OnEnable/OnDisable: with playOnAwake an enabled source starts its clip, as Unity's does.
    /// </summary>
    public class AudioSource : MonoBehaviour
    {
        float m_volume = 1f;
        bool m_playing;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return m_playing && isActiveAndEnabled && clip != null; } }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_playing = clip != null;
        }
        public void Stop() { m_playing = false; }

        void OnEnable() { if (playOnAwake && clip != null) m_playing = true; }
        void OnDisable() { m_playing = false; }
    }
}
