// Stand-in for the Unity engine (UnityEngine): 2D colliders as plain state holders, rigidbodies that move by
// their velocity each physics step, layers by a fixed table. Nothing collides: casts find no hits and the
// OnTrigger/OnCollision messages are never sent.

namespace UnityEngine
{
    public struct LayerMask
    {
        // the project's layers: Unity's built-in ones and those the code names
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "zombie", "boomer_zombie_explosion",
        };

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(s_Names, layerName); }

        public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] ?? "" : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private bool m_IsTrigger;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>The world box around the collider (axis-aligned, rotation left out).</summary>
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(m_Offset), Abs(Vector3.Scale(LocalSize, transform.lossyScale))); } }

        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

        private static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector2 LocalSize { get { return m_Size; } }
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 m_Velocity;
        [SerializeField] private float m_Mass = 1f;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }

        /// <summary>The change the force makes to the velocity over one physics step.</summary>
        public void AddForce(Vector2 force)
        {
            m_Velocity += force / m_Mass * Time.fixedDeltaTime;
        }

        /// <summary>The physics step: the body moves by its velocity (nothing collides).</summary>
        internal void Step(float deltaTime)
        {
            transform.position += (Vector3)(m_Velocity * deltaTime);
        }

        /// <summary>Moves the body (its transform) there at once.</summary>
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        private Vector2 m_Point;
        private float m_Distance;

        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }

    public static class Physics2D
    {
        private static readonly RaycastHit2D[] s_NoHits = new RaycastHit2D[0];

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return s_NoHits; }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) { return s_NoHits; }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) { return s_NoHits; }

        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance) { return s_NoHits; }
    }
}
