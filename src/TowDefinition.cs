using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// TowDefinition = base object for each tow (trailer or semi-trailer).
/// Contains all publicly available information about a tow. A vehicle names its tow
/// (VehicleDefinition.simpleTow); semi-trailers are listed in the gameplay settings.
/// </summary>
public class TowDefinition : ResourceContainer
{
	public int ID;

	public VehicleType vehicleType;

	public float storageVolume;
	public int storageItems;

	/// <summary>
	/// Price of the tow in the marketplace.
	/// </summary>
	public float price;

	/// <summary>
	/// Loaded tows by object name and by ID; VehicleDefinition.LoadVehicles creates both anew.
	/// </summary>
	public static Dictionary<string,TowDefinition> TowsByName;
	public static Dictionary<int,TowDefinition> Tows;

	/// <summary>
	/// Registers a tow by name and ID. A tow several vehicles share is registered once.
	/// </summary>
	public static void LoadTow(TowDefinition tow)
	{
		if( TowsByName.ContainsKey(tow.name) )
			return;

		TowsByName.Add(tow.name, tow);
		Tows.Add(tow.ID, tow);
	}

	/// <summary>
	/// Registers the semi-trailers of the gameplay settings, when semi-trailers are used. Runs
	/// after VehicleDefinition.LoadVehicles.
	/// </summary>
	public static void LoadSemiTows()
	{
		if( ! BuildManager.UseSemiTows || GameplaySettings.Current.IncludedSemiTows == null )
			return;

		foreach( TowDefinition tow in GameplaySettings.Current.IncludedSemiTows )
			LoadTow(tow);

		Debug.Log("TowDefinition.LoadSemiTows() loaded tows: "+Tows.Count);
	}

	public string idString
	{ get { return gameObject.name; } }

	public string displayName
	{ get { return BuildManager.IsBetaMode ? idString : LocManager.loc[idString+".name"]; } }

	public float priceComplete
	{ get { return price; } }

	public GameObject towPrefab
	{ get { return (GameObject)GetAsset("tow"); } }

	private Texture _baseImage;
	public Texture baseImage
	{ get {
		if(_baseImage == null) _baseImage = (Texture)GetAsset("image"); return _baseImage; } }

	private Texture _mask;
	public Texture mask
	{ get {
		if(_mask == null) _mask = (Texture)GetAsset("mask"); return _mask; } }

	private Texture2D _uiImage;
	/// <summary>
	/// Picture of the tow in the default colour, rendered on first use.
	/// </summary>
	public Texture2D uiImage { get
	{
		if( ! ProfileManager.IsInitialized )
			return null;
		if(_uiImage == null)
			VehicleUIRenderer.UpdateUIImage(this, ref _uiImage, -1);
		return _uiImage;
	} }

	/// <summary>
	/// Button content: the picture, with the object name as tooltip (the mission details compare
	/// GUI.tooltip with it).
	/// </summary>
	public GUIContent uiDisplay
	{ get { return new GUIContent(uiImage, name); } }

	public override string ToString()
	{ return displayName; }
}
