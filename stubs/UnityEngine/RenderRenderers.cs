// Stand-in for the Unity engine: Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter and SkinQuality.

namespace UnityEngine
{
    /// <summary>
    /// How many bones may move one vertex of a skinned mesh.
    /// </summary>
    public enum SkinQuality
    {
        /// <summary>As the quality settings say.</summary>
        Auto = 0,
        /// <summary>One bone.</summary>
        Bone1 = 1,
        /// <summary>Two bones.</summary>
        Bone2 = 2
    }

    /// <summary>
    /// Base class of the components that draw. Nothing is drawn; the renderer keeps its materials
    /// and flags and reports the box it covers.
    /// </summary>
    public class Renderer : Component
    {
        internal bool m_Enabled = true;
        internal Material[] m_Materials = new Material[0];
        internal bool m_CastShadows = true;
        internal bool m_ReceiveShadows = true;

        /// <summary>Whether the renderer draws.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>Whether the object casts shadows.</summary>
        public bool castShadows
        {
            get { return m_CastShadows; }
            set { m_CastShadows = value; }
        }

        /// <summary>Whether the object receives shadows.</summary>
        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        /// <summary>
        /// The first material, shared with every renderer that uses it.
        /// </summary>
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                materials[0] = value;
                m_Materials = materials;
            }
        }

        /// <summary>
        /// All materials, shared with every renderer that uses them (the array is a copy).
        /// </summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>
        /// The first material as this renderer's own copy: the first use copies the shared material
        /// and puts the copy in its place, later uses give the same copy.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || Object.IsNull(m_Materials[0]))
                {
                    return null;
                }
                Material current = m_Materials[0];
                if (ReferenceEquals(current.m_Owner, this))
                {
                    return current;
                }
                Material copy = new Material(current);
                copy.name = current.name + " (Instance)";
                copy.m_Owner = this;
                Material[] materials = (Material[])m_Materials.Clone();
                materials[0] = copy;
                m_Materials = materials;
                return copy;
            }
            set { sharedMaterial = value; }
        }

        /// <summary>
        /// The box the renderer covers in world space: the mesh's box moved by the transform, or
        /// a box of size 1 at the object's position when there is no mesh with vertices.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Mesh mesh = GetMesh();
                if (Object.IsNull(mesh) || mesh.m_Vertices.Length == 0)
                {
                    return new Bounds(t.position, new Vector3(1f, 1f, 1f));
                }
                Bounds local = mesh.m_Bounds;
                Vector3 min = local.min;
                Vector3 max = local.max;
                Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    world.Encapsulate(t.TransformPoint(corner));
                }
                return world;
            }
        }

        /// <summary>The mesh this renderer draws, if any.</summary>
        internal virtual Mesh GetMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null ? filter.m_Mesh : null;
        }
    }

    /// <summary>
    /// Draws the mesh of the object's MeshFilter.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Draws a mesh bent by bones.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
        internal Mesh m_Mesh;
        internal SkinQuality m_Quality = SkinQuality.Auto;
        internal bool m_SkinNormals = true;

        /// <summary>The mesh that is bent.</summary>
        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        /// <summary>How many bones may move one vertex.</summary>
        public SkinQuality quality
        {
            get { return m_Quality; }
            set { m_Quality = value; }
        }

        /// <summary>Whether the normals are bent as well.</summary>
        public bool skinNormals
        {
            get { return m_SkinNormals; }
            set { m_SkinNormals = value; }
        }

        internal override Mesh GetMesh()
        {
            return m_Mesh;
        }
    }

    /// <summary>
    /// Holds the mesh that the object's MeshRenderer draws.
    /// </summary>
    public class MeshFilter : Component
    {
        internal Mesh m_Mesh;

        /// <summary>The mesh, shared with every filter that uses it.</summary>
        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        /// <summary>
        /// The mesh as this filter's own copy: the first use copies the shared mesh and puts the
        /// copy in its place; setting it sets the shared mesh.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (Object.IsNull(m_Mesh))
                {
                    m_Mesh = new Mesh();
                    m_Mesh.name = name + " Instance";
                    m_Mesh.m_Owner = this;
                }
                else if (!ReferenceEquals(m_Mesh.m_Owner, this))
                {
                    Mesh copy = (Mesh)Object.Instantiate(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    copy.m_Owner = this;
                    m_Mesh = copy;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
