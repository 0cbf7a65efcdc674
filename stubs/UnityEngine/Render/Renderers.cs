// Stand-in for Unity's renderers and particle system (Renderer, SpriteRenderer, MeshRenderer, MeshFilter, LineRenderer, ParticleSystem): they keep their values; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_sharedMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>The material the renderer draws with; a renderer in a scene always has one, so a fresh one is made on first use.</summary>
        public Material sharedMaterial
        {
            get { return m_sharedMaterial ?? (m_sharedMaterial = new Material { name = "Default-Material" }); }
            set { m_sharedMaterial = value; }
        }

        /// <summary>World-space box: the local size scaled by the object's scale, centred on its position.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        /// <summary>Size before scaling: a unit cube for a mesh.</summary>
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Vector3 LocalSize { get { return sprite == null ? Vector3.zero : sprite.bounds.size; } }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_positions[index] = position;
        }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    /// <summary>Keeps its play state, emission rate and the count of particles emitted; nothing is simulated.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float emissionRate { get; set; } = 10f;

        public void Play() { isPlaying = true; }
        public void Emit(int count) { }
    }
}
