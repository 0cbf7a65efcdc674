// Stand-in for Unity's AudioSource: keeps its clip, volume and playing state; no sound is made.
namespace UnityEngine
{
    /// <summary>
    /// Playing lasts from Play until Stop or, unless it loops, until the clip's length has run out (real time), and
    /// stops when the source is disabled. Derives from MonoBehaviour (Unity: Behaviour) so that the core calls its
    /// OnEnable/OnDisable: with playOnAwake an enabled source starts its clip, as Unity's does.
    /// </summary>
    public class AudioSource : MonoBehaviour
    {
        float m_volume = 1f;
        bool m_playing;
        float m_startedAt;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool isPlaying
        {
            get { return m_playing && isActiveAndEnabled && clip != null && (loop || Time.realtimeSinceStartup - m_startedAt < clip.length); }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_playing = clip != null;
            m_startedAt = Time.realtimeSinceStartup;
        }
        public void Stop() { m_playing = false; }

        void OnEnable() { if (playOnAwake && clip != null) { m_playing = true; m_startedAt = Time.realtimeSinceStartup; } }
        void OnDisable() { m_playing = false; }
    }
}
