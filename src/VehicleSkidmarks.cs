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
}
