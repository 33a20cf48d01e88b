using UnityEngine;

/// <summary>
/// The level object of a logistics location, named as its LocationLogisticsInfo; its docks are
/// its children. Its LocationLogisticsInfo counts as loaded while it is set there.
/// </summary>
[AddComponentMenu("Game World/Logistics Location")]
public class LocationLogistics : MonoBehaviour
{
	/// <summary>
	/// The location's data; null when the location was not loaded for this product.
	/// </summary>
	[HideInInspector]
	public LocationLogisticsInfo info;

	/// <summary>
	/// Joins the location to its data and sets its docks up for the running mission (or hides
	/// them); docks without data (another product's) remove themselves.
	/// </summary>
	void Start()
	{
		if (LocationLogisticsInfo.LogisticsByName != null && LocationLogisticsInfo.LogisticsByName.ContainsKey(name))
		{
			info = LocationLogisticsInfo.LogisticsByName[name];
			info.location = this;
		}

		Dock.InitializeAll(this);
	}
}
