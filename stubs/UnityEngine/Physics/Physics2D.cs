// Stand-in for Unity's UnityEngine.Physics2D, RaycastHit2D and Collision2D (plain box physics, no physics engine).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        internal Vector2 m_Point;
        internal Vector2 m_Normal;

        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public class Collision2D
    {
        internal Collider2D m_Collider;

        /// <summary>The other collider in the contact.</summary>
        public Collider2D collider { get { return m_Collider; } }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        const float ContactEpsilon = 0.01f;

        static readonly Vector2 s_defaultGravity = new Vector2(0f, -9.81f);
        static Vector2 s_gravity = s_defaultGravity;
        static readonly bool[,] s_ignored = new bool[32, 32];

        struct Contact { public Collider2D a, b; public Rigidbody2D bodyA, bodyB; public bool trigger; }
        static Dictionary<(int, int, bool), Contact> s_contacts = new Dictionary<(int, int, bool), Contact>();

        static Physics2D() { Engine.ResetHooks += Reset; }

        static void Reset()
        {
            s_gravity = s_defaultGravity;
            System.Array.Clear(s_ignored, 0, s_ignored.Length);
            s_contacts.Clear();
        }

        public static Vector2 gravity { get { return s_gravity; } set { s_gravity = value; } }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_ignored[layer1, layer2] = ignore;
            s_ignored[layer2, layer1] = ignore;
        }

        static bool Ignored(Collider2D a, Collider2D b) { return s_ignored[a.gameObject.layer & 31, b.gameObject.layer & 31]; }

        /// <summary>Nearest collider box (triggers included) along the ray; one the ray starts inside is hit at the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 d = direction.normalized;
            if (d.x == 0f && d.y == 0f) return best;
            if (distance < 0f) distance = float.PositiveInfinity;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Engine.All<Collider2D>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 min, max;
                // The ray is tested against each collider's axis-aligned box, so a circle is hit
                // at its enclosing square's edge, not on its round outline as in Unity.
                c.GetBox(out min, out max);
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                Vector2 n = Vector2.zero;
                if (!Slab(origin.x, d.x, min.x, max.x, new Vector2(1f, 0f), ref tMin, ref tMax, ref n)) continue;
                if (!Slab(origin.y, d.y, min.y, max.y, new Vector2(0f, 1f), ref tMin, ref tMax, ref n)) continue;
                if (tMax < 0f || tMin > tMax) continue;
                float t = tMin;
                if (t <= 0f) { t = 0f; n = -d; }
                if (t > distance || t >= bestT) continue;
                bestT = t;
                best.m_Collider = c;
                best.m_Point = origin + d * t;
                best.m_Normal = n;
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, Vector2 axis, ref float tMin, ref float tMax, ref Vector2 normal)
        {
            if (d == 0f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            Vector2 n = d > 0f ? -axis : axis;
            if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
            if (t1 > tMin) { tMin = t1; normal = n; }
            if (t2 < tMax) tMax = t2;
            return true;
        }

        /// <summary>One fixed step: move bodies, push dynamic ones out of solids, then send enter/exit messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.All<Rigidbody2D>())
                if (body.gameObject.activeInHierarchy) body.Step(dt);

            List<Collider2D> live = Engine.All<Collider2D>().Where(c => c.Live).ToList();
            Rigidbody2D[] bodies = live.Select(c => c.attachedRigidbody).ToArray();

            for (int i = 0; i < live.Count; i++)
                if (!live[i].isTrigger && bodies[i] != null && bodies[i].bodyType == RigidbodyType2D.Dynamic)
                    PushOut(live, bodies, i);

            var current = new Dictionary<(int, int, bool), Contact>();
            var boxes = new Vector2[live.Count, 2];
            // Overlaps are box against box, so two circles can make contact at their square
            // corners, where Unity's round shapes would still be apart.
            for (int i = 0; i < live.Count; i++) live[i].GetBox(out boxes[i, 0], out boxes[i, 1]);
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Rigidbody2D bi = bodies[i], bj = bodies[j];
                    if (bi == null && bj == null) continue;
                    if (bi != null && bi == bj) continue;
                    Collider2D a = live[i], b = live[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(bi) && !IsDynamic(bj)) continue;
                    if (Ignored(a, b)) continue;
                    if (boxes[i, 0].x > boxes[j, 1].x + ContactEpsilon || boxes[j, 0].x > boxes[i, 1].x + ContactEpsilon) continue;
                    if (boxes[i, 0].y > boxes[j, 1].y + ContactEpsilon || boxes[j, 0].y > boxes[i, 1].y + ContactEpsilon) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider2D s = a; a = b; b = s; Rigidbody2D sb = bi; bi = bj; bj = sb; }
                    current[(a.GetInstanceID(), b.GetInstanceID(), trigger)] = new Contact { a = a, b = b, bodyA = bi, bodyB = bj, trigger = trigger };
                }

            var gone = s_contacts.Where(p => !current.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            var added = current.Where(p => !s_contacts.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            s_contacts = current;
            // Only enter and exit messages are sent; the OnCollisionStay2D and OnTriggerStay2D
            // messages that Unity sends on every step while a contact lasts are never sent here.
            foreach (Contact c in gone) Notify(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
            foreach (Contact c in added) Notify(c, c.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
        }

        static bool IsDynamic(Rigidbody2D body) { return body != null && body.bodyType == RigidbodyType2D.Dynamic; }

        /// <summary>Moves the body of live[i] out of the solid colliders it overlaps, deepest first, along the smaller overlap axis.</summary>
        static void PushOut(List<Collider2D> live, Rigidbody2D[] bodies, int i)
        {
            Collider2D self = live[i];
            Rigidbody2D body = bodies[i];
            for (int pass = 0; pass < 8; pass++)
            {
                Vector2 aMin, aMax;
                self.GetBox(out aMin, out aMax);
                float bestArea = 0f;
                Vector2 push = Vector2.zero;
                for (int j = 0; j < live.Count; j++)
                {
                    Collider2D other = live[j];
                    if (other.isTrigger || bodies[j] == body || Ignored(self, other)) continue;
                    Vector2 bMin, bMax;
                    other.GetBox(out bMin, out bMax);
                    float ox = Mathf.Min(aMax.x, bMax.x) - Mathf.Max(aMin.x, bMin.x);
                    float oy = Mathf.Min(aMax.y, bMax.y) - Mathf.Max(aMin.y, bMin.y);
                    if (ox <= 0f || oy <= 0f || ox * oy <= bestArea) continue;
                    bestArea = ox * oy;
                    if (ox < oy) push = new Vector2(aMin.x + aMax.x < bMin.x + bMax.x ? -ox : ox, 0f);
                    else push = new Vector2(0f, aMin.y + aMax.y < bMin.y + bMax.y ? -oy : oy);
                }
                if (bestArea <= 0f) return;
                body.Shift(push);
                Vector2 v = body.velocity;
                // Velocity into the contact is simply zeroed, and no friction or bounce is
                // applied, unlike Unity, whose default physics material has friction.
                if (push.x * v.x < 0f) v.x = 0f;
                if (push.y * v.y < 0f) v.y = 0f;
                body.velocity = v;
            }
        }

        /// <summary>Sends the message to both sides: each collider's object and, if another, its body's object.</summary>
        static void Notify(Contact c, string message)
        {
            Send(c.a, c.bodyA, message, c.trigger ? (object)c.b : new Collision2D { m_Collider = c.b });
            Send(c.b, c.bodyB, message, c.trigger ? (object)c.a : new Collision2D { m_Collider = c.a });
        }

        static void Send(Collider2D self, Rigidbody2D body, string message, object arg)
        {
            GameObject go = self.gameObject;
            if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (!ReferenceEquals(body, null) && body.gameObject != null && body.gameObject != go)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
