/*
 * Drives the sky domes, fog, ambient light and weather each frame from the hour of day, keeping
 * one active instance in the static current. Start registers the instance and, when standalone,
 * calls Initialize with the main camera; otherwise Initialize must be called by other code, since
 * Update does nothing until isReady is set. Each Update derives the hour, moves the domes under
 * the camera and weights the dawn overlay sky. It then runs SkyUpdate and WeatherUpdate, applies
 * weather fog and publishes static values such as CloudCoverage, Darkness and
 * CarsNeedLightsProbability for other code to read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Level/Environment")]
public class Environment : MonoBehaviour
{
    #region Public parameters
    /// <summary>
    /// Hour at which night ends; with NightBegin it sets the overlay dome's rotation and the Night
    /// flag.
    /// </summary>
    public static float	NightEnd 		= 7f;		// time in hours
    public static float	NightBegin	= 17f;
    
    /// <summary>
    /// Overwritten from the weather setting in Initialize; when false, no new wet period is
    /// started.
    /// </summary>
    public static bool	allowWeather	= true;
    #endregion

    #region Public vriables
    static bool	log;

    public static Environment	current;

    /// <summary>
    /// Writing the level rescales the current dome: the level over LEVELS is lerped between
    /// NORMAL_FAR and MAX_FAR, with height at 0.8 of that. Level 3 gives 3/3 = 1, so far1 is 33 and
    /// height 26.4; level 0 gives 17 and 13.6. The lerp is unclamped, so levels above 3 go past 33.
    /// </summary>
    public static int	DistanceLevel {
    	set {
    		_distanceLevel 	= value;
    		float	far1		= MathS.LerpUnclamped (NORMAL_FAR , MAX_FAR , _distanceLevel / LEVELS);
    		if (current)
				current.transform.localScale = new Vector3 (far1 , far1 * .8f , far1);
    	}
    	get { return _distanceLevel; }
    }
    static int			_distanceLevel;

    public static float CloudCoverage;
    public static float CloudCast;
    public static float Darkness;
	public static float CarsNeedLightsProbability;
    public static float Rain;
    public static bool Night;

    /// <summary>
    /// True outside the fixed 7:00 to 18:00 range, unlike Night, which uses NightEnd and
    /// NightBegin; it drives base-sky switching and the ambient fade.
    /// </summary>
    static bool	SkyIsNight;

    public static float	time;
    public static float	progress;

    public static List<Sky>	Skies;

    public bool	debug;
    public float	debugTimeSpeed;
    public bool	standalone;

    public Transform	domeBase, domeOverlay, domeWeather, domeScene;
    public Color	ambientDay, ambientNight;

    public GameObject	weatherSnow, weatherRain, clouds;

    Vector3		weather_Pos;
    float		weather_CurrentStrength;
    ParticleEmitter	weather_Emitter;
    int			weather_RainStrengthLow, weather_RainStrengthUp;
    /// <summary>
    /// Seconds left in the current wet or dry period; counts down in WeatherUpdate and is reloaded
    /// from GetWeatherTime.
    /// </summary>
    public static float		weather_Timer; 
    float		weather_TimerBase;
    public static bool		weather_Active;
    bool		weather_AllowedBySky;
    Color		weather_FogColor, weather_BaseColor, weather_NightColor;
    public Color	weather_RainBaseColor, weather_RainNightColor,
    				weather_SnowBaseColor, weather_SnowNightColor;

    float		weather_FogBase;

	public bool		weather_EditorOverride;
	public int		weather_EditorForceMode;

    float		weather_DawnFog;
    /// <summary>
    /// 0 means no weather; 1 to MAX_WEATHER_MODE is chosen at random when weather starts, and only
    /// mode 3 brings lightning.
    /// </summary>
    public static int		weather_CurrentMode;

    Light		weather_Lighting;
    float		weather_LightingTimer;
    bool		weather_LightingThunder;
    public AudioClip[] weather_Thunders;
    public bool		weather_Freezing;
    #endregion
    
    #region Public static and read-only variables
    public static MeshRenderer	raindropGlass;
    public static ParticleEmitter	raindropGlass_emitter;
    public static bool	raindropGlassCreated;
    
    /// <summary>
    /// Loads the raindrops prefab from Resources on first access and caches it in _raindrops.
    /// </summary>
    public static GameObject raindrops {
    	get {
	    	if (!_raindrops) 
    			_raindrops = (GameObject)UnityEngine.Resources.Load("raindrops" , typeof(GameObject));
    		return _raindrops;
    	}
    }
    static UnityEngine.GameObject _raindrops;

    /// <summary>
    /// Instance copy of the static time, written each Update.
    /// </summary>
    public float		_time;

    public static Sky	skyBase;
    int			skyBaseID;
    SkyType		skyBaseType;
    Color		skyBaseColor;

    public static Sky	skyOverlay;
    int			skyOverlayID;
    Color		skyOverlayColor;

    /// <summary>
    /// Armed when the base sky flips between day and night; the overlay sky is then replaced once
    /// the overlay is nearly transparent.
    /// </summary>
    bool		currentFadeDawnSwitch;

	Color		sceneColor;
	Color		fogColor;
    float		overlayAlpha;
    Color		overlayColor;

    bool		sky_AllowsFlare;

    float		ambientFade;
    Color		ambientColor;

    [HideInInspector]
    public bool		isReady;
    #endregion

    #region Private variables
    const float	NORMAL_FAR	= 17;
    const float	MAX_FAR		= 33;
    const float	LEVELS		= 3;

    const float	ROTATION_FULL		= 360;
    const int	MAX_WEATHER_MODE	= 3;
    const float	weather_FogMaxValue	= 35;
    const float	fogDensityScale		= 1000;

    /// <summary>
    /// Dome heights captured in Initialize; Update keeps these Y values and follows the camera only
    /// in X and Z.
    /// </summary>
    float		domeBasePosY, domeOverlayPosY, domeScenePosY;

    public static Transform	target;
    static Camera targetCamera;
    Transform		t;

    Vector3		domeBaseRotation, domeOverlayRotation;
    Vector3		planeXZ;
    #endregion

    #region Public static methods
    /// <summary>
    /// Instantiates the raindrops prefab as a child of the given renderer with an identity local
    /// transform, gives it the same shared mesh, and stores its emitter switched off and hidden.
    /// </summary>
    public static void SetRaindropGlass(MeshRenderer mr) {
    	raindropGlass	= mr;
        GameObject	drops = RuntimeUtil.InstantiateGameObject(raindrops);
    	drops.transform.parent			= raindropGlass.transform;
    	drops.transform.localPosition	= Vector3.zero;
    	drops.transform.localRotation	= Quaternion.identity;
    	drops.transform.localScale		= Vector3.one;
    	
    	drops.GetComponent<MeshFilter>().sharedMesh	= raindropGlass.GetComponent<MeshFilter>().sharedMesh;
    	
    	raindropGlass_emitter		= drops.GetComponent<ParticleEmitter>();
    	
    	raindropGlass_emitter.enabled			= false;
    	raindropGlass_emitter.renderer.enabled	= false;
    }
    #endregion
    
    #region Engine methods
    void Start ()
    {
    	// A second Environment destroys only its own component, leaving the first one as current.
    	if (current != null) {
    		if (log)
	    		Debug.LogError("Environment.Start() Environment alread in scene" , gameObject);
    		DestroyImmediate(this);
    		return;
    	}
    	current			= this;
		
    	if (!Application.isEditor)
			weather_EditorOverride	= false;
		
		overlayColor	= domeOverlay.renderer.material.GetColor("_Color");
	    domeBase.renderer.enabled		= true;
	    domeOverlay.renderer.enabled	= true;
	    domeScene.renderer.enabled		= true;
	    
		// With a StateMachine present, standalone is cleared and Initialize is left to other code.
		if (StateMachine.instance != null) {
			standalone	= false;
		}
		
		if (standalone) {
			Initialize(Camera.main);
		}
    }

    public void Initialize(Camera cam)
    {
    	// Stops running lightning coroutines, so flashes from an earlier run do not continue.
    	StopAllCoroutines();
    	
    	// Skies is static and loaded once, so later calls reuse the same list.
    	if (Skies == null)
			Skies	= new List<Sky>(Sky.Load());
		
    	targetCamera		= cam;
    	target				= cam.transform;
		t	= transform;

		DistanceLevel		= SettingsManager.Settings.viewDistance;
			
		// Freezing picks the snow prefab and snow colours, otherwise rain; each Initialize creates
		// one emitter.
		if (weather_Freezing) {
			weather_Emitter		= (ParticleEmitter)RuntimeUtil.InstantiateGameObjectWithComponent(weatherSnow , typeof(ParticleEmitter));
			
			weather_BaseColor	= weather_SnowBaseColor;
			weather_NightColor	= weather_SnowNightColor;
		}
		else {
			weather_Emitter		= (ParticleEmitter)RuntimeUtil.InstantiateGameObjectWithComponent(weatherRain , typeof(ParticleEmitter));

			weather_BaseColor	= weather_RainBaseColor;
			weather_NightColor	= weather_RainNightColor;
		}
		
		// The emitter's own emission is the one at full strength; a dry spell lasts about ten
		// minutes, a wet one a fifth of that. The weather setting switches it off.
		weather_RainStrengthLow	= (int)weather_Emitter.minEmission;
		weather_RainStrengthUp	= (int)weather_Emitter.maxEmission;
		weather_TimerBase		= 600;
		allowWeather			= SettingsManager.Settings.useWeather;
		
	    // Clearing both skies makes the SetBaseSky and SwitchOverlaySky calls below choose new
	    // ones.
	    skyOverlay		= null;
	    skyBase			= null;
	    
		domeBasePosY	= domeBase.position.y;
		domeOverlayPosY	= domeOverlay.position.y;
		domeScenePosY	= domeScene.position.y;
		
		if (debug)
			time		= 12;
		
		// A directional light pointing straight down, off until a lightning flash.
		GameObject		lg	= new GameObject("Lighting");
		lg.transform.parent			= t;
		lg.transform.localPosition	= Vector3.up * 10;
		lg.transform.localRotation	= Quaternion.LookRotation(Vector3.down);
		
		weather_Lighting			= lg.AddComponent<Light>();
		weather_Lighting.type		= LightType.Directional;
		weather_Lighting.color		= Color.white;
		weather_Lighting.enabled	= false;
		
		// About a 5% chance to begin already in weather, with random mode and strength.
		// GetWeatherTime then gives a wet period of 60 to 180 s, or a dry one of 300 to 900 s.
		if (allowWeather && UnityEngine.Random.value > 0.95) {
			weather_Active			= true;
			weather_CurrentMode		= UnityEngine.Random.Range(1, MAX_WEATHER_MODE + 1);
			weather_EditorForceMode	= weather_CurrentMode;
			weather_CurrentStrength	= UnityEngine.Random.value;

			weather_Timer			= GetWeatherTime(true);
		}
		else {
	   		weather_Active			= false;
			weather_Timer			= GetWeatherTime(false);
		}
		
		// time is whatever the static holds at this point, since Update has not run yet; after
		// noon the base starts as night.
		SetBaseSky(time > 12 ? SkyType.Night : SkyType.Day);
		SwitchOverlaySky();

		isReady	= true;
    }
    
	void Update ()
	{
		if (!isReady) return;
		
	    // In debug, time advances debugTimeSpeed hours per second and wraps at 24.
	    if (!debug)
	        time                = Gameplay.time_hoursOfDay;
	    else {
	        time                += debugTimeSpeed * Time.deltaTime;
	        time                %= 24;
	    }
	    
	    _time	= time;
	    progress	= time / 24;
	    
		// Before noon the overlay dome faces the dawn hour, after noon the dusk hour: NightEnd 7
		// gives 7/24 × 360 = 105 degrees, NightBegin 17 gives 255.
		if (time < 12) 
			domeOverlayRotation.y   = NightEnd / 24 * ROTATION_FULL;
		else
			domeOverlayRotation.y   = NightBegin / 24 * ROTATION_FULL;
		
		domeBaseRotation.y  = ROTATION_FULL / 2; // 360 / 2 rotation at base sky

		// move dome to follow camera
		domeBase.position           = new Vector3(target.position.x , domeBasePosY , target.position.z);
	    domeBase.eulerAngles        = domeBaseRotation;

		domeOverlay.position        = new Vector3(target.position.x , domeOverlayPosY , target.position.z);
	    domeOverlay.eulerAngles     = domeOverlayRotation;

		// The weather dome sits at 96.5% of the overlay dome's height.
		domeWeather.position        = new Vector3(target.position.x , domeOverlayPosY * 0.965f , target.position.z);
		
		domeScene.position        = new Vector3(target.position.x , domeScenePosY , target.position.z);
	    
	    // set sky props
		overlayAlpha                 = Sun.RangeBetween(4, 7 , time) + Sun.RangeBetweenInverse(9, 7 , time) + Sun.RangeBetween(16, 18 , time) + Sun.RangeBetweenInverse(20, 18 , time);

	    // overlayAlpha, set just above from four Sun range terms around 4 to 9 and 16 to 20 hours,
	    // weights the overlay dawn sky against the base sky.
	    SkyIsNight			= ! (time >= 7 && time <= 18);
	    
	    // The dominant sky, base below alpha 0.5 and overlay from 0.5, decides whether weather may
	    // start and whether flares are allowed.
	    if (overlayAlpha < 0.5f) {
		    weather_AllowedBySky    = skyBase.can_rain;
	    	sky_AllowsFlare			= skyBase.has_flare;
	    }
	    else {
		    weather_AllowedBySky    = skyOverlay.can_rain;
	    	sky_AllowsFlare			= skyOverlay.has_flare;
	    }

	    // SkyUpdate runs first because it sets fogColor, sceneColor and weather_FogBase used
	    // below; WeatherUpdate sets weather_CurrentStrength.
	    SkyUpdate();
	    WeatherUpdate();

		// weather override
		if (weather_CurrentStrength > 0) {
			// While any weather strength remains, flares are off and fog, both domes and the
			// camera background share one colour: the weather colour picked by Darkness, blended
			// from the sky fog by strength, with strength as alpha. Darkness here still holds the
			// previous frame's value. Strength 1 gives fog density 35/1000 = 0.035.
			Sun.useFlares						= false;
			
			weather_FogColor					=  MathS.ColorLerp(weather_BaseColor , weather_NightColor , Darkness);
			RenderSettings.fogColor				= MathS.ColorLerp(fogColor , weather_FogColor , weather_CurrentStrength);

			weather_FogColor					= RenderSettings.fogColor;
			weather_FogColor.a					= weather_CurrentStrength;
			domeWeather.renderer.material.SetColor("_Color" , weather_FogColor);
		    domeScene.renderer.material.SetColor("_Color", weather_FogColor);
	    	targetCamera.backgroundColor		= weather_FogColor;
	    	RenderSettings.fogDensity			= weather_CurrentStrength * weather_FogMaxValue / fogDensityScale;
		}
		else {
			// Without weather, density comes from weather_FogBase; a fog base of 10 gives 10/1000
			// = 0.01.
			Sun.useFlares						= sky_AllowsFlare;
			
			RenderSettings.fogColor				= fogColor;
		    domeScene.renderer.material.SetColor("_Color", sceneColor);
	    	targetCamera.backgroundColor		= fogColor;
		    RenderSettings.fogDensity			= weather_FogBase / fogDensityScale;
		}

	    // Sky cloudcover is scaled by 1/10 and added to weather strength, clamped to 0..1: cover 4
	    // with strength 0.3 gives 0.7. CloudCast drops by up to 10 with weather.
	    CloudCoverage                = Mathf.Clamp01(weather_CurrentStrength + MathS.LerpUnclamped(skyBase.cloudcover , skyOverlay.cloudcover , overlayAlpha) / 10);
	    CloudCast                    = MathS.LerpUnclamped(skyBase.cloudcast , skyOverlay.cloudcast , overlayAlpha) - Mathf.Clamp01(weather_CurrentStrength) * 10;

	    Rain                        = 0;
	    Darkness                    = Sun.RangeBetweenAndAfter(18, 20 , time) + Sun.RangeBetweenAndAfter(6, 4 , time);
	    // Weather and darkness add up, capped at 1.
	    CarsNeedLightsProbability	= Mathf.Min(1 , weather_CurrentStrength + Darkness);
	}

    /// <summary>
    /// Picks skies if missing, swaps the base sky when SkyIsNight disagrees with its type, and
    /// recomputes overlay colour, fog base, scene and fog colours and ambient light; Update applies
    /// the fog values afterwards.
    /// </summary>
    public void SkyUpdate ()
    {
        // day night dome switching
        Night	= !(time >= NightEnd && time <= NightBegin);
        
		if (skyBase == null) {
			if (! Night)	SetBaseSky(SkyType.Day);
			else			SetBaseSky(SkyType.Night);
		}

		if (skyOverlay == null) 
			SwitchOverlaySky();

        domeBase.renderer.material.color            = skyBase.tone;

        // Base switching uses SkyIsNight, not Night; each switch arms currentFadeDawnSwitch.
        if (! SkyIsNight && skyBaseType == SkyType.Night) { // to day
			SetBaseSky(SkyType.Day);
			Debug.Log("Environment.Sky_DoUpdate() change baseSky to day " + StateText());
            currentFadeDawnSwitch	= true;
        }
        if (SkyIsNight && skyBaseType == SkyType.Day) { // to night
			SetBaseSky(SkyType.Night);
			Debug.Log("Environment.Sky_DoUpdate() change baseSky to night " + StateText());
            currentFadeDawnSwitch	= true;
        }
        // The overlay is replaced only once it is nearly invisible, then the flag is cleared.
        if (currentFadeDawnSwitch && overlayAlpha < 0.001f) {
			if (log)	Debug.Log("Environment.Sky_DoUpdate() switch overlaySky");
            SwitchOverlaySky();
            currentFadeDawnSwitch	= false;
        }

        overlayColor				= skyOverlay.tone;
        overlayColor.a              = overlayAlpha;
        domeOverlay.renderer.material.SetColor("_Color", overlayColor);
		
		RenderSettings.fog			= true;
		
		// Adds up to 5 at full overlay alpha to the blended sky fog: alpha 0.5, base fog 10 and
		// overlay fog 20 give 2.5 + 15 = 17.5.
		weather_DawnFog			= overlayAlpha * 5;
		weather_FogBase		 	= weather_DawnFog + MathS.LerpUnclamped(skyBase.fog, skyOverlay.fog , overlayAlpha);
		
		// sceneColor blends from its last value toward Sun.sunColor by Time.deltaTime * 5 each
		// frame; fogColor is that colour at half alpha.
		sceneColor				= MathS.ColorLerp(sceneColor , Sun.sunColor , Time.deltaTime * 5);
		sceneColor.a			= 1;
		
		fogColor				= sceneColor;
		fogColor.a				= 0.5f;		
        // ambient light, fading to the night colour while the base sky is a night sky
        ambientFade                 = MathS.Lerp(ambientFade , SkyIsNight ? 0 : 1 , Time.deltaTime);
        ambientColor                = MathS.ColorLerp(ambientNight , ambientDay , ambientFade);

		RenderSettings.ambientLight	= ambientColor;
    }
    #endregion
    
    /// <summary>
    /// The time, the base sky, the sun colour and the ambient light with the colour it fades to,
    /// for the log.
    /// </summary>
    string StateText ()
    {
    	return "time: " + time.ToString("0.00") + ", sky: " + skyBase.name + ", sun: " + Sun.sunColor + ", ambient: " + ambientColor + " to " + (SkyIsNight ? ambientNight : ambientDay);
    }

    #region Weather methods
    /// <summary>
    /// Runs the wet and dry timer, moves strength toward its target, toggles the weather dome, and
    /// drives the emitter and, for mode 3 at high strength, lightning.
    /// </summary>
    public void WeatherUpdate ()
    {
		// Weather is placed 5 units ahead of the camera and at least 5 above the Actor.
		weather_Pos	= target.transform.TransformPoint(Vector3.forward * 5);
		weather_Pos.y	= Mathf.Max(weather_Pos.y , Actor.Position.y + 5);
		
		weather_Timer						-= Time.deltaTime;
		
		if (weather_Timer < 0) {
			// When the timer expires, a dry period becomes wet only if both sky and setting allow
			// it; otherwise a new dry period starts, which also ends a wet one.
			if (! weather_Active && weather_AllowedBySky && allowWeather) {
				weather_Timer				= GetWeatherTime(true);
				weather_CurrentMode			= UnityEngine.Random.Range(1, MAX_WEATHER_MODE + 1);
				weather_EditorForceMode		= weather_CurrentMode;
				weather_Active				= true;
			} else {
				weather_Timer				= GetWeatherTime(false);
				weather_Active				= false;
			}
		}
		
		if (weather_EditorOverride)
			weather_CurrentMode	= weather_EditorForceMode;
		
		if (weather_Active || weather_EditorOverride) {
			// Strength moves toward 1 at Time.deltaTime * .1 per frame, and falls at half that
			// rate; the mode returns to 0 once strength is below 0.01.
			weather_CurrentStrength			= MathS.Lerp(weather_CurrentStrength , 1 , Time.deltaTime * .1f);
		}
		else {
			weather_CurrentStrength			= MathS.Lerp(weather_CurrentStrength , 0 , Time.deltaTime * .05f);

			if (weather_CurrentMode > 0 && weather_CurrentStrength < .01f)
				weather_CurrentMode	= 0;
		}
		
		domeWeather.gameObject.active	= weather_CurrentStrength > 0;
		
		if (weather_Emitter == null || weather_CurrentMode < 1)
			return;


		// emiter processing
		if (weather_CurrentStrength > .75f) {
			// Particles appear only above 0.75 strength, scaling linearly to full emission:
			// strength 0.875 gives 0.125 × 4 = 0.5 of the stored bounds.
			weather_Emitter.transform.position	= weather_Pos;
			weather_Emitter.minEmission			= (weather_CurrentStrength - .75f) * 4 * weather_RainStrengthLow;
			weather_Emitter.maxEmission			= (weather_CurrentStrength - .75f) * 4 * weather_RainStrengthUp;
			weather_Emitter.emit				= true;
			
			if (! weather_Emitter.audio.isPlaying)
				weather_Emitter.audio.Play();
		}
		else {
			weather_Emitter.emit	= false;
			if (weather_Emitter.audio.isPlaying)
				weather_Emitter.audio.Stop();
		}
			
		
		// Lightning needs mode 3 and a strength of at least 0.95.
		if (weather_CurrentMode < 3 || weather_CurrentStrength < .95f)
			return;
		
		// lighting
		weather_LightingTimer	-= Time.deltaTime;
		
		// Alternates flash and thunder: a flash is followed 3 to 8 s later by a thunder clip at
		// volume 0.5 to 1.5, then 10 to 20 s pass before the next flash.
		if (weather_LightingTimer < 0) {
			if (weather_LightingThunder) {
				weather_Emitter.audio.PlayOneShot(weather_Thunders[UnityEngine.Random.Range(0 , weather_Thunders.Length)] , .5f + UnityEngine.Random.value);
				weather_LightingThunder	= false;
				weather_LightingTimer	= 10f + UnityEngine.Random.value * 10;
			}
			else {
				StartCoroutine(Weather_StrikeLighting());
				weather_LightingThunder	= true;
				weather_LightingTimer	= 3f + UnityEngine.Random.value * 5;
			}
		}
    }
    
	/// <summary>
	/// Flashes the lightning light 1 to 4 times at intensity 5 to 8, since both integer ranges
	/// exclude their upper bound.
	/// </summary>
	IEnumerator Weather_StrikeLighting ()
	{
		int		b	= UnityEngine.Random.Range(1 , 5);
		while (b > 0) {
			weather_Lighting.intensity	= UnityEngine.Random.Range(5, 9);
			weather_Lighting.enabled	= true;
			yield return UnityEngine.Random.Range(0 , 5);
			
			weather_Lighting.enabled	= false;
			yield return UnityEngine.Random.Range(0 , 3);
			
			b--;
		}
		weather_Lighting.enabled	= false;
	}
	
	/// <summary>
	/// Period length in seconds: dry is 0.5 to 1.5 × 600 = 300 to 900 s, wet a fifth of that, 60 to
	/// 180 s.
	/// </summary>
	float GetWeatherTime (bool on)
	{
		if (on)
			return (.5f + UnityEngine.Random.value) * weather_TimerBase / 5;
		else
			return (.5f + UnityEngine.Random.value) * weather_TimerBase;
	}
    #endregion
    
    #region Configuration methods
    /// <summary>
    /// Starting at a random index and wrapping, takes the first sky of the requested type whose id
    /// differs from the current base id; if none matches, id is the last index visited. forceID
    /// overrides the index and forceSky the sky, while skyBaseType follows type either way.
    /// </summary>
    public void SetBaseSky (SkyType type , int forceID=-1 , Sky forceSky=null) {
    	int		rnd	= UnityEngine.Random.Range(0 , Skies.Count);
    	int		id	= 0;
    	
    	for (int i=0;i<Skies.Count;i++) {
    		id	= (rnd + i) % Skies.Count;
    		
    		if (id == skyBaseID)	continue;
    		if (Skies[id].type == type)	break;
    	}
    	if (forceID > -1)	id	= forceID;
    	
    	skyBaseID	= id;
		if (forceSky == null) skyBase			= Skies[id];
		else skyBase			= forceSky;
        skyBaseType             = type;
        
        domeBase.renderer.material.SetTexture("_MainTex", skyBase.tex);
        domeBase.renderer.material.color                    = skyBase.tone;
    }
    /// <summary>
    /// Same wrap-around search, taking the first Dawn sky whose id differs from the current overlay
    /// id; if none is found the overlay stays. Since Sky.Load repeats skies, another id can hold
    /// the same Sky.
    /// </summary>
    public void SwitchOverlaySky () {
    	int		rnd	= UnityEngine.Random.Range(0 , Skies.Count);
    	int		id	= 0;
    	
    	for (int i=0;i<Skies.Count;i++) {
    		id	= (rnd + i) % Skies.Count;
    		
    		if (id == skyOverlayID)	continue;
    		
    		if (Skies[id].type == SkyType.Dawn) {
		    	skyOverlayID		= id;
		    	skyOverlay			= Skies[id];
				domeOverlay.renderer.material.SetTexture("_MainTex", skyOverlay.tex);
		    	return;
		    }
    	}
    }
    #endregion
    
    #region OnGUI method
    void OnGUI ()
    {
    	// Shows the hour only in debug mode.
    	if (!debug)
    		return;
    	
		Rect rect       = new Rect(5, 5, 128, 32);
		GUI.Box(rect, time.ToString());
    }
    #endregion
}
