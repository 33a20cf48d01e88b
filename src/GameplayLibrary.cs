/*
 * Holds game-wide shared assets and lookup helpers as static members of one persistent component.
 * Initialize instantiates the library prefab, loads the dock, location, vehicle, tow and cargo
 * definitions, then pulls materials, render textures and marker materials out of the MiscAssets
 * container into static fields. Fuel prices, vehicle paint, danger signs and billboard ads are
 * served from these statics afterwards. Initialize must run before the helpers, because
 * SetVehicleColorForChassis, GetDangersignTexture and GetAdMaterial dereference instance or
 * adMaterials, and it needs GameplaySettings.Current to be set already.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Game Play/Library")]
public class GameplayLibrary : MonoBehaviour
{
	public static string parkinglotNone = "pl_none";
	
	static GameplayLibrary _asset;
	/// <summary>
	/// Loaded on first read and cached in _asset; it is separate from instance, which Initialize
	/// creates with a different RuntimeUtil call.
	/// </summary>
	public static GameplayLibrary asset
	{
		get
		{
			if (_asset == null) {
				_asset = (GameplayLibrary) RuntimeUtil.GetResourceWithComponent("GamePlayLibrary", typeof(GameplayLibrary));
			}
			return _asset;
		}
	}
	
	public static GameplayLibrary instance;
	public static bool isInitialized = false;	
	
	// init a bunch of assets, materials, etc
	public static void Initialize()
	{
		// Only the first call creates the persistent copy, and DontDestroyOnLoad keeps it alive
		// across scene loads; later calls reuse it but still rerun every loader below.
		if(instance == null)
		{
			instance = (GameplayLibrary) RuntimeUtil.InstantiateFromResourceWithComponent("GamePlayLibrary", typeof(GameplayLibrary));
			DontDestroyOnLoad(instance.gameObject);
			
			Debug.Log("GamePlayLibrary.Initialize()");
		}

		if(BuildManager.UseCheats)
		{
			RuntimeUtil.InstantiateFromResource("Cheats");
			Debug.Log("Cheats.Enable()");
		}
			
		// Fresh empty collections replace any earlier ones before the definition loaders run, so a
		// repeated Initialize keeps no old parking lot entries in these two.
		VehicleParkinglotInfo.ByName = new Dictionary<string, VehicleParkinglotInfo>();
		VehicleParkinglotInfo.All = new List<VehicleParkinglotInfo>();
		
		DockInfo.Load();
		LocationInfo.Load();
		LocationDepotInfo.LoadDepots();
		LocationLogisticsInfo.LoadLogistics();
		
		VehicleDefinition.LoadVehicles();
		TowDefinition.LoadSemiTows();

		// GameplaySettings.Apply must have set Current before this point; goods are loaded once
		// per configured good class.
		foreach(CargoGoodClass goodClass in GameplaySettings.Current.usedGoodClasses)
		{
			CargoGood.LoadGoods(goodClass);
		}		
		
		adMaterialPrototype = (Material) Resources.Load("Ads/proto", typeof(Material));
		// Slots start empty and are filled on demand by GetAdMaterial.
		adMaterials = new Material[adCount];
		
		// Every lookup below reads from AssetContainer, so it has to be loaded first.
		AssetContainer = ResourceContainer.LoadContainer("MiscAssets");

		UIIcons = ResourceContainer.LoadContainer("UIIconAssets");
		
		mat_MirrorSimple = ((Material)AssetContainer.GetAsset("mirror_simple"));
		
		mat_MirroLeft = ((Material)AssetContainer.GetAsset("mirror_left_mat"));
		mat_MirroRight = ((Material)AssetContainer.GetAsset("mirror_right_mat"));
		mat_MirroInterior = ((Material)AssetContainer.GetAsset("mirror_interior_mat"));

		rtex_MirroLeft = ((RenderTexture)AssetContainer.GetAsset("mirror_left"));
		rtex_MirroRight = ((RenderTexture)AssetContainer.GetAsset("mirror_right"));
		rtex_MirroInterior = ((RenderTexture)AssetContainer.GetAsset("mirror_interior"));

		mat_GlassInsideSimple	= ((Material)AssetContainer.GetAsset("glass_in"));
		mat_GlassOutsideHi		= ((Material)AssetContainer.GetAsset("glass_out_high"));
		mat_GlassOutsideLow		= ((Material)AssetContainer.GetAsset("glass_out_low"));
		mat_GlassOutsideBroken 	= ((Material)AssetContainer.GetAsset("glass_out_broken"));
		mat_GlassInsideBroken 	= ((Material)AssetContainer.GetAsset("glass_in_broken"));
		
		mat_Marker = ((Material)AssetContainer.GetAsset("marker"));
		ActionMark.mat_Marker_off = ((Material)AssetContainer.GetAsset("marker_off"));
		ActionMark.mat_Marker_on = ((Material)AssetContainer.GetAsset("marker_on"));
		ActionMark.mat_Action_off = ((Material)AssetContainer.GetAsset("action_off"));
		ActionMark.mat_Action_on = ((Material)AssetContainer.GetAsset("action_on"));
		ActionMark.mat_Tool_off = ((Material)AssetContainer.GetAsset("tool_off"));
		ActionMark.mat_Tool_on = ((Material)AssetContainer.GetAsset("tool_on"));
		
		// Uses the cube map assigned on the instantiated library, so this step depends on instance
		// having been created above.
		Shader.SetGlobalTexture ("_Skybox", instance.GlobalReflectionCube);
		
		isInitialized = true;
	}
	
	#region Fuel Prices

	static float[] fuelPriceMin = new float[] {1.2f, 1f, 0.7f};
	static float[] fuelPriceMax = new float[] {1.5f, 1.3f, 1f};
	public static float[] fuelPrice;
	
	public static void UpdateFuelPrices()
	{
		// One random factor is shared by all fuel types, so their prices rise and fall together
		// within their ranges.
		float factor = UnityEngine.Random.value;
		
		fuelPrice = new float[fuelPriceMin.Length];
		for(int i = 0; i < fuelPrice.Length; i++)
		{
			// Each price is blended between its min and max, rounded to two decimals, then 0.009
			// is added; e.g. factor 0.5 gives 1.35 for the first type, stored as 1.359.
			fuelPrice[i] = (float)Math.Round(MathS.Lerp(
				fuelPriceMin[i], 
				fuelPriceMax[i], 
				factor
			), 2) + 0.009f;
		}
	}
	
	public static string GetFuelForMotor(MotorType motor)
	{
		// The motor value modulo 4 picks the localisation key, e.g. value 6 reads fueltype.2.
		return LocManager.loc["fueltype." + ((int)motor % 4).ToString()];
	}
	public static float GetFuelPriceForMotor(MotorType motor)
	{
		// Prices are rolled on the first request if UpdateFuelPrices was never called.
		if(fuelPrice == null)
		{
			UpdateFuelPrices();
		}
		// Motor values whose remainder mod 4 is 1, 2 or 3 map to price entries 0, 1 and 2.
		return fuelPrice[(int)motor % 4 - 1];
	}
	
	#endregion
	
	
	
	
	#region Vehicle Colors
	
	/// <summary>
	/// Both shaders are looked up by name when the class's static fields are initialized.
	/// </summary>
	public static Shader VehicleChassis_Pixel = Shader.Find("Vehicle/Bumped Reflection Specular Colored");
	public static Shader VehicleChassis_Vertex = Shader.Find("Vehicle/VertexLit Reflection Colored");
	
	public VehicleColor[] chassisColors;

	/// <summary>
	/// Copies the four paint properties of chassisColors[id] onto the given material; id must be a
	/// valid index and instance must already exist.
	/// </summary>
	public static void SetVehicleColorForChassis(int id, Material mat)
	{
		mat.SetColor("_SpecColor", instance.chassisColors[id].specularColor);
		mat.SetColor("_Painting", instance.chassisColors[id].tintColor);
		mat.SetColor("_ReflectColor", instance.chassisColors[id].reflectColor);
		mat.SetFloat("_Shininess", instance.chassisColors[id].shininess);
	}
	public static VehicleColor DefaultColor
	{
		get
		{
			// The default paint is chosen by index from the active gameplay settings.
			return instance.chassisColors[GameplaySettings.Current.defaultVehicleColor];
		}
	}
	public static VehicleColor[] ChassisColors
	{
		get
		{
			return instance.chassisColors;
		}
	}
	
	#endregion
	
	
	#region Resources / Asset Containers
	
	public static ResourceContainer AssetContainer;
	public static ResourceContainer UIIcons;
	
	//Fensterscheiben
	public static Material mat_GlassInsideSimple;
	public static Material mat_GlassOutsideHi;
	public static Material mat_GlassOutsideLow;
	public static Material mat_GlassOutsideBroken;
	public static Material mat_GlassInsideBroken;
	
	//Fahrzeug-Innenspiegel,  Seitenspiegel
	public static RenderTexture rtex_MirroLeft;
	public static RenderTexture rtex_MirroRight;
	public static RenderTexture rtex_MirroInterior;
	//Spiegel-Objekte
	public static Material mat_MirrorSimple;
	public static Material mat_MirroLeft;
	public static Material mat_MirroRight;
	public static Material mat_MirroInterior;

	
	//ActionMarker
	public static Material mat_Marker;
	
	//externer Cubemap-Anteil
	public Cubemap GlobalReflectionCube;
	
	// randomized billboard Ad
	public static int adCount = 10;
	public static Material[] adMaterials;
	public static Material adMaterialPrototype;
	
	public Texture[] dangersigns;
	public static Texture GetDangersignTexture (CargoGoodDangerclass dangerClass, bool returnEmpty)
	{
		// Returns null for the none class unless returnEmpty is set, in which case dangersigns
		// must also hold an entry at none's enum position; every other class indexes the array by
		// its enum value.
		return (returnEmpty || dangerClass != CargoGoodDangerclass.none) ? GameplayLibrary.instance.dangersigns[(int)dangerClass] : null;	
	}
	public static string GetDangerclassString (CargoGoodDangerclass danger)
	{
		string ret = "";
		
		// FlammableGas, FlammableLiquid and FlammableSolid share the danger.flammable text; none
		// and any unlisted value yield the empty string.
		switch(danger)
		{
			case CargoGoodDangerclass.Dangerclass1_Explosive: 		ret = LocManager.loc["danger.explosive"]; break;
			case CargoGoodDangerclass.Dangerclass21_FlammableGas: 	ret = LocManager.loc["danger.flammable"]; break;
			case CargoGoodDangerclass.Dangerclass22_NonFlammableGas: ret = LocManager.loc["danger.gas"]; break;
			case CargoGoodDangerclass.Dangerclass23_PoisonGas: 		ret = LocManager.loc["danger.poisongas"]; break;
			case CargoGoodDangerclass.Dangerclass3_FlammableLiquid: ret = LocManager.loc["danger.flammable"]; break;
			case CargoGoodDangerclass.Dangerclass41_FlammableSolid: ret = LocManager.loc["danger.flammable"]; break;
			case CargoGoodDangerclass.Dangerclass42_Combustable: 	ret = LocManager.loc["danger.combustable"]; break;
			case CargoGoodDangerclass.Dangerclass43_DangerousWhenWet:ret = LocManager.loc["danger.wet"]; break;
			case CargoGoodDangerclass.Dangerclass51_Oxidizer:		ret = LocManager.loc["danger.oxidizer"]; break;
			case CargoGoodDangerclass.Dangerclass52_OrganicPeroxide:ret = LocManager.loc["danger.peroxide"]; break;
			case CargoGoodDangerclass.Dangerclass61_Poison: 		ret = LocManager.loc["danger.poison"]; break;
			case CargoGoodDangerclass.Dangerclass62_Infectious: 	ret = LocManager.loc["danger.infectious"]; break;
			case CargoGoodDangerclass.Dangerclass7_Radioactive: 	ret = LocManager.loc["danger.radioactive"]; break;
			case CargoGoodDangerclass.Dangerclass8_Corrosive: 		ret = LocManager.loc["danger.corrosive"]; break;
			case CargoGoodDangerclass.Dangerclass9_OtherDangerousStuff: ret = LocManager.loc["danger.other"]; break;
		}
		
		return ret;
	}
	
	public static Material GetAdMaterial()
	{
		// Range with int bounds excludes the upper one, so index runs from 0 to adCount-1.
		int index = UnityEngine.Random.Range(0, adCount);
		
		// Each slot is cloned from the prototype once and its texture loaded, e.g. index 0 loads
		// Ads/ad01 and index 9 loads Ads/ad10; later picks of the same slot return that same
		// shared material.
		if(adMaterials[index] == null)
		{
			adMaterials[index] = (Material) UnityEngine.Object.Instantiate(adMaterialPrototype);
			adMaterials[index].mainTexture = (Texture) UnityEngine.Resources.Load("Ads/ad" + (index + 1).ToString("d2"), typeof(Texture));
		}
		
		return adMaterials[index];
	}
	
	#endregion
	
	
	
	public Settings settings;
	public Profile current;
	
	void Awake()
	{
		// Any library that wakes becomes instance, so the last one to wake is the one the static
		// helpers use.
		instance = this;
		
		settings = SettingsManager.Settings;
	}
}
