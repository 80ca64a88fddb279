// Stand-in for the Unity engine (UnityEngine): meshes, renderers, materials, textures and particle systems. They hold
// their data and draw nothing. Not the engine; just enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private int[] m_Triangles = new int[0];
        [SerializeField] private Color[] m_Colors = new Color[0];
        [SerializeField] private Bounds m_Bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            // Indices are not checked against the vertex count here, whereas Unity refuses a
            // triangle array that points past the last vertex and logs an error.
            set { m_Triangles = (int[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = (Color[])value.Clone(); }
        }

        public Bounds bounds { get { return m_Bounds; } }

        public void SetVertices(List<Vector3> inVertices)
        {
            vertices = inVertices.ToArray();
        }

        /// <summary>
        /// `submesh` is ignored, so the list replaces the whole triangle array, whereas Unity sets
        /// only the triangles of that submesh.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            triangles = inTriangles.ToArray();
        }

        public void SetColors(List<Color> inColors)
        {
            colors = inColors.ToArray();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Colors = new Color[0];
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        /// <summary>The placeholder for missing art: a unit quad centred on the origin.</summary>
        public static Mesh Quad(string name)
        {
            Mesh mesh = new Mesh { name = name };
            mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            return mesh;
        }
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        private Texture2D()
        {
        }
    }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Texture m_MainTexture;
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_MainTexture = source.m_MainTexture;
            foreach (KeyValuePair<string, Color> pair in source.m_Colors) m_Colors[pair.Key] = pair.Value;
            name = source.name;
        }

        private Material()
        {
        }

        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) { m_Colors[name] = value; }

        public void Clear()
        {
            m_Colors.Clear();
        }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            Clear();
            foreach (KeyValuePair<string, Color> pair in other.m_Colors) m_Colors[pair.Key] = pair.Value;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        private bool m_Instanced;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_Instanced = false;
            }
        }

        /// <summary>The filter's own copy of its mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    Mesh source = m_Mesh;
                    m_Mesh = source == null ? new Mesh() : Instantiate(source);
                    if (source != null) m_Mesh.name = source.name + " Instance";
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        private MaterialPropertyBlock m_PropertyBlock;
        private bool m_InstancedMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                m_Materials = new[] { value };
                m_InstancedMaterial = false;
            }
        }

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_InstancedMaterial)
                {
                    Material source = sharedMaterial;
                    sharedMaterial = source == null ? new Material((Shader)null) : new Material(source) { name = source.name + " (Instance)" };
                    m_InstancedMaterial = true;
                }
                return m_Materials[0];
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_PropertyBlock = m_PropertyBlock ?? new MaterialPropertyBlock();
            m_PropertyBlock.CopyFrom(properties);
        }

        /// <summary>The world box around the mesh this renderer draws.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter == null ? null : filter.sharedMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    /// <summary>Counts the particles it is asked to emit; nothing moves or shows.</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private Color m_StartColor = Color.white;
        private bool m_Playing;
        private int m_Emitted;

        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public bool isPlaying { get { return m_Playing; } }
        public int particleCount { get { return m_Emitted; } }

        public void Emit(int count)
        {
            // Particles never die in this stub, so particleCount only grows with each Emit,
            // whereas in Unity the count drops as particles reach the end of their lifetime.
            m_Emitted += count;
        }

        public void Play()
        {
            m_Playing = true;
        }
    }
}
