using UnityEngine;

/// <summary>
/// The level object of a depot, named as its LocationDepotInfo; its docks, parking lots, gas
/// station and repair shop are its children.
/// </summary>
[AddComponentMenu("Game World/Depot Location")]
public class LocationDepot : MonoBehaviour
{
	/// <summary>
	/// The depot's data; null when the depot was not loaded.
	/// </summary>
	[HideInInspector]
	public LocationDepotInfo info;

	/// <summary>
	/// Joins the depot to its data: the docks are set up for the running mission (or hidden), and
	/// the gas station and repair shop are shown only when the player has bought them.
	/// </summary>
	void Start()
	{
		if (LocationDepotInfo.DepotsByName != null && LocationDepotInfo.DepotsByName.ContainsKey(name))
		{
			info = LocationDepotInfo.DepotsByName[name];
			info.depot = this;
		}

		Dock.InitializeAll(this);

		foreach (Prop_Gasstation gasstation in GetComponentsInChildren<Prop_Gasstation>(true))
		{
			gasstation.gameObject.SetActiveRecursively(info != null && info.hasGasstation);
		}
		foreach (ActionMark_Repairshop repairshop in GetComponentsInChildren<ActionMark_Repairshop>(true))
		{
			repairshop.gameObject.SetActiveRecursively(info != null && info.hasRepairshop);
		}
	}
}
