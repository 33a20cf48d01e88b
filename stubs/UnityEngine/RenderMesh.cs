// Stand-in for the Unity engine: Mesh, which keeps its vertices, UVs, triangles and bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A mesh: vertices, texture coordinates and triangle lists (one per sub-mesh).
    /// </summary>
    public sealed class Mesh : Object
    {
        internal Vector3[] m_Vertices = new Vector3[0];
        internal Vector2[] m_UV = new Vector2[0];
        internal List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        internal Bounds m_Bounds;

        /// <summary>The mesh filter whose own copy this is (made by MeshFilter.mesh).</summary>
        internal MeshFilter m_Owner;

        /// <summary>
        /// Creates an empty mesh.
        /// </summary>
        public Mesh()
        {
        }

        /// <summary>The vertex positions (a copy).</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        /// <summary>The texture coordinates of the vertices (a copy).</summary>
        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        /// <summary>
        /// All triangles of all sub-meshes; setting them makes one sub-mesh.
        /// </summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                for (int i = 0; i < m_SubMeshes.Count; i++)
                {
                    all.AddRange(m_SubMeshes[i]);
                }
                return all.ToArray();
            }
            set
            {
                m_SubMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() };
            }
        }

        /// <summary>
        /// How many sub-meshes (triangle lists) the mesh has; new ones are empty.
        /// </summary>
        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                int count = value < 1 ? 1 : value;
                while (m_SubMeshes.Count > count)
                {
                    m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                }
                while (m_SubMeshes.Count < count)
                {
                    m_SubMeshes.Add(new int[0]);
                }
            }
        }

        /// <summary>The box around the vertices (after RecalculateBounds), in the mesh's space.</summary>
        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        /// <summary>The triangles of one sub-mesh (a copy).</summary>
        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
                return new int[0];
            }
            return (int[])m_SubMeshes[submesh].Clone();
        }

        /// <summary>Sets the triangles of one sub-mesh.</summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            m_SubMeshes[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
        }

        /// <summary>
        /// Empties the mesh: no vertices, UVs or triangles.
        /// </summary>
        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_UV = new Vector2[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        /// <summary>
        /// Recomputes the box around the vertices.
        /// </summary>
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++)
            {
                b.Encapsulate(m_Vertices[i]);
            }
            m_Bounds = b;
        }

        /// <summary>
        /// Recomputes the vertex normals for lighting; nothing is lit here, so nothing is kept.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }
}
