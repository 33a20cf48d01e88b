using UnityEngine;

public class Sun : MonoBehaviour {
	public static Sun current;
	private Transform t;

	public bool debug = false;
	public Flare sunFlare;
	public string debugMsg;
	private static LightShadows shadowMode;
	public static Light[] sunlights;
	public static Light pixelSunlight;
	private static bool _useFlares = false;
	public static bool useFlares {
		get {
			return _useFlares;
		}
		set {
			if (_useFlares == value)
				return;
			_useFlares = value;
			// The flare is always put on sunlights[0], the vertex light. It must not be set before
			// Start has filled sunlights and current.
			if (_useFlares)
				sunlights[0].flare = current.sunFlare;
			else
				sunlights[0].flare = null;
		}
	}
	public static float time = 12;
	public Color dawnColor;
	public Color darkColor;
	public Color zenithColor;
	public Color nightColor;
	public Color cloudColor;
	public Texture[] cloudCookies;
	Vector3 sunDirection;
	Vector3 sunPosition;
	private float sunLightIntensity;
	private float currentIntensity;

	bool isReady = false;
	static public bool allowPixelLight {
		get {
			return SettingsManager.Settings.usePixelLight;
		}
	}
	public static float baseSunlightIntensity = 2.2f;
	public static float minSunlightIntensity = 0.75f;

	public static LayerMask affectedByVertexSun = LayerManager.CreateInclusiveMask( new int[] {
		13, 12, 26, 0, 8, 9, 22, 11, 15, 29, 4
	} );

	public static LayerMask affectedByPixelSun = LayerManager.CreateInclusiveMask( new int[] {
		20, 18, 31, 30, 10, 24, 23
	} );

	public static LayerMask affectedBySun = LayerManager.CreateInclusiveMask( new int[] {
		13, 26, 12, 0, 8, 9, 22, 11, 15, 30, 29, 4, 20, 31, 18, 10, 24, 23
	} );
	public static float domeRadius = 50f;
	public static float sunHeight = 35f;

	void Start() {
		// Check if we already exist
		if (current != null) {
			Debug.LogError( "Sun.Start() Sun alread in scene", gameObject );
			DestroyImmediate( this );
			return;
		}

		current = this;

		// Get our transform
		t = transform;
		// The sun is unparented so that localPosition is in world space, as the dome math expects.
		t.parent = null;

		Light s = light;
		if (s == null)
			s = gameObject.AddComponent<Light>();
		s.shadows = LightShadows.None;
		s.type = LightType.Directional;
		s.renderMode = LightRenderMode.ForceVertex;
		s.cullingMask = affectedBySun;

		if (allowPixelLight) {
			// With the pixel light on, the vertex light is narrowed to its own layers and a child
			// light covers affectedByPixelSun. Together they match affectedBySun.
			s.cullingMask = affectedByVertexSun;

			GameObject go = new GameObject( "pixel" );
			go.transform.parent = t;
			go.transform.localPosition = Vector3.zero;
			go.transform.localEulerAngles = Vector3.zero;
			Light pixellight = go.AddComponent<Light>();
			if (SettingsManager.Settings.useDynamicShadowForPlayer) {
				if (SettingsManager.Settings.useSoftShadows) {
					shadowMode = LightShadows.Soft;
				} else {
					shadowMode = LightShadows.Hard;
				}
			} else {
				shadowMode = LightShadows.None;
			}
			pixellight.type = LightType.Directional;
			pixellight.shadows = shadowMode;
			pixellight.renderMode = LightRenderMode.ForcePixel;
			pixellight.shadowObjectSizeBias = 0.025f;
			pixellight.shadowConstantBias = 0.1f;
			pixellight.cullingMask = affectedByPixelSun;
			sunlights = new Light[] { s, pixellight };
			pixelSunlight = pixellight;
		} else {
			sunlights = new Light[] { s };
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			minSunlightIntensity = 1f;
		}
		if (!allowPixelLight) {
			// Without a pixel light the base intensity is halved, but not below 1. Example: 2.2
			// becomes 1.1.
			baseSunlightIntensity = Mathf.Max( 1f, baseSunlightIntensity / 2f );
		}
		isReady = true;
	}

	//Set the position of the sun on the dome
	void Update() {
		if (!isReady)
			return;
		if (!debug) {
			// Debug mode reads Environment.time instead of gameplay time.
			time = Gameplay.time_hoursOfDay;
		} else {
			time = Environment.time;
		}
		SetSunPosition();
		UpdateSunLightColor();
	}

	float cloudRot = 0;
	public void SetSunPosition() {

		// How far along in its day is our sun
		float rotation = 360.0f * (time / 24);

		// The same position in the day, in radians
		float rotationRadian = 2.0f * Mathf.PI * (time / 24);

		// The desired vector at which our sun will be placed
		sunDirection.x = domeRadius;
		// At midnight (time 0) the cosine is 1, so the height is -sunHeight. At noon it is
		// +sunHeight. x is fixed at domeRadius and the AngleAxis rotation below swings it round
		// the vertical axis once per 24 hours.
		sunDirection.y = -Mathf.Cos( rotationRadian ) * sunHeight;
		sunDirection.z = 0;

		// Rotate the sun around the dome
		sunPosition = Quaternion.AngleAxis( rotation, Vector3.up ) * sunDirection;

		// Set the position of the sun, and make it always face center
		if (!StateMachine.GameViewIsVisible) {
			// While the game view is hidden, the position eases toward the target at 25% of
			// deltaTime. Otherwise it snaps straight to the target.
			t.localPosition = Vector3.Lerp( t.localPosition, sunPosition, Time.deltaTime * 0.25f );
		} else {
			t.localPosition = sunPosition;
		}
		t.LookAt( Vector3.zero );

		//Rotate the cloud cookie
		var rot = t.eulerAngles;
		// This advances 0.1 degree per second. Overwriting z after LookAt is what turns the
		// cookie.
		cloudRot += Time.deltaTime / 10;
		rot.z = cloudRot;
		t.eulerAngles = rot;

		if (pixelSunlight == null)
			return;

		// Below 3 units of height the pixel light casts no shadows. Above that it returns to the
		// mode chosen in Start.
		if (t.localPosition.y < 3) {
			pixelSunlight.shadows = LightShadows.None;
		} else {
			pixelSunlight.shadows = shadowMode;
		}
	}

	private void UpdateSunLightColor() {
		//Calculate sunset/dawn colors
		if (time < 4) {
			sunColor = nightColor;
		} else if (time < 7) {
			sunColor = MathS.ColorLerp(
				nightColor,
				dawnColor, RangeBetween( 4, 7, time ) );
		} else if (time < 11) {
			sunColor = MathS.ColorLerp(
				dawnColor,
				zenithColor, RangeBetween( 7, 11, time ) );
		} else if (time < 14) {
			sunColor = zenithColor;
		} else if (time < 16) {
			sunColor = MathS.ColorLerp(
				zenithColor,
				dawnColor, RangeBetween( 14, 16, time ) );
		} else if (time < 18) {
			sunColor = MathS.ColorLerp(
				dawnColor,
				darkColor, RangeBetween( 16, 18, time ) );
		} else if (time < 20) {
			sunColor = MathS.ColorLerp(
				darkColor,
				nightColor, RangeBetween( 18, 20, time ) );
		} else {
			sunColor = nightColor;
		}

		//Clouds add tint
		sunColor = MathS.ColorLerp( sunColor, cloudColor, Environment.CloudCoverage );

		//Calculate sunset/dawn intensity
		if (time < 4) {
			intensity = 0;
		} else if (time < 7) {
			intensity = RangeBetween( 4, 7, time );
		} else if (time < 16) {
			intensity = 1;
		} else if (time < 21) {
			// With this call order the result is 0 for every hour from 16 to 21, so intensity
			// drops from 1 to 0 at 16.
			intensity = RangeBetweenInverse( 21, 16, time );
		} else {
			intensity = 0;
		}

		//Clamp intensity and apply it.
		sunLightIntensity = Mathf.Max( intensity * baseSunlightIntensity, minSunlightIntensity );

		if (StateMachine.GameViewIsVisible) {
			currentIntensity = MathS.Lerp( currentIntensity, sunLightIntensity, Time.deltaTime * 5 );
		} else {
			currentIntensity = sunLightIntensity;
		}

		if (allowPixelLight) {
			// These thresholds pick a cookie by CloudCast: below 2 there is none, 2–5 uses index
			// 0, 5–8 uses index 1, and 8 and up uses index 2. cloudCookies therefore needs at
			// least three entries.
			if (Environment.CloudCast < 2f) {
				pixelSunlight.cookie = null;
			} else if (Environment.CloudCast < 5f) {
				pixelSunlight.cookie = cloudCookies[0];
			} else if (Environment.CloudCast < 8f) {
				pixelSunlight.cookie = cloudCookies[1];
			} else
				pixelSunlight.cookie = cloudCookies[2];
			// The clamp keeps the shadow strength between 0.3 and 1. At full day 0.7 * 1 gives
			// 0.7, and at night the 0 is raised to 0.3.
			pixelSunlight.shadowStrength = Mathf.Clamp( 0.7f * intensity, 0.3f, 1f );
		}

		//Set the color of the dynamic lights and the ambient color shaders
		Shader.SetGlobalColor( "_SunAmbient", sunColor );

		foreach (Light s in sunlights) {
			s.color = sunColor;
			s.intensity = currentIntensity;
		}
	}
	/// <summary>
	/// Get a value thats inbetween the range specified, clamped to 0-1.
	/// If value is below min or greater than max bounds, it will return 0;
	/// 
	/// Example:  if RangeBetween(5, 10, 7) == 0.4
	/// </summary>
	public static float RangeBetween(float min, float max, float x) {

		// The test is inclusive at both ends, so x == max gives 1. Outside the range the result is
		// 0, even above max.
		if (max - x >= 0 && min - x <= 0) {
			return Mathf.Clamp01( ((float)x - min) / (max - min) );
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Get a value thats inbetween the range specified, where min is the larger bound, clamped to 0-1.
	/// If value is above min or below max bounds, it will return 0;
	/// 
	/// Example:  if RangeBetweenInverse(10, 5, 7) == 0.6
	/// </summary>
	public static float RangeBetweenInverse(float min, float max, float x) {
		// Here min is the upper bound. The quotient is negative inside the range, so Clamp01
		// returns 0 for every x that passes this test. The range is accepted inclusively, so x
		// equal to min or max is also accepted.
		if (max - x <= 0 && min - x >= 0) {
			return Mathf.Clamp01( ((float)x - min) / (max - min) );
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Export a value between 0 and 1. Anything below min will return 0, and anything above/after max will return 1.
	/// 
	/// Example:  if RangeBetweenAndAfter(10, 15, 13) == 0.6
	/// </summary>
	public static float RangeBetweenAndAfter(float min, float max, float x) {
		return Mathf.Clamp01( ((float)x - min) / (max - min) );
	}

	/// <summary>
	/// Get a value thats inbetween the two ranges specified, each range contributing at most 1.
	/// If the value is below max, or above min2, it will only count for one range.
	/// 
	/// Example:  if RangeBetween(0, 1, 8, 10, 9) == 1.5
	/// </summary>
	public static float RangeBetween(float min, float max, float min2, float max2, float x) {
		// Each range adds at most 1, so the result spans 0 to 2. Below min both terms are 0 and
		// past max2 the sum is 2. Example: (0, 1, 8, 10, 9) gives 1 + 0.5 = 1.5.
		return Mathf.Min( Mathf.Max( 0, x - min ) / (max - min), 1 ) + Mathf.Min( Mathf.Max( 0, x - min2 ) / (max2 - min2), 1 );
	}
	/// <summary>
	/// Get the value thats between this range that has the target value in between it (meaning, is already clamped between that range)
	/// 
	/// Example:  if RangeOffset(10, 15, 20, 18) == 1.6
	/// </summary>
	public static float RangeOffset(float min, float target, float max, float x) {
		// The sum spans 0 to 2: the first term fills from min to target and the second from target
		// to max. Example: (10, 15, 20, 18) gives 1 + 0.6 = 1.6.
		return Mathf.Min( Mathf.Max( 0, x - min ) / (target - min), 1 ) + Mathf.Min( Mathf.Max( 0, x - target ) / (max - target), 1 );
	}
	public static Color sunColor;
	private float intensity;
}
