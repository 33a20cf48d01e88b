// Stand-in for the Unity engine: Camera and CameraClearFlags.

namespace UnityEngine
{
    /// <summary>
    /// What a camera clears the picture with before drawing.
    /// </summary>
    public enum CameraClearFlags
    {
        /// <summary>The sky box.</summary>
        Skybox = 1,
        /// <summary>The background colour.</summary>
        SolidColor = 2
    }

    /// <summary>
    /// A camera. Nothing is drawn; the camera keeps its settings and maps world points to the
    /// screen with a real perspective projection.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The vertical field of view in degrees.</summary>
        public float fieldOfView = 60f;
        /// <summary>The distance of the near clipping plane.</summary>
        public float nearClipPlane = 0.3f;
        /// <summary>The distance of the far clipping plane.</summary>
        public float farClipPlane = 1000f;
        /// <summary>The drawing order among the cameras (higher draws later).</summary>
        public float depth;
        /// <summary>The layers the camera draws (a bit a layer).</summary>
        public int cullingMask = -1;
        /// <summary>A far clipping distance per layer (0: the far clipping plane).</summary>
        public float[] layerCullDistances = new float[32];
        /// <summary>What the picture is cleared with.</summary>
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        /// <summary>The colour the picture is cleared with.</summary>
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        /// <summary>The texture the camera draws into (null: the screen).</summary>
        public RenderTexture targetTexture;
        /// <summary>Half the height of the view of an orthographic camera.</summary>
        public float orthographicSize = 100f;

        /// <summary>
        /// The first enabled camera tagged "MainCamera" in the scene, or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Object[] cameras = Object.FindObjectsOfType(typeof(Camera));
                for (int i = 0; i < cameras.Length; i++)
                {
                    Camera camera = (Camera)cameras[i];
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Draws the camera's picture now; nothing is drawn here.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Where a world point appears on the screen: x and y in pixels from the bottom left,
        /// z its distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float width = Screen.width;
            float height = Screen.height;
            float z = local.z;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = height > 0f ? width / height : 1f;
            float d = z != 0f ? z : 1E-05f;
            float nx = local.x / (d * tan * aspect);
            float ny = local.y / (d * tan);
            return new Vector3((nx + 1f) * 0.5f * width, (ny + 1f) * 0.5f * height, z);
        }
    }
}
