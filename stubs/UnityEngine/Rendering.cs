// Stand-in for the Unity engine (UnityEngine): sprites, textures, materials, shaders and renderers as plain state
// holders (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Sprites, textures, materials and renderers only keep what they are given, and nothing is
    /// drawn. Shader.Find makes up a shader for any name and keeps it. A sorting layer name that
    /// has not been seen gets the next index as its id. Bounds come from the transform, or from the
    /// sprite for a SpriteRenderer, and not from a mesh. Reading Renderer.material copies the
    /// shared material once; later reads give that same copy.
    /// </summary>
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }

    public sealed class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Bounds m_Bounds;

        private Sprite() { }

        public Texture2D texture { get { return m_Texture; } }

        /// <summary>The sprite's extent in world units around its pivot.</summary>
        public Bounds bounds { get { return m_Bounds; } }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>Every shader name is known here: the same name gives the same shader.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color
        {
            get { Color c; return m_Colors.TryGetValue("_Color", out c) ? c : Color.white; }
            set { m_Colors["_Color"] = value; }
        }

        public Texture mainTexture { get { Texture t; return m_Textures.TryGetValue("_MainTex", out t) ? t : null; } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_TextureOffsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return m_TextureOffsets.TryGetValue(name, out v) ? v : Vector2.zero; }
    }

    /// <summary>Sorting layers by name; a name met for the first time gets the next id.</summary>
    public struct SortingLayer
    {
        private static readonly List<string> s_Names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            int index = s_Names.IndexOf(name ?? "Default");
            if (index < 0)
            {
                s_Names.Add(name);
                index = s_Names.Count - 1;
            }
            return index;
        }

        internal static string IDToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : null; }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private Material m_Material;
        private bool m_MaterialInstanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        /// <summary>A unit box at the object's position, scaled like it (no mesh is known).</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        /// <summary>As in Unity, reading material gives this renderer its own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (!m_MaterialInstanced && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                }
                m_MaterialInstanced = true;
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_MaterialInstanced = true;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        /// <summary>The sprite's bounds placed and scaled like the object; empty without a sprite.</summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = m_Sprite.bounds;
                // The object's rotation is left out, so only its position and scale count. Unity's
                // world bounds grow to hold the rotated sprite.
                return new Bounds(transform.position + Vector3.Scale(local.center, transform.lossyScale), Vector3.Scale(local.size, transform.lossyScale));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
