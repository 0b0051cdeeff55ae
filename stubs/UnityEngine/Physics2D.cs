// Stand-in for the Unity engine (UnityEngine): 2D colliders as axis-aligned boxes (their world bounds), rigidbodies
// that move by their velocity each physics step, layers by a fixed table. The casts the game makes, all with a zero
// direction, find the active, enabled colliders their point or circle meets (the circle cast honouring the layer
// mask); GetRayIntersectionAll those a ray passes through. In each physics step, when two colliders' bounds begin to
// overlap, one a trigger and one with a Rigidbody2D on its object or a parent, OnTriggerEnter2D is sent to the
// scripts of both objects. Nothing is pushed apart: no collision response, no OnCollision or OnTriggerStay/Exit.
using System.Collections.Generic;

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

        /// <summary>The physics step: the body moves by its velocity (nothing pushes it back).</summary>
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

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Distance = distance;
        }

        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }

    public static class Physics2D
    {
        /// <summary>Every layer but Ignore Raycast, as Unity's casts take without a mask.</summary>
        private const int k_DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>With a zero direction: the colliders whose bounds hold the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return CircleCastAll(origin, 0f, direction, Mathf.Infinity, k_DefaultRaycastLayers);
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            return CircleCastAll(origin, radius, direction, Mathf.Infinity, k_DefaultRaycastLayers);
        }

        /// <summary>With a zero direction: the colliders on the mask's layers whose bounds meet the circle.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in ActiveColliders())
            {
                Bounds b = collider.bounds;
                Vector2 nearest = new Vector2(Mathf.Clamp(origin.x, b.min.x, b.max.x), Mathf.Clamp(origin.y, b.min.y, b.max.y));
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && (nearest - origin).sqrMagnitude <= radius * radius)
                {
                    hits.Add(new RaycastHit2D(collider, nearest, 0f));
                }
            }
            return hits.ToArray();
        }

        /// <summary>The colliders the ray passes through (each a flat box at its depth), nearest first.</summary>
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in ray.direction.z != 0f ? ActiveColliders() : new List<Collider2D>())
            {
                Bounds b = collider.bounds;
                float along = (b.center.z - ray.origin.z) / ray.direction.z;
                Vector3 point = ray.GetPoint(along);
                if (along >= 0f && along <= distance && Overlaps(b, new Bounds(point, Vector3.zero)))
                {
                    hits.Add(new RaycastHit2D(collider, point, along));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>After the bodies move in a physics step: OnTriggerEnter2D for each pair that began to overlap.</summary>
        internal static void Step()
        {
            List<Collider2D> colliders = ActiveColliders();
            Rigidbody2D[] bodies = colliders.ConvertAll(c => c.GetComponentInParent<Rigidbody2D>()).ToArray();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    // colliders on one body never meet
                    if ((a.isTrigger || b.isTrigger) && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Overlaps(a.bounds, b.bounds))
                    {
                        touching.Add((a, b));
                        if (!s_Touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            s_Touching = touching;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a && b)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private static List<Collider2D> ActiveColliders()
        {
            return new List<Collider2D>(Object.FindObjectsOfType<Collider2D>()).FindAll(c => c.enabled);
        }

        /// <summary>Whether two boxes meet in the plane (depth left out).</summary>
        private static bool Overlaps(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }
    }
}
