using UnityEngine;

[AddComponentMenu("Vehicle/Skidmarks")]
public class VehicleSkidmarks : MonoBehaviour
{
  /// <summary>
  /// Holds the most recent instance; Awake overwrites it, so only one skidmark object is tracked.
  /// </summary>
  public static VehicleSkidmarks Active = null;
  public static int maxMarks = 1024;
  public static float markWidth = 0.275F;
  public static float groundOffset = 0.02F;
  public static float minDistance = 0.1F;
  
  int numMarks = 0;

  class markSection
  {
    public float intensity = 0.0F;
    public Vector3 pos = Vector3.zero;
    public Vector3 normal = Vector3.zero;
    public Vector4 tangent = Vector4.zero;
    public int lastIndex = 0;
    public Vector3 posl = Vector3.zero;
    public Vector3 posr = Vector3.zero;
  };

  markSection[] skidmarks = null;
  bool updated = false;

  public static void Create() {
    Active = (VehicleSkidmarks)RuntimeUtil.InstantiateFromResourceWithComponent("Skidmarks", typeof(VehicleSkidmarks));
  }


  void Awake() {
    Active = this;

    // A fixed pool of maxMarks entries; changing maxMarks later does not resize an existing pool.
    skidmarks = new markSection[maxMarks];
    for (int i = 0; i < maxMarks; i++) {
      skidmarks[i] = new markSection();
    }

    // Creates a mesh when none is assigned, so there is something to write marks into.
    if (GetComponent<MeshFilter>().mesh == null) {
      GetComponent<MeshFilter>().mesh = new Mesh();
    }
  }

  /// <summary>
  /// Adds a mark section at pos on ground with the given normal, joined to the section lastIndex
  /// (-1 starts a new mark). Returns the index of the new section, which the caller passes as
  /// lastIndex the next time; a point nearer than minDistance to the last section adds nothing and
  /// returns lastIndex, and an intensity of 0 or less ends the mark (-1). Once maxMarks sections
  /// exist, the oldest are reused.
  /// </summary>
  public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex) {
    if (intensity > 1) {
      intensity = 1.0F;
    }
    if (intensity <= 0) {
      return -1;
    }

    Vector3 markPos = pos + normal * groundOffset;
    if (lastIndex >= 0 && Vector3.Distance(markPos, skidmarks[lastIndex].pos) < minDistance) {
      return lastIndex;
    }

    int index = numMarks % maxMarks;
    markSection curr = skidmarks[index];
    curr.pos = markPos;
    curr.normal = normal;
    curr.intensity = intensity;
    curr.lastIndex = lastIndex;

    if (lastIndex >= 0) {
      // The mark's sides lie half the mark width to the left and right of its direction.
      markSection last = skidmarks[lastIndex];
      Vector3 side = Vector3.Cross(curr.pos - last.pos, normal).normalized;
      curr.posl = curr.pos + side * markWidth * 0.5F;
      curr.posr = curr.pos - side * markWidth * 0.5F;
      curr.tangent = new Vector4(side.x, side.y, side.z, 1);

      // The first section of a mark has no direction of its own and takes the second's.
      if (last.lastIndex < 0) {
        last.tangent = curr.tangent;
        last.posl = last.pos + side * markWidth * 0.5F;
        last.posr = last.pos - side * markWidth * 0.5F;
      }
    }

    numMarks++;
    updated = true;
    return index;
  }

  /// <summary>
  /// Rebuilds the mark mesh after sections were added: one quad from each section to the one
  /// before it.
  /// </summary>
  void LateUpdate() {
    if (!updated) {
      return;
    }
    updated = false;

    int count = Mathf.Min(numMarks, maxMarks);
    int segments = 0;
    for (int i = 0; i < count; i++) {
      if (skidmarks[i].lastIndex >= 0) {
        segments++;
      }
    }

    Vector3[] vertices = new Vector3[segments * 4];
    Vector2[] uvs = new Vector2[segments * 4];
    int[] triangles = new int[segments * 6];
    int s = 0;
    for (int i = 0; i < count; i++) {
      markSection curr = skidmarks[i];
      if (curr.lastIndex < 0) {
        continue;
      }
      markSection last = skidmarks[curr.lastIndex];
      vertices[s * 4 + 0] = last.posl;
      vertices[s * 4 + 1] = last.posr;
      vertices[s * 4 + 2] = curr.posl;
      vertices[s * 4 + 3] = curr.posr;
      uvs[s * 4 + 0] = new Vector2(0, 0);
      uvs[s * 4 + 1] = new Vector2(1, 0);
      uvs[s * 4 + 2] = new Vector2(0, 1);
      uvs[s * 4 + 3] = new Vector2(1, 1);
      triangles[s * 6 + 0] = s * 4 + 0;
      triangles[s * 6 + 1] = s * 4 + 2;
      triangles[s * 6 + 2] = s * 4 + 1;
      triangles[s * 6 + 3] = s * 4 + 2;
      triangles[s * 6 + 4] = s * 4 + 3;
      triangles[s * 6 + 5] = s * 4 + 1;
      s++;
    }

    Mesh mesh = GetComponent<MeshFilter>().mesh;
    mesh.Clear();
    mesh.vertices = vertices;
    mesh.uv = uvs;
    mesh.triangles = triangles;
    mesh.RecalculateBounds();
  }
}
