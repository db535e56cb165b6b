// Stand-in for Unity's rendering types (nothing is drawn): renderers, Material, Shader, textures, ParticleSystem, GUIText/GUITexture, OcclusionPortal.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        // No shader files exist here: each name stands for one shared Shader object.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find returns null for a name it does not know; this stub makes a
            // Shader for any name, so a lookup here never fails.
            Shader shader;
            if (!loaded.TryGetValue(name, out shader) || shader == null) loaded[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Texture m_MainTexture;
        [SerializeField] int m_RenderQueue = 2000;
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            name = source.name; m_Shader = source.m_Shader; m_Color = source.m_Color; m_MainTexture = source.m_MainTexture;
            m_RenderQueue = source.m_RenderQueue;
            foreach (var f in source.m_Floats) m_Floats[f.Key] = f.Value;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
        public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        Material m_Instance;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; m_Instance = null; } }
        /// <summary>
        /// A Unity renderer can hold several materials, but this stub keeps at most one, so the
        /// array has one entry or none.
        /// </summary>
        public Material[] sharedMaterials { get { return m_SharedMaterial != null ? new[] { m_SharedMaterial } : new Material[0]; } }
        // As in Unity, reading gives this renderer its own copy of the shared material, named "X (Instance)".
        public Material material
        {
            get
            {
                if (m_Instance == null || m_SharedMaterial != m_Instance)
                {
                    m_Instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null) { name = "Default-Material" };
                    m_Instance.name += " (Instance)";
                    m_SharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set { m_SharedMaterial = value; m_Instance = null; }
        }
        [SerializeField] Bounds m_LocalBounds;
        // There is no mesh: the box drawn, in the object's space, is what the drawing component (a sprite) sets; empty by default.
        public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }
        public Bounds bounds { get { return Collider.BoxBounds(transform, m_LocalBounds.center, m_LocalBounds.size); } }
        // Seen when enabled and inside the view of an enabled camera whose culling mask has the object's layer.
        public bool isVisible
        {
            get
            {
                if (!m_Enabled || !gameObject.activeInHierarchy) return false;
                foreach (var camera in Camera.allCameras)
                    if ((camera.cullingMask & (1 << gameObject.layer)) != 0 && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), bounds)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public enum TextureFormat { BGRA32 = 14 }

    public class Texture : Object
    {
        static int nextId;
        readonly int m_NativeId = ++nextId;
        [SerializeField] protected int m_Width, m_Height;
        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
        // A stand-in id for the graphics side.
        public int GetNativeTextureID() { return m_NativeId; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }
        /// <summary>
        /// Only the size changes here and no pixel data exists, so Apply below does nothing,
        /// whereas Unity's Apply uploads pixel changes to the graphics card.
        /// </summary>
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; return true; }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
    }

    public class ParticleSystem : Component
    {
        bool m_Playing = true;
        public bool isPlaying { get { return m_Playing; } }

        public void Play(bool withChildren)
        {
            foreach (var p in Systems(withChildren)) p.m_Playing = true;
        }

        public void Pause(bool withChildren)
        {
            foreach (var p in Systems(withChildren)) p.m_Playing = false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public enum TextAlignment { Center = 1 }
    public enum TextAnchor { MiddleCenter = 4 }

    public class GUIText : Behaviour
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] TextAlignment m_Alignment;
        [SerializeField] TextAnchor m_Anchor;
        public string text { get { return m_Text; } set { m_Text = value; } }
        public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
    }

    public class GUITexture : Behaviour
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class OcclusionPortal : Component
    {
        [SerializeField] bool m_Open = true;
        public bool open { get { return m_Open; } set { m_Open = value; } }
    }
}
