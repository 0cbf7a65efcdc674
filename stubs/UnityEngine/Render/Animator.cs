// Stand-in for Unity's Animator and AnimatorStateInfo: keeps the current state and the parameters set on it; no clip is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_normalizedTime;

        public bool IsName(string name) { return name == m_name || name == "Base Layer." + m_name; }
        /// <summary>Time in the state in state lengths: 0.5 is half way, above 1 is past its end.</summary>
        public float normalizedTime { get { return m_normalizedTime; } }
        public int shortNameHash { get { return Animator.Hash(m_name); } }
    }

    /// <summary>
    /// Holds one layer. The current state is the one last played or cross-faded to (at once: no blend); its
    /// time runs with scaled time while the animator is enabled and active, each state lasting one second.
    /// Derives from MonoBehaviour (Unity: Behaviour) so that the core's frame loop runs its Update.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        const float k_stateLength = 1f;
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

        string m_state = "";
        float m_time;
        Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public float playbackTime { get; set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(Hash(stateName), layer, normalizedTime); }

        /// <summary>A hash of 0 replays the current state.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string name;
            if (stateNameHash == 0) name = m_state;
            else if (!s_names.TryGetValue(stateNameHash, out name)) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            m_state = name;
            m_time = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_bools.TryGetValue(name, out v) && v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_name = m_state, m_normalizedTime = m_time };
        }

        void Update()
        {
            m_time += Time.deltaTime / k_stateLength;
        }

        internal static int Hash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                if (h == 0) h = 1;
                lock (s_names) s_names[h] = name;
                return h;
            }
        }
    }
}
