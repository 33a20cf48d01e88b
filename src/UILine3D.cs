/*
 * Keeps one static line mesh on a single scene object; callers shape it through static setters and
 * then redraw it with Update. SetPoints or SetPoint fill the shared vertex array. Update hides the
 * renderer when fewer than two vertices exist, lifts the object to height Y, and rebuilds the mesh
 * when the vertex count differs from lastVerticesBuilt or a rebuild is requested.
 */
using UnityEngine;

[AddComponentMenu("UI/Line 3D")]
public partial class UILine3D : MonoBehaviour {

    public static UILine3D Line;

    public static int crossSegments = 4;
    public static float radius = 0.5f;
    private static int lastVerticesBuilt = 0;
    private static Vector3[] vertices;

    public static Material material;
    public static float Y = 0;


    public static bool Enabled { get{return mr.enabled;} set{mr.enabled = value; }}

    private static Vector3[] crossPoints;
    private static int lastCrossSegments = 0;

    private static MeshFilter mf;
    private static MeshRenderer mr;

    private static Material[] mats;

    /// <summary>
    /// This must run before Update or Enabled use mf and mr, because it is what creates them.
    /// </summary>
    private void Start()
    {
        Line = this;
        material = (Material)GameplayLibrary.AssetContainer.GetAsset("line"); 

        mf = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
        mr = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));

        mr.sharedMaterial = material;
    }

    public static void Update(bool refreshMesh, bool refreshBounds)
    {
        if (vertices == null || vertices.Length <= 1)
        {
            mr.enabled = false;
            return;
        }
        mr.enabled = true;
        Line.transform.position = Vector3.up * Y;


        if(lastVerticesBuilt != vertices.Length || refreshMesh)
        {
            RebuildMesh();
            refreshMesh = false;
        }
        if(refreshBounds){
            mf.sharedMesh.RecalculateBounds();
            mf.sharedMesh.RecalculateNormals();
            refreshBounds = false;
        }
    }
    public static void Clear()
    {
        if(mr)mr.enabled = false;
        vertices = new Vector3[]{Vector3.zero, Vector3.forward};
    }

    public static void SetPoints(Vector3[] points)
    {
        // Fewer than two points are ignored and the previous vertices stay. Otherwise two extra
        // vertices extend each end by 1% of its end segment: points (0,0,0) and (10,0,0) give
        // (-0.1,0,0), (0,0,0), (10,0,0), (10.1,0,0).
        if (points.Length < 2) return;

        vertices = new Vector3[points.Length+2];

        Vector3 dir = (points[0]-points[1]) * 0.01f;
        vertices[0] = dir + points[0];

        dir = (points[points.Length-1]-points[points.Length-2])*0.01f;
        vertices[vertices.Length-1] = dir + points[points.Length-1];

        for (int c = 0; c < points.Length; c++)
            vertices[c+1] = points[c];
    }

    public static void SetPoint(int id, Vector3 point)
    {
        // Height is flattened here; the line's height comes from Y, through the object position
        // that Update sets.
        point.y = 0;
        vertices[id] = point;
    }

    public static void SetVertexCount(int count)
    {
        vertices = new Vector3[count];
    }

    public static void SetWidth(float width)
    {
        radius = width;
    }

    public static void SetColor(Color color)
    {
        // This changes the shared material asset, so every renderer using it changes colour.
        material.SetColor("_Color", color);
    }
}
