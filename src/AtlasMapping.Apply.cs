using UnityEngine;

public partial class AtlasMapping
{
    /// <summary>
    /// Use this method to optimize a gameobject at runtime, with one atlas per texture. The gameobject needs to have a mesh attached.
    /// Submesh i shows texture texIDs[i]: its uvs are fitted to 0..1 and moved into that texture's area of atlases[i]. The submeshes
    /// are then merged into one, drawn with a single (atlas) material.
    /// </summary>
    /// <param name="go">Gameobject to optimize.</param>
    /// <param name="atlases">The atlas of each texture ID.</param>
    /// <param name="texIDs">The array of texture IDs to be mapped on the atlases, one per submesh.</param>
    /// <returns><c>Mesh</c> The resulting mesh; the gameobject's own mesh is left unchanged.</returns>
    public static Mesh ApplyToGameObject(GameObject go, AtlasTexture[] atlases, string[] texIDs)
    {
        Mesh mesh = (Mesh)Mesh.Instantiate(go.GetComponent<MeshFilter>().sharedMesh);
        mesh.name = go.name;

        Vector2[] uv = mesh.uv;
        for (int i = 0; i < mesh.subMeshCount && i < texIDs.Length && i < atlases.Length; i++)
        {
            int area = atlases[i] != null ? atlases[i].GetAreaByName(texIDs[i]) : -1;
            if (area < 0)
            {
                Debug.LogWarning("AtlasMapping.ApplyToGameObject() texture not found in atlas: " + texIDs[i], go);
                continue;
            }

            // Each vertex of the submesh once, so its uv is moved only once.
            int[] vertices = (int[])DeleteDuplicates(mesh.GetTriangles(i));
            uv = NormalizeUvs(uv, vertices);

            Vector2[] subUv = new Vector2[vertices.Length];
            for (int j = 0; j < vertices.Length; j++)
            {
                subUv[j] = uv[vertices[j]];
            }
            subUv = atlases[i].MoveUvsToArea(subUv, area);
            for (int j = 0; j < vertices.Length; j++)
            {
                uv[vertices[j]] = subUv[j];
            }
        }
        mesh.uv = uv;

        OptimizeAtlasMesh((MeshRenderer)go.GetComponent(typeof(MeshRenderer)), ref mesh);
        return mesh;
    }
}
