/*
 * Describes one purchasable truck through an asset container, and keeps a static registry of all
 * loaded trucks. LoadVehicles rebuilds the registries from BuildManager.UsedVehicles. Each truck
 * is initialized (price, default color, display strings, global storage maximums), then registered
 * by name and ID, with listID set to its index in Vehicles. Instance properties add any tow's
 * capacity and the costs of the chosen variation and color to the base values. Images and GUI
 * lists are cached lazily and dropped with the Reset methods.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// VehicleDefinition = base object for each truck.
/// Contains all publicly available information about a truck.
/// </summary>
public class VehicleDefinition : ResourceContainer
{
	public int ID;
	public GameObject[]	correspondents;
	[HideInInspector]
	public TowDefinition simpleTow;
	
	public VehicleType vehicleType;
	[HideInInspector]
	public string		displayType;
	
	public float storageVolume, storageHeight;
	[HideInInspector]
	public string		displayStorage;
	public int 			storageItems;

	public float costsContinue, costsReset;
	
	public float priceRangeBase, priceRangeOffset;
	private	float _priceCurrent;
	
	public bool			hasAdSurfces;
	
	public float rewardMedian,rewardMin,rewardMax;

	public EngineVariation[] variations;
	[HideInInspector]
	public int activeVariation;
	[HideInInspector]
	public int activeColor;

	public bool UseVolumeStorage;
	
	public AudioClip[] sounds;
	
	[HideInInspector]
	public int listID;
	
	/// <summary>
	/// These are running maximums across every initialized vehicle. Initialize only raises them.
	/// </summary>
	public static int MaximumStorageItems;
	public static int MaximumStorageItems_includingTow;
	
	public static Dictionary<string,VehicleDefinition> VehiclesByName;
	public static Dictionary<int,VehicleDefinition> VehiclesByID;
	public static List<VehicleDefinition> Vehicles;
	
	private static GUIContent[] _Vehicles_UI;
	/// <summary>
	/// Built on first use from Vehicles in list order, so index i matches each vehicle's listID. It
	/// is cleared by Reset_VehicleList_UI.
	/// </summary>
	public static GUIContent[] Vehicles_UI 
	{ 
		get 
		{ 
			if( _Vehicles_UI == null )
			{
				_Vehicles_UI = new GUIContent[Vehicles.Count];
				for(int i=0;i<_Vehicles_UI.Length;i++)
					Vehicles_UI[i]		= new GUIContent( Vehicles[i].displayName, Vehicles[i].uiImage );
			}
			return _Vehicles_UI;
		}
	}
	
	public static void Reset_VehicleList_UI()
	{ _Vehicles_UI = null; }
	
	/// <summary>
	/// Also recreates the tow registries, because LoadVehicle registers each vehicle's tow as it
	/// goes.
	/// </summary>
	public static void LoadVehicles()
	{
		VehiclesByName			= new Dictionary<string,VehicleDefinition>(32);
		VehiclesByID			= new Dictionary<int,VehicleDefinition>(32);
		Vehicles				= new List<VehicleDefinition>(32);
		
		TowDefinition.TowsByName	= new Dictionary<string,TowDefinition>(32);
		TowDefinition.Tows			= new Dictionary<int,TowDefinition>(32);
		
		foreach( VehicleDefinition vehicle in BuildManager.UsedVehicles )
			LoadVehicle(vehicle);
		
		Debug.Log("VehicleDefinition.LoadVehicles() loaded trucks: "+Vehicles.Count);
	}
	
	private static void LoadVehicle(VehicleDefinition vehicle)
	{
		vehicle.Initialize();
		
		// Dictionary.Add throws on a duplicate name or ID, so every used vehicle needs a unique
		// name and a unique ID.
		VehiclesByName.Add(vehicle.name, vehicle);
		VehiclesByID.Add(vehicle.ID, vehicle);
		
		// Set before Add, so listID equals this vehicle's index in Vehicles.
		vehicle.listID	= Vehicles.Count;
		Vehicles.Add(vehicle);
		
		// Merge localization file.
		if( GameplaySettings.Current.VehiclesNeedXMLFiles == true )
			LocManager.AddLocXML(BuildManager.PackagePath +vehicle.name+ ".xml", 
		          (vehicle.name+'.'), null);
		// Merge tow definition.
		
		if( vehicle.hasTow )
			TowDefinition.LoadTow(vehicle.simpleTow);
	}
	
	/// <summary>
	/// A tow counts only when one is assigned and tows are enabled for the build. Storage maximums
	/// and tow loading follow this flag.
	/// </summary>
	public bool hasTow
	{ get { return simpleTow != null && BuildManager.UseTows; } }
	
	public string idString
	{ get { return gameObject.name; } }
	
	public string manufacturer
	{ get { return LocManager.loc[idString+".manufacturer"];}}

	public string displayName
	{ get { return BuildManager.IsBetaMode ? idString : LocManager.loc[idString+".name"]; } }
	
	public string description
	{ get { return ""; } }

	public float MaxStorageVolume 
	{ get { return ! hasTow ? storageVolume : storageVolume + simpleTow.storageVolume; } }
	
	public int MaxStorageItems 
	{ get { return ! hasTow ? storageItems : storageItems + simpleTow.storageItems; } }
	
	// Price including all active variations/ extras.
	public float priceComplete
	{ get { return _priceCurrent + (variations==null ? 0 : variations[activeVariation].extraCosts) + (activeColor >= 0 ? GameplayLibrary.ChassisColors[activeColor].extraCosts : 0);}}

	// Price including none of the variation/ extras.
	public float priceBase
	{ get { return _priceCurrent + (variations==null ? 0 : variations[0].extraCosts ); } }

	public bool VolumeBasedStorage
	{
		get
		{
			return vehicleType == VehicleType.TankTruck ||
				   vehicleType == VehicleType.GasTruck  ||
				   vehicleType == VehicleType.SiloTruck || UseVolumeStorage;
		}
	}

	public bool NoStorage
	{ get { return vehicleType == VehicleType.Semi; } }
	
	public GameObject mainPrefab
	{ get { return (GameObject)GetAsset("vehicle"); } }
	
	private Texture2D _uiImage;
	[HideInInspector]
	public Texture2D uiImage { get 
	{
		if( ! ProfileManager.IsInitialized )
			return null;
		// The image is rendered again when the active color has changed since the last render. The
		// starting value of -2 matches no color, and nothing is returned before the profile
		// manager is initialized.
		if(_uiImage_Color != activeColor || _uiImage == null)
			GetUIImage(); return _uiImage; 
	} }
	
	private int _uiImage_Color = -2;
	public void ResetUIImage()
	{ _uiImage = null; }
	
	public void GetUIImage()
	{
		VehicleUIRenderer.UpdateUIImage(this, ref _uiImage, activeColor);
		_uiImage_Color = activeColor;
	}
	
	private Texture _baseImage;
	public Texture baseImage
	{ get { 
		if(_baseImage == null) _baseImage = (Texture)GetAsset("image"); return _baseImage; } }
	
	private Texture _mask;
	public Texture mask
	{ get { 
		if(_mask == null) _mask = (Texture)GetAsset("mask"); return _mask; } }
	
	public GameObject cockpitPrefab
	{ get { return (GameObject)GetAsset("cockpit"); } }
	
	public GameObject cargoHoldPrefab
	{ get { return (GameObject)GetAsset("cargohold"); } }

	public void Initialize()
	{
		GetPrice();
		
		activeColor = GameplaySettings.Current.defaultVehicleColor;
		
		MaximumStorageItems				= Mathf.Max(MaximumStorageItems, storageItems);
		MaximumStorageItems_includingTow= Mathf.Max(MaximumStorageItems_includingTow, MaxStorageItems);
		
		displayType = LocManager.loc["VehicleType."+vehicleType.ToString()].ToLower();
		if( NoStorage ) displayStorage = LocManager.loc["admin.marketplace.capacity3"];
		else displayStorage = string.Format( LocManager.loc[VolumeBasedStorage ? "admin.marketplace.capacity2" : "admin.marketplace.capacity1"],storageVolume, storageHeight);
	}
	
	/// <summary>
	/// Rounds the random offset down to tenths. For example, with a base of 50000, an offset of
	/// 10000 and a random value of 0.37, (int)3.7 is 3, so the price is 50000 + 10000*3/10 = 53000.
	/// Results always fall between the base and the base plus 0.9 times the offset.
	/// </summary>
	public void GetPrice()
	{ _priceCurrent	= priceRangeBase + priceRangeOffset * (int)(Random.value * 10)/10; }
	
	public override string ToString()
	{ return manufacturer+" "+displayName; }
}

[System.Serializable]
public class EngineVariation
{
	public MotorType motorType;
	public float fuelMax;
	public float extraCosts;
		
	public bool hasAutomaticTransmission;
	public float engineTorque;
	public float fuelUsage = 1f;
	public float[] gearEngineRatios;

	/// <summary>
	/// The localization key joins "engine.", the motor type in lower case, and "manual" or "auto",
	/// and the localized extra cost is added in parentheses.
	/// </summary>
	public string displayNameAndCosts
	{ get { return LocManager.loc["engine."+motorType.ToString().ToLower()+"."+(!hasAutomaticTransmission?"manual":"auto")] + string.Format(" ({0})",	LocManager.GetCurrency(extraCosts)	); } }
	
	public string displayName { get { return LocManager.loc["engine."+motorType.ToString().ToLower()+"."+(!hasAutomaticTransmission?"manual":"auto")]; } }
	
	/// <summary>
	/// The truck drives as automatic if it has an automatic transmission or if the global setting
	/// forces automatic for every engine.
	/// </summary>
	public bool useAutomatic { get { return hasAutomaticTransmission | SettingsManager.Settings.useAutomaticEngineAlways; } }
}
