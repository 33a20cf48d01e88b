/*
 * Renders one mirror through its own camera into a shared render texture picked by TargetSide, and
 * shows the result on the target surfaces' material. In low mode, Initialize only applies the
 * simple mirror material and creates no camera. Enabling and disabling the object switch the
 * surfaces between the mirror material and the simple material. UseCameraRendering switches both
 * the material and the camera.
 */
using UnityEngine;

[AddComponentMenu("Vehicle/Back Mirror")]
public class VehicleBackMirror : MonoBehaviour
{
    static Color kGizmoColor;

    static LayerMask maskLevel = CameraControl.culling;

    /// <summary>
    /// Static, so all mirrors share one array, and each Initialize rewrites the same values before
    /// assigning it to its camera.
    /// </summary>
    static float[] cullDistances = new float[32];

    public static RenderTexture[] RenderTargets;

    bool _UseCameraRendering;
    /// <summary>
    /// The setter swaps materials only when the value changes, but it always sets the camera's
    /// enabled state.
    /// </summary>
    public bool UseCameraRendering
    {
        get
        {
            return _UseCameraRendering;
        }

        set
        {
            if (_UseCameraRendering != value)
            {
                if (value)
                    ApplyMaterials(TargetMaterial);
                else
                    ApplyMaterials(GameplayLibrary.mat_MirrorSimple);
            }
            _UseCameraRendering = value;
            levelCam.enabled = value;
        }
    }

    public Side TargetSide;

    public MeshRenderer[] TargetSurfaces;
    public Vector2 matScale;

    Material TargetMaterial;
    RenderTexture RenderTarget;

    Camera levelCam;

    bool isInitialized;

    /// <summary>
    /// Does nothing before Initialize completes, and the same holds for OnDisable.
    /// </summary>
    void OnEnable()
    {
        if (!isInitialized)
            return;

        TargetMaterial.mainTextureScale = matScale;

        for (int i = 0; i < TargetSurfaces.Length; ++i)
        {
            TargetSurfaces[i].material = TargetMaterial;
        }
    }

    void OnDisable()
    {
        if (!isInitialized)
            return;

        for (int i = 0; i < TargetSurfaces.Length; ++i)
        {
            TargetSurfaces[i].material = GameplayLibrary.mat_MirrorSimple;
        }
    }


    public void Initialize(bool low)
    {
        if (low)
        {
            TargetMaterial = GameplayLibrary.mat_MirrorSimple;
            ApplyMaterials(TargetMaterial);

            _UseCameraRendering = false;
            return;
        }

        if (TargetSide == Side.Left)
        {
            TargetMaterial = GameplayLibrary.mat_MirroLeft;
            RenderTarget = GameplayLibrary.rtex_MirroLeft;
        }
        else if (TargetSide == Side.Right)
        {
            TargetMaterial = GameplayLibrary.mat_MirroRight;
            RenderTarget = GameplayLibrary.rtex_MirroRight;
        }
        else if (TargetSide == Side.Both)
        {
            TargetMaterial = GameplayLibrary.mat_MirroInterior;
            RenderTarget = GameplayLibrary.rtex_MirroInterior;
        }

        levelCam = gameObject.AddComponent<Camera>();

        levelCam.fieldOfView = 40;
        levelCam.enabled = false;
        levelCam.clearFlags = CameraClearFlags.SolidColor;
        levelCam.farClipPlane = CameraControl.cullingDistance;
        for (int i = 0; i < 32; ++i)
        {
            // Selected layers use shorter distances, e.g. layer 9 at half the culling distance.
            cullDistances[i] = CameraControl.cullingDistance;
        }
        cullDistances[9] = CameraControl.cullingDistance/2;
        cullDistances[23] = 150;
        cullDistances[24] = 150;
        cullDistances[10] = 150;
        cullDistances[27] = 150;
        levelCam.layerCullDistances = cullDistances;
        levelCam.nearClipPlane = 0.1f;
        levelCam.cullingMask = maskLevel;
        levelCam.targetTexture = RenderTarget;
        levelCam.backgroundColor = Color.black;
        levelCam.depth = -2;

        // This deactivation happens while isInitialized is still false, so OnDisable returns early
        // and the surfaces are not switched to the simple material. The mirror material applied
        // below therefore stays in place.
        gameObject.active = false;

        _UseCameraRendering = true;


        TargetMaterial.mainTextureScale = matScale;


        ApplyMaterials(TargetMaterial);

        isInitialized = true;
    }

    /// <summary>
    /// When no surfaces are assigned, falls back to this object's MeshRenderer or, if it has no
    /// renderer, to the parent's. Later calls then reuse that choice.
    /// </summary>
    void ApplyMaterials(Material mat)
    {
        if (TargetSurfaces == null || TargetSurfaces.Length < 1)
        {
            if (renderer == null)
                TargetSurfaces = new MeshRenderer[] { transform.parent.GetComponent<MeshRenderer>() };
            else
                TargetSurfaces = new MeshRenderer[] { GetComponent<MeshRenderer>() };
        }

        for (int i = 0; i < TargetSurfaces.Length; ++i)
        {
            TargetSurfaces[i].sharedMaterial = mat;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = kGizmoColor;
        Gizmos.DrawRay(transform.position, transform.forward);
    }
}
