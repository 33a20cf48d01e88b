/*
 * Drives a non-player traffic car's visuals and sound. On Start it maps its meshes onto a randomly
 * chosen area of a shared atlas texture, sets up its lights and shadow, and starts the DoUpdate
 * coroutine, which runs once per frame while the game is running. Each frame the distance to the
 * camera picks a LOD level, and the Lod setter switches the detailed renderers, the single LOD
 * mesh, the shadow projector and the engine audio. Light meshes are drawn directly from the state
 * flags and blinkerActiveSide, and atlased meshes are shared between all cars through the static
 * atlasMeshes cache. A parked car only swaps its own mesh to the atlas and then removes this
 * component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Vehicle/NPC Car")]
public class VehicleCar_NPC : MonoBehaviour
{
	// Creating mesh-atlases is costly (system resources wise). So each mesh is combined only once and all references to the atlased object then just use the same mesh (while still keeping track of their own atlas area).
	// This ensures each unique material configuration only uses one mesh and makes it also possible to force a flush of cached atlases (because they have a static lifetime - so cars that get atlas-combined in one mission will also keep those meshes for the next mission).
	public static Dictionary<string, Mesh> atlasMeshes;

	/// <summary>
	/// Creates the cache on the first call and empties it after that. It must run before any car's
	/// Start, because SetAtlasTexture and SetParkedAtlas look up keys in this dictionary without a
	/// null check.
	/// </summary>
	public static void ResetAtlasMeshs()
	{
		if(atlasMeshes != null)
			atlasMeshes.Clear();
		else
			atlasMeshes = new Dictionary<string, Mesh>();
	}

	/// <summary>
	/// Distances in world units from CameraControl.position. They are checked from the largest down
	/// in DoUpdate, so they must stay ordered Invisible &gt; toLOD1 &gt; toLOD0.
	/// </summary>
	public static float clip_Invisible	= 200;
	public static float clip_toLOD1	= 100;
	public static float clip_toLOD0	= 50;
	
	public int _lod;
	private float distance;

	/// <summary>
	/// Only acts when the level changes, so the renderer, shadow and audio toggles happen once per
	/// transition and not every frame. Levels 0 and 1 differ only in the shadow, level 2 swaps the
	/// detailed renderers for the single LOD mesh, and any other value hides everything.
	/// </summary>
	public int Lod
	{ 
		set
		{
			if( value !=_lod )
			{
				if( value == 0 )
				{
					if(Shadow != null) Shadow.enabled = true;
					SwitchRenderers(lod0_renderers, true );
					lod1_renderer.gameObject.active = false;
					if( ! audio.isPlaying )
						audio.Play();
				}
				else if(value==1)
				{
					// LOD 1 manually
					if(Shadow != null) Shadow.enabled = false;
					SwitchRenderers(lod0_renderers, true );
					lod1_renderer.gameObject.active = false;
					if( ! audio.isPlaying )
						audio.Play();
				}
				else if(value==2)
				{
					// LOD 2 manually
					if(Shadow != null) Shadow.enabled = false;
					SwitchRenderers(lod0_renderers, false );
					lod1_renderer.gameObject.active = true;
					audio.Stop();
				}
				else
				{  
					if(Shadow != null) Shadow.enabled = false;
					SwitchRenderers(lod0_renderers, false );
					lod1_renderer.gameObject.active = false;
					audio.Stop();
				}
				_lod = value;
			}
		}
	}

	/// <summary>
	/// StopAllCoroutines first means re-enabling never runs two DoUpdate loops at once. The started
	/// flag keeps OnEnable, which also fires before the first Start, from launching the loop before
	/// Start has set up the renderers, the lights and aiControl.
	/// </summary>
	private void OnEnable()
	{
		StopAllCoroutines();
		if(started)
		 StartCoroutine(DoUpdate());
	}

	[HideInInspector]
	public Transform myTransform;
	
	[HideInInspector]
	public float floor_offset;
		
	public GameObject[]	obj_chassis;
	public Renderer lod1_renderer;
	public Renderer[] lod0_renderers;
	public Projector	Shadow;
	public Transform	Chassis;
	public Transform	markerFloor;
	public Transform	markerFront;
	public Transform	markerBack;
	
	public AtlasTexture sourceTexture;			// The atlas texture pool.
	public string[] texturesUsed;				// Just a list of texture names - they aren't actually used in-game. It's just for the atlas mesh identification.

	public AudioClip soundHorn;
	
	[HideInInspector]
	public AI_Control aiControl;
	
	[HideInInspector]
	public float myLightStep;

	public bool		isLongVehicle;
	public bool		parked;

	public Mesh		m_lightsMain;
	public Mesh 	m_lightsBrake;
	public Mesh 	m_lightsBlinkLeft;
	public Mesh		m_lightsBlinkRight;
	public Mesh		m_lightsReverse;
	public static Material lightsMaterial;
	private static int lightLayer = 14;
	
	Transform lightsCarrier;
	
	[HideInInspector]
	public Side blinkerActiveSide;
	[HideInInspector]
	public	float blinkerTimer;
	
	/// <summary>
	/// Clears all light states and picks the transform the light meshes follow, which is the
	/// chassis if one is assigned and otherwise the car itself.
	/// </summary>
	virtual public void IniLights()
	{
		stateFront 	= false;
		stateBrake 	= false;
		stateReverse = false;
		blinkerActiveSide = Side.None;
		lightsCarrier		= Chassis == null ? transform : Chassis;
	}

	/// <summary>
	/// Every element is cast to Renderer, so the array must hold only renderers.
	/// </summary>
	public void SwitchRenderers( Component[] array, bool state )
	{
		foreach(Component component in array)
		{
			(((Renderer)component)).enabled = state;
		}
	}
	public bool stateFront;
	public bool stateReverse;
	public bool stateBrake;
	public bool stateBlinkerLeft;
	public bool stateBlinkerRight;

	/// <summary>
	/// Assign a texture from the list of allowed atlas textures.
	/// </summary>
	public void SetAtlasTexture()
	{
		objectName		= gameObject.name;
		string textureName	= texturesUsed[ Random.Range(0,texturesUsed.Length) ];
		int areaID		= sourceTexture.GetAreaByName( textureName );
		// Holds one slot per detailed renderer plus a last slot, at index lod0_renderers.Length,
		// for the LOD mesh.
		Mesh[] modMeshes	= new Mesh[lod0_renderers.Length + 1];
		
		for(int i=0; i< lod0_renderers.Length;i++ )
		{
			// Renderers whose name contains "lass" keep their own mesh, material and layer.
			if( lod0_renderers[i].name.Contains("lass") )
				continue;
			meshName = objectName +"_"+ textureName +"_"+ lod0_renderers[i].name;
			if( atlasMeshes.ContainsKey(meshName) )
			{
				lod0_renderers[i].GetComponent<MeshFilter>().sharedMesh	= atlasMeshes[meshName];
			}
			else
			{
				// Reading MeshFilter.mesh gives this renderer its own mesh instance, so rewriting
				// its UVs leaves the shared asset untouched. That instance then becomes the cached
				// copy for every later car with the same key.
				modMeshes[i] = lod0_renderers[i].GetComponent<MeshFilter>().mesh;
				modMeshes[i].name	= meshName;
				modMeshes[i].uv 	= sourceTexture.MoveUvsToArea( modMeshes[i].uv, areaID );
				atlasMeshes.Add(modMeshes[i].name, modMeshes[i] );
			}
			lod0_renderers[i].material	= sourceTexture.material;
			lod0_renderers[i].gameObject.layer = (int)Layers.AIVehicles; // Chassis
		}

		// Uses the same key pattern that SetParkedAtlas builds, so moving cars and parked cars of
		// one model share the atlased LOD mesh.
		meshName = objectName +"_"+ textureName +"_lod";
		if( atlasMeshes.ContainsKey(meshName) )
		{
			lod1_renderer.GetComponent<MeshFilter>().sharedMesh	= atlasMeshes[meshName];
		}
		else
		{
			modMeshes[lod0_renderers.Length] = lod1_renderer.GetComponent<MeshFilter>().mesh;
			modMeshes[lod0_renderers.Length].name	= meshName;
			modMeshes[lod0_renderers.Length].uv 	= sourceTexture.MoveUvsToArea( modMeshes[lod0_renderers.Length].uv, areaID );
			atlasMeshes.Add(modMeshes[lod0_renderers.Length].name, modMeshes[lod0_renderers.Length] );
		}
		
		lod1_renderer.material	= sourceTexture.material;
		lod1_renderer.gameObject.layer = (int)Layers.AIVehicles; // Chassis
	}
	
	public void SetParkedAtlas()
	{
		string textureName	= texturesUsed[ Random.Range(0,texturesUsed.Length) ];
		int areaID		= sourceTexture.GetAreaByName( textureName );
		// Removing "_parked" from the name makes the key match the "_lod" key of the moving
		// version of this model.
		meshName = gameObject.name.Replace("_parked", "") +"_"+ textureName +"_lod";
		if( atlasMeshes.ContainsKey(meshName) )
		{
			GetComponent<MeshFilter>().sharedMesh	= atlasMeshes[meshName];
		}
		else
		{
			Mesh newMesh				= GetComponent<MeshFilter>().mesh;
			newMesh.name				= meshName;
			newMesh.uv					= sourceTexture.MoveUvsToArea( newMesh.uv, areaID );
			atlasMeshes.Add(newMesh.name, newMesh );
		}
		renderer.material = sourceTexture.material;
		gameObject.layer = (int)Layers.AIVehicles; // Chassis
	}
	
	string objectName, meshName;

	/// <summary>
	/// Parked cars skip the audio setup. Audio starts disabled, and DoUpdate enables it only once
	/// the car is at LOD 0 or 1.
	/// </summary>
	void Awake()
	{
		myTransform = transform;
		if(parked)
			return;
		audio.maxVolume = .5f;
		audio.rolloffFactor = 0.5f;
		audio.enabled = false;
	}

	void Start()
	{
		gameObject.layer = (int)Layers.AIVehicles;
		
		// Check if vehicle is supposed to be spawned as a parked car. In that case there's no need to execute the rest of the Start() script.
		if( parked )
		{
			SetParkedAtlas();
			// Removing the component means a parked car never starts DoUpdate, while its atlased
			// mesh stays in place.
			DestroyImmediate(this);
			return;
		}
		
		floor_offset = markerFloor.localPosition.y;

		((Component)lod1_renderer).gameObject.active	= false;

		if( Shadow != null )
		{
			// Below shadow setting 3 the projector is destroyed. The Lod setter still works
			// afterwards because it checks Shadow against null first.
			if ((int)SettingsManager.Settings.shadows < 3 )
			{
				DestroyImmediate(Shadow.gameObject);
			}
			else
			{
				Shadow.gameObject.layer			= 14;
			}
		}
		SetAtlasTexture();

		IniLights();
		// Gives each car a threshold between 0 and 0.5, so headlights switch on at different
		// moments as the light probability rises. For example, with a probability of 0.3, a car
		// with a step of 0.2 is lit and one with a step of 0.4 is not.
		myLightStep	= Random.value * 0.5f;
		
		aiControl	= (AI_Control)GetComponent(typeof(AI_Car_Control));
		started = true;
		StartCoroutine(DoUpdate());
	}

	bool started;
	
	/// <summary>
	/// Waits until the game is running and stops for good once it ends, holding in place while the
	/// game is paused.
	/// </summary>
	public virtual IEnumerator DoUpdate()
	{
		while(!StateMachine.GameRunning) yield return null;
		while(StateMachine.GameRunning)
		{
			while(StateMachine.GamePaused) yield return null;

			// LOD stuff.
			distance = Vector3.Distance(myTransform.position, CameraControl.position);
			// Example: at a distance of 120, the value is not above 200 but is above 100, so Lod
			// becomes 2, meaning the LOD mesh shows and the audio stops.
			if( distance > clip_Invisible )
				Lod = 3;
			else if( distance > clip_toLOD1 )
				Lod = 2;
			else if( distance > clip_toLOD0 )
				Lod = 1;
			else 
				Lod = 0;
				
			if( ! parked && _lod < 3 )
			{
			stateFront	= Environment.CarsNeedLightsProbability > myLightStep;
				
			// Blinker 'Off' - interval is 0.4 seconds
			if( blinkerTimer < -0.4f )
				blinkerTimer = 0.4f;
			
			// The timer counts down from 0.4 to -0.4 and is then reset, and blinkers draw only
			// while it is positive. This gives 0.4 s on and 0.4 s off.
			blinkerTimer -= Time.deltaTime;
			
			if( stateFront )
				Graphics.DrawMesh( m_lightsMain, lightsCarrier.position, lightsCarrier.rotation, lightsMaterial, lightLayer );
			if( stateBrake )
				Graphics.DrawMesh( m_lightsBrake, lightsCarrier.position, lightsCarrier.rotation, lightsMaterial, lightLayer );
			if( stateReverse )
				Graphics.DrawMesh( m_lightsReverse, lightsCarrier.position, lightsCarrier.rotation, lightsMaterial, lightLayer );
			if( blinkerActiveSide == Side.Left || blinkerActiveSide == Side.Both )
			{
				if( blinkerTimer > 0 )
					Graphics.DrawMesh( m_lightsBlinkLeft, lightsCarrier.position, lightsCarrier.rotation, lightsMaterial, lightLayer );
			}
			if( blinkerActiveSide == Side.Right || blinkerActiveSide == Side.Both )
			{
				if( blinkerTimer > 0 )
					Graphics.DrawMesh( m_lightsBlinkRight, lightsCarrier.position, lightsCarrier.rotation, lightsMaterial, lightLayer );
			}
		}
			// Visual stuff.
			audio.pitch = MathS.Lerp( 1.2f, 2f, (aiControl.speed/aiControl.maxSpeed) );
			// This runs every frame at every LOD, outside the lights block. Pitch goes from 1.2
			// when stopped to 2 at maxSpeed (half speed gives 1.6), and volume follows pitch.
			audio.volume	= audio.pitch;
			audio.enabled	= _lod < 2;
			yield return null;
		}
	}
}
