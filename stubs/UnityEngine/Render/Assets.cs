// Stand-in for Unity's asset types (Sprite, Texture2D, Material, Font, TextAsset, AudioClip): plain values, no drawing or sound.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A placeholder sprite: one unit square, 100 pixels a side, alone in its own texture.</summary>
    public class Sprite : Object
    {
        Texture2D m_texture;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }
        public Rect textureRect { get { return new Rect(0f, 0f, 100f, 100f); } }
        public Texture2D texture { get { return m_texture ?? (m_texture = new Texture2D(100, 100)); } }
    }

    /// <summary>Keeps the shader properties set on it; nothing is drawn.</summary>
    public class Material : Object
    {
        Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();

        internal Material() { }

        public void SetVector(string name, Vector4 value) { m_vectors[name] = value; }
    }

    public class Font : Object { }

    /// <summary>Placeholder clips hold no samples: each lasts one second.</summary>
    public class AudioClip : Object { public float length { get { return 1f; } } }

    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset(string text) { m_text = text ?? ""; }
        public string text { get { return m_text; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_text); } }
    }
}
