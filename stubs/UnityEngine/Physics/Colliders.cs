// Stand-in for Unity's UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D (axis-aligned boxes, no physics engine).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>World-space axis-aligned box: centre at the transformed offset, size scaled by lossyScale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 min, max;
                GetBox(out min, out max);
                Vector2 c = (min + max) * 0.5f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }

        internal virtual Vector2 HalfSize(Vector3 scale) { return Vector2.zero; }

        /// <summary>
        /// The box ignores the transform's rotation, so a rotated collider keeps its unrotated
        /// extents, whereas Unity's BoxCollider2D turns with its object.
        /// </summary>
        internal void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector2 c = transform.TransformPoint(offset);
            Vector2 h = HalfSize(transform.lossyScale);
            min = c - h;
            max = c + h;
        }

        internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 HalfSize(Vector3 scale)
        {
            return new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) * 0.5f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>A circle counts as its enclosing box.</summary>
        internal override Vector2 HalfSize(Vector3 scale)
        {
            float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Vector2(r, r);
        }
    }
}
