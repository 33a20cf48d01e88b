/*
 * Turns the vertices polyline into a tube on mf's shared mesh: a cached unit circle of
 * crossSegments points is rotated and scaled onto each vertex, and neighbouring rings are joined
 * by quads. The circle is rebuilt only when crossSegments changes, and the mesh object is reused.
 */
using UnityEngine;

public partial class UILine3D
{
    /// <summary>
    /// Builds the line as a tube through the vertices: a ring of crossSegments points of the given
    /// radius around each vertex, turned to the next segment, joined by quads.
    /// </summary>
    private static void RebuildMesh()
    {
        // The circle lies in the XY plane, perpendicular to forward, so rotating forward onto a
        // segment sets the ring square to it.
        if (crossPoints == null || lastCrossSegments != crossSegments)
        {
            crossPoints = new Vector3[crossSegments];
            float theta = 2f * Mathf.PI / crossSegments;
            for (int c = 0; c < crossSegments; c++)
                crossPoints[c] = new Vector3(Mathf.Cos(theta * c), Mathf.Sin(theta * c), 0f);
            lastCrossSegments = crossSegments;
        }

        Vector3[] meshVertices = new Vector3[vertices.Length * crossSegments];
        Vector2[] uvs = new Vector2[vertices.Length * crossSegments];
        // Six indices per ring point between consecutive rings; 3 vertices and 8 segments give 24
        // mesh vertices and 2*8*6 = 96 indices.
        int[] triangles = new int[(vertices.Length - 1) * crossSegments * 6];
        Quaternion rotation = Quaternion.identity;

        for (int p = 0; p < vertices.Length; p++)
        {
            // Each ring faces along the segment to the next vertex; the last ring keeps the one
            // before.
            if (p < vertices.Length - 1)
                rotation = Quaternion.FromToRotation(Vector3.forward, vertices[p + 1] - vertices[p]);

            for (int c = 0; c < crossSegments; c++)
            {
                meshVertices[p * crossSegments + c] = vertices[p] + rotation * (crossPoints[c] * radius);
                // u runs around the ring, v from 0 at the first vertex to 1 at the last.
                uvs[p * crossSegments + c] = new Vector2((float)c / crossSegments, (float)p / (vertices.Length - 1));
            }

            if (p > 0)
            {
                for (int c = 0; c < crossSegments; c++)
                {
                    int start = ((p - 1) * crossSegments + c) * 6;
                    int last = (p - 1) * crossSegments;
                    int current = p * crossSegments;
                    // The last point wraps to 0 and closes the tube; with 8 segments, c 7 joins
                    // point 0.
                    int next = (c + 1) % crossSegments;
                    triangles[start] = last + c;
                    triangles[start + 1] = last + next;
                    triangles[start + 2] = current + c;
                    triangles[start + 3] = current + c;
                    triangles[start + 4] = last + next;
                    triangles[start + 5] = current + next;
                }
            }
        }

        Mesh mesh = mf.sharedMesh;
        if (mesh == null)
        {
            mesh = new Mesh();
            mf.sharedMesh = mesh;
        }
        // Clearing first lets a smaller vertex array be assigned without the old triangles
        // pointing past its end.
        mesh.Clear();
        mesh.vertices = meshVertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        lastVerticesBuilt = vertices.Length;
    }
}
