/*
 * Drives an overlay map camera that renders by hand each frame into a mini or large render
 * texture. The camera either lets the player zoom and drag over the map or follows the actor.
 * Awake sets the static Current used by the static methods and the Enabled setter. Initialize must
 * run before Update or LateUpdate do anything, since it sets MapCamera, the movement bounds and
 * isReady. The camera transform chases cameraLookAt, which is clamped to the bounds taken from
 * camBounds.
 */
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Controls the overlay map camera 
/// </summary>
[AddComponentMenu("UI/UI Camera")]
public class UICamera : MonoBehaviour 
{
    public static UICamera Current;
    public static bool isReady;
    
    public Transform cameraLookAt;
    
    public static Camera MapCamera;
    
    public static bool isMoving = false;
    public static bool jumpToTarget = false;
    public static bool lockInteraction = false;
    public static Rect UIArea;
    public static float CurrentZoom = 0f;
    
    public static float ZoomSpeed = 150f;
    
    public static Bounds MovementBounds = new Bounds();
    
    public Collider camBounds;
    
    public float camMoveSpeed = 250f;
    public float camMaxZoom = 600f;
    public float camMaxZoomIn = 400f;
    public float camZoomSpeedRatio = 20f;
    
    Vector3 tmp = new Vector3();
    
    #region JumpToTarget
    public static void SetTarget(Vector3 pos)
    {
        // Leaves jumpToTarget as it is, so the camera reaches this point by whichever path Update
        // is already using.
        Current.cameraLookAt.position = pos;
    }
    
    public static void Focus()
    {
        // Zeroes the height and sets jumpToTarget, so Update lerps the camera onto the point.
        Current.cameraLookAt.position = new Vector3(Actor.Position_2D.x, 0f, Actor.Position_2D.z);
        jumpToTarget = true;
    }
    
    public static void Focus(Vector3 pos)
    {
        Current.cameraLookAt.position = new Vector3(pos.x, 0f, pos.z);
        jumpToTarget = true;
    }
    #endregion
	
	void LateUpdate()
	{
		if (Actor.Driver == null || !isReady || !Enabled) return;
		
		// The chosen icon entry must be a RenderTexture, because the as cast gives null for any
		// other type.
		MapCamera.targetTexture = !UseLargeRenderTarget ? UIStyles.Icons["map_mini"] as RenderTexture : 
		    UIStyles.Icons["map_large"] as RenderTexture;
		
		// Initialize disables the camera component, so it is rendered explicitly here between
		// setting and clearing the active render texture.
		RenderTexture.active = MapCamera.targetTexture;
		
		MapCamera.Render();
		
		RenderTexture.active = null;
	}

    private void ClampToMap()
    {
        tmp = cameraLookAt.transform.position;

        tmp.x = Mathf.Clamp(tmp.x, MovementBounds.min.x, MovementBounds.max.x);
        tmp.z = Mathf.Clamp(tmp.z, MovementBounds.min.z, MovementBounds.max.z);
        tmp.y = 0f;
        
        cameraLookAt.transform.position = tmp;
    }
    
	void Update () 
	{ 
        if (Actor.Driver == null || !isReady || !Enabled) return;
		
		if (AllowInteraction)
		{
		    // Scrolling adds to CurrentZoom, clamped to 0..camMaxZoomIn, so a larger value means
		    // zoomed further in.
		    CurrentZoom += InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout", 3f) * ZoomSpeed;
            CurrentZoom = Mathf.Clamp(CurrentZoom, 0f, camMaxZoomIn);
            // The target size is camMaxZoom minus CurrentZoom; with 600 and 200 it eases toward
            // 400.
            MapCamera.orthographicSize = MathS.Lerp(MapCamera.orthographicSize, camMaxZoom - CurrentZoom, Time.deltaTime * 5f);
            
            // Pan speed grows with the visible size: at zoom 200 it is -250 * (400 / 20) = -5000.
            // The negative sign drags the map along with the mouse.
            float rawMoveSpeed = -camMoveSpeed * ((camMaxZoom - CurrentZoom) / camZoomSpeedRatio);
    
		    if (!lockInteraction && Input.GetMouseButton(0) && UIArea.Contains(Input.mousePosition))
		    {
                // Translate moves in local space, and the LookAt below rotates this point, so its
                // rotation is reset before each drag.
                cameraLookAt.transform.eulerAngles = Vector3.zero;

		        cameraLookAt.transform.Translate(
		            Input.GetAxis("Mouse X") * Time.deltaTime * rawMoveSpeed, 
		            0, 
		            Input.GetAxis("Mouse Y") * Time.deltaTime * rawMoveSpeed);
		        
		    }
		    
		    ClampToMap();
		
    		if (jumpToTarget)
    		{
    		    transform.position = Vector3.Lerp(transform.position, cameraLookAt.transform.position, Time.deltaTime * 10.0F);
    		}
    		else if (Vector3.Distance(transform.position, cameraLookAt.transform.position) > 10f)
    		{
    		    // LookAt aims from the target toward the camera, so forward times -5 points back
    		    // at the target. The camera steps 5 units per frame, not scaled by deltaTime.
    		    isMoving = true;
    		    
    		    cameraLookAt.transform.LookAt(transform.position);
    		    
    		    tmp = cameraLookAt.forward * -5f;
    		    tmp.y = 0f;
    		    
    			transform.Translate(tmp);
    		}
    		else
    		{
    		    isMoving = false;
    		    transform.position = cameraLookAt.transform.position;
    		}		    
		}
		
		else
		{   
            // Following mode: the map size is 50 plus twice the driving speed, capped at 150
            // extra. A speed of 40 gives 130.
            tmp = Actor.Position_2D;
            
            if (ActorPlayer.Vehicle != null)
            {
                MapCamera.orthographicSize = 50f + Mathf.Min(ActorPlayer.Truck.Engine_DrivingSpeed * 2f, 150f);
            }
            else
            {
                MapCamera.orthographicSize = 50f;
            }

            tmp.y = 0f;
            
            transform.localPosition = tmp;
		}
        
	}
	
	#region Enabled
	static bool _enabled;
	public static bool Enabled
    {
        get
        {
            return _enabled;
        }
        
        set
        {
            // Acts only on a change of value, and it needs Current, which Awake assigns. The UIMap
            // objects are switched only when their flag differs.
            if (_enabled != value)
            {
    			_enabled = value;
    			Current.gameObject.active = _enabled;
    			if (UIMap.uiMapsEnabled != _enabled)
    			{
    			    for (int i = 0; i < UIMap.uiMaps.Length; i++)
    			    {    
    		            UIMap.uiMaps[i].gameObject.active = _enabled;
    		        }
    		        UIMap.uiMapsEnabled = _enabled;
    			}
            }
        }
    }
	#endregion
    
    public static bool AllowInteraction = false;
    public static bool UseLargeRenderTarget = false;
	
	public void Initialize()
	{
	    Enabled = false;
	    
	    MapCamera = GetComponentInChildren<Camera>();
	    
	    MapCamera.cullingMask = (int)LayerManager.CreateInclusiveMask(
	        new int[] { 28 });
	    
	    MapCamera.enabled = false;
        MapCamera.depth = -10f;
        
        MapCamera.transform.localPosition = Vector3.up * 100f;

	    isReady = true;
	    
	    // The bounds are read before the collider's object is deactivated.
	    MovementBounds = camBounds.bounds;
	    camBounds.gameObject.active = false;
	    
	    // Starts halfway, which is 200 with the defaults, giving an orthographic size target of
	    // 400.
	    CurrentZoom = camMaxZoomIn / 2f;
	    
	    MapCamera.targetTexture = UIStyles.Icons["map_mini"] as RenderTexture;
	}
	
	void Awake () 
	{
	    // The static members dereference Current, so Awake must run before any of them.
	    Current = this;
	}
}
