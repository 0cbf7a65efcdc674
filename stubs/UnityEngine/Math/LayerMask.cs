// Stand-in for Unity's UnityEngine.LayerMask (a bit mask over a fixed layer table, no engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        // The project's layers by index.
        private static readonly Dictionary<int, string> s_layers = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" },
            { 8, "Pipe" }, { 9, "PhysicsParticle" }, { 10, "AlwaysSolid" }, { 11, "Tipler" },
        };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        /// <summary>
        /// Names resolve only against the fixed table above, not against the layers configured in a
        /// Unity project.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            foreach (KeyValuePair<int, string> pair in s_layers)
                if (pair.Value == layerName) return pair.Key;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
