/*
 * Persisted record of one owned vehicle (definition, engine, color, fuel, damage, depot and usage
 * figures), serialized with XmlSerializer while runtime links are XML-ignored. Derived properties
 * resolve the definition by definitionID through VehicleDefinition.VehiclesByName and read engine
 * data from it, so definitionID must be set before most members work. The change methods update
 * the stored IDs, shave damage, and push the change to the spawned vehicle when one exists.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class VehicleHangarEntry
{
	public string name;

	public int engineID;

	public float damage;

	public float fuel;

	public string parkinglotID;

	public float currentValue;

	public float originalValue;

	public int usedInMissions;

	public float usedForMiles;

	public int colorID;

	public bool adsActive;

	public string definitionID = "";

	public string depotID = "";

	private Texture2D _uiImage;

	private int _uiImage_Color = -1;

	[XmlIgnore]
	public Vehicle vehicle;

	[XmlIgnore]
	public VehicleDefinition definition
	{
		get
		{
			// A missing or unknown ID logs an error and yields null, so engine and the members
			// built on it then throw.
			if (VehicleDefinition.VehiclesByName.ContainsKey(definitionID))
			{
				return VehicleDefinition.VehiclesByName[definitionID];
			}
			Debug.LogError((object)("HangarVehicle.definition is empty in " + name));
			return null;
		}
	}

	[XmlIgnore]
	public EngineVariation engine => definition.variations[engineID];

	/// <summary>
	/// Fraction of a full tank: 30 fuel with a fuelMax of 60 gives 0.5.
	/// </summary>
	public float fuelStand => fuel / engine.fuelMax;

	public bool brokenDown => fuel <= 0f || damage >= 100f;

	public LocationDepotInfo depot => LocationDepotInfo.DepotsByName[depotID];

	public bool invalidDepotID => depotID == "" || depotID == null;

	public bool towAvailable => definition.hasTow && Profile.Current.tows.Contains(((UnityEngine.Object)definition.simpleTow).name);

	public MotorType installedMotorType => engine.motorType;

	[XmlIgnore]
	[HideInInspector]
	public Texture2D uiImage
	{
		get
		{
			if (!ProfileManager.IsInitialized)
			{
				return null;
			}
			// _uiImage_Color starts at -1, so the first access always renders; later ones
			// re-render only after a color change or ResetUIImage.
			if (_uiImage_Color != colorID || (UnityEngine.Object)_uiImage == (UnityEngine.Object)null)
			{
				VehicleUIRenderer.UpdateUIImage(definition, ref _uiImage, colorID);
				_uiImage_Color = colorID;
			}
			return _uiImage;
		}
	}

	public VehicleHangarEntry(VehicleDefinition def)
	{
		// Set before reading name, since definition looks up by definitionID.
		definitionID = def.idString;
		name = definition.ToString();
	}

	public VehicleHangarEntry(string res)
	{
		definitionID = VehicleDefinition.VehiclesByName[res].idString;
		name = definition.ToString();
		parkinglotID = GameplayLibrary.parkinglotNone;
		fuel = engine.fuelMax;
		damage = 0f;
		adsActive = true;
	}

	public VehicleHangarEntry()
	{
	}

	public void ResetUIImage()
	{
		_uiImage = null;
	}

	public GUIContent GetVehicleButton()
	{
		return new GUIContent(name, (Texture)definition.uiImage);
	}

	public void ChangeEngine(int newID)
	{
		engineID = newID;
		// Swapping the engine repairs up to 10 damage, floored at 0: 7 becomes 0, 40 becomes 30.
		if (damage > 0f)
		{
			damage = Mathf.Max(0f, damage - 10f);
		}
	}

	public void ChangeColor(int newID)
	{
		colorID = newID;
		if (damage > 0f)
		{
			damage = Mathf.Max(0f, damage - 5f);
		}
		if ((bool)vehicle)
		{
			GameplayLibrary.SetVehicleColorForChassis(colorID, ((Truck)vehicle).chassis.reflectiveMaterial);
		}
	}

	public void ChangeAds(bool state)
	{
		adsActive = state;
		if ((bool)vehicle)
		{
			if (adsActive)
			{
				((Truck)vehicle).chassis.AdsChange();
			}
			else
			{
				((Truck)vehicle).chassis.AdsRemove();
			}
		}
	}
}
