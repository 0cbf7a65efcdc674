// Stand-in for Unity's UnityEngine.Rigidbody2D (a plain 2D body: gravity, velocity, forces; no physics engine).
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D m_bodyType = RigidbodyType2D.Dynamic;
        Vector2 m_velocity;
        Vector2 m_force;
        bool m_moving;
        Vector2 m_moveTarget;

        public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; } }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        public RigidbodyType2D bodyType
        {
            get { return m_bodyType; }
            set { m_bodyType = value; if (value == RigidbodyType2D.Static) m_velocity = Vector2.zero; }
        }
        public bool isKinematic
        {
            get { return m_bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>The body's place is its transform's x and y.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        /// <summary>Angle about z in degrees.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_velocity += force / mass;
            else m_force += force;
        }

        /// <summary>Moves the body to position at the next physics step.</summary>
        public void MovePosition(Vector2 position) { m_moveTarget = position; m_moving = true; }

        /// <summary>One physics step: dynamic bodies take gravity and forces, then every body moves.</summary>
        internal void Step(float dt)
        {
            if (m_bodyType == RigidbodyType2D.Dynamic)
                m_velocity += (Physics2D.gravity * gravityScale + m_force / mass) * dt;
            m_force = Vector2.zero;
            if (m_bodyType == RigidbodyType2D.Static) { m_moving = false; return; }
            if (m_moving) { position = m_moveTarget; m_moving = false; }
            else if (m_velocity.x != 0f || m_velocity.y != 0f) position = position + m_velocity * dt;
        }

        internal void Shift(Vector2 delta) { position = position + delta; }
    }
}
