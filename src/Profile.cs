/*
 * Holds one player's serialized company state: money, hangar vehicles, owned tows, per-depot
 * arrays, the mission list and unlock progress. The static Current resolves the active profile
 * from ProfileManager.Profiles by CurrentID. Lifecycle events rebuild depot occupancy from the
 * hangar, then run the mission pipeline in a fixed order: drop expired missions, generate up to
 * k_MaximumMissionCount, then recompute each mission's compatible vehicles. Purchases go through
 * the money checks, which keep the balance strictly above k_MaximumCredit. Static comparers and
 * predicates serve sorting and filtering of hangar and mission lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Profile
{
	public static bool k_OneMissionPerDock;
	/// <summary>
	/// Floor the balance must stay strictly above after a purchase; CheckMoney, CheckMoneySilent
	/// and BuySomething all compare money - val against it.
	/// </summary>
	public static float k_MaximumCredit;

	/// <summary>
	/// False from the parameterless constructor, true from the named one.
	/// </summary>
	public bool existing;
	public string name;

	/// <summary>
	/// Runtime flag, set at the end of Event_LoadProfile and cleared by Event_UnloadProfile;
	/// XmlIgnore keeps it out of saved data.
	/// </summary>
	[XmlIgnore]
	public bool loaded;

	public int createdVersion;
	public Product createdProduct;
	/// <summary>
	/// Created by Initialize only when the running product is Product.Muell, otherwise null;
	/// Event_LoadProfile checks for null before calling Load.
	/// </summary>
	public ProductProfile_Muell profile_muell;
	public int playerCharacterID;

	[XmlArray("HangarVehicleList")]
	[XmlArrayItem("HangarVehicle")]
	public List<VehicleHangarEntry> vehicleHangar;

	public string companyName;
	public float money;
	public float moneySpent;
	public float moneyMade;
	/// <summary>
	/// Sum of parking lots over the open depots, recomputed by Event_ChangeDepots; BuyVehicle
	/// refuses a purchase once the hangar holds this many vehicles.
	/// </summary>
	public int parkinglots;
	public DateTime timeFounded;
	/// <summary>
	/// Added to timeFounded to give timeCurrent; Missions_Cleanup compares its total hours with
	/// mission deadlines.
	/// </summary>
	public TimeSpan timePassed;
	public TimeSpan drivetime;
	public MissionStatistics overallStats;
	public MissionStatistics lastMissionStats;
	public int missionsSuccessful;
	public int missionsFailed;

	[XmlArrayItem("MissionListEntry")]
	[XmlArray("MissionList")]
	public List<MissionEntry> missions;

	[XmlArray("VehicleTows")]
	[XmlArrayItem("VehicleTow")]
	public List<string> tows;

	/// <summary>
	/// These four arrays are indexed like LocationDepotInfo.Depots and are sized to its count by
	/// Initialize.
	/// </summary>
	public bool[] depots_open;
	public int[] depots_currentParkinglots;
	public bool[] depots_currentRepairshops;
	public bool[] depots_currentGasstations;
	public bool ui_HUD_UseRenderedTacho;

	public static float[] k_Reward_Volume;
	public static float[] k_Reward_VolumeTow;

	public int lastUnlockStage;
	public int nextUnlockStage;
	/// <summary>
	/// Recomputed as a side effect of every GetCompatibleVehiclesFromHangar call.
	/// </summary>
	public bool carparkHasSemiCarrier;
	public bool radio = true;
	public bool ui_HUD_ShowTacho = true;
	public bool ui_HUD_ShowTachoInEgo = true;
	public bool ui_HUD_ShowMap = true;
	public bool ui_HUD_ShowMission = true;
	public bool ui_HUD_AskToUseAutomatic = true;

	/// <summary>
	/// Not saved. GetCompatibleVehiclesFromMarketplace offers only definitions whose name is in
	/// this list. Event_ReturnFromGame treats a rise in its count across GameplaySettings.Unlock as
	/// newly available vehicles.
	/// </summary>
	[XmlIgnore]
	public List<string> availableVehicles = new List<string>();

	/// <summary>
	/// Parameterless form, which XmlSerializer needs. It leaves the profile unnamed and not
	/// existing, and skips SetupProfile, so no money, company name or open depot is set.
	/// </summary>
	public Profile()
	{
		existing = false;
		name = "";
		Initialize();
	}

	/// <summary>
	/// Initialize must run first because SetupProfile opens a depot and runs unlocks against the
	/// collections and depot arrays it creates.
	/// </summary>
	public Profile(string pName)
	{
		existing = true;
		name = pName;
		Initialize();
		SetupProfile();
	}

	public static int k_StartVehiclesAvailable = 2;
	public static int k_MaximumMissionCount = 30;
	/// <summary>
	/// -1 means no profile is selected.
	/// </summary>
	public static int CurrentID = -1;

	/// <summary>
	/// When CurrentID is negative, falls back to index 0 and logs an error. Every read also stores
	/// the profile into GameplayLibrary.instance.current, so reading this property has a side
	/// effect.
	/// </summary>
	public static Profile Current
	{
		get
		{
			if (CurrentID < 0)
			{
				Debug.LogError("Profile.Current is empty, take first profile");
				CurrentID = 0;
			}
			GameplayLibrary.instance.current = ProfileManager.Profiles[CurrentID];
			return ProfileManager.Profiles[CurrentID];
		}
	}

	/// <summary>
	/// Comparison delegates for List.Sort, each ascending by one field; this one calls CompareTo on
	/// m1.name, so that name must not be null.
	/// </summary>
	public static int SortHangarByName(VehicleHangarEntry m1, VehicleHangarEntry m2)
	{
		return m1.name.CompareTo(m2.name);
	}

	public static int SortHangarByValue(VehicleHangarEntry m1, VehicleHangarEntry m2)
	{
		return m1.currentValue.CompareTo(m2.currentValue);
	}

	public static int SortHangarByDamage(VehicleHangarEntry m1, VehicleHangarEntry m2)
	{
		return m1.damage.CompareTo(m2.damage);
	}

	public static int SortHangarByDepot(VehicleHangarEntry m1, VehicleHangarEntry m2)
	{
		return m1.parkinglotID.CompareTo(m2.parkinglotID);
	}

	public static int SortHangarByStorage(VehicleHangarEntry m1, VehicleHangarEntry m2)
	{
		// Orders by the storage volume of each entry's definition, not by anything stored on the
		// entry itself.
		return m1.definition.storageVolume.CompareTo(m2.definition.storageVolume);
	}

	/// <summary>
	/// Predicates for List.FindAll; ready means not brokenDown.
	/// </summary>
	public static bool FilterHangarByReady(VehicleHangarEntry m)
	{
		return !m.brokenDown;
	}

	public static bool FilterHangarByBroken(VehicleHangarEntry m)
	{
		return m.brokenDown;
	}

	/// <summary>
	/// Returns a new list holding the same entries, so callers can sort or filter it without
	/// reordering vehicleHangar; the entries themselves are shared.
	/// </summary>
	public List<VehicleHangarEntry> GetVehicles()
	{
		List<VehicleHangarEntry> vehicles = new List<VehicleHangarEntry>(vehicleHangar);
		return vehicles;
	}

	[XmlIgnore]
	public DateTime timeCurrent
	{
		get
		{
			return Current.timeFounded.Add(Current.timePassed);
		}
	}

	public static int SortMissionByLength(MissionEntry m1, MissionEntry m2)
	{
		return m1.RouteLength.CompareTo(m2.RouteLength);
	}

	public static int SortMissionByMoney(MissionEntry m1, MissionEntry m2)
	{
		return m1.Costs.CompareTo(m2.Costs);
	}

	public static int SortMissionByContent(MissionEntry m1, MissionEntry m2)
	{
		return m1.GoodItems.CompareTo(m2.GoodItems);
	}

	public static int SortMissionByDeadline(MissionEntry m1, MissionEntry m2)
	{
		return m1.DeadlineHour.CompareTo(m2.DeadlineHour);
	}

	/// <summary>
	/// Missions_EnsureContinuity uses this to find missions that the hangar can serve.
	/// </summary>
	public static bool FilterMissionByVehicles(MissionEntry m)
	{
		return m.HasCompatibleVehicles;
	}

	/// <summary>
	/// Tow missions are those of MissionType.Double.
	/// </summary>
	public static bool FilterMissionByTow(MissionEntry m)
	{
		return m.type == MissionType.Double;
	}

	public static bool FilterMissionBySemi(MissionEntry m)
	{
		return m.type == MissionType.Semi;
	}

	public List<MissionEntry> GetMissions()
	{
		List<MissionEntry> result = new List<MissionEntry>(missions);
		return result;
	}

	/// <summary>
	/// Sets missionsSuccessful to the afterMission threshold of the stage after lastUnlockStage,
	/// clamped to the last stage, and then lets Unlock apply it. For example, with 5 stages and
	/// lastUnlockStage 4, Min(5, 4) keeps the stage at 4. Afterwards every mission's compatible
	/// vehicles are recomputed.
	/// </summary>
	public void NextUnlockLevel()
	{
		if (GameplaySettings.Current.HasUnlockStages)
		{
			int stage = Mathf.Min(lastUnlockStage + 1, GameplaySettings.Current.unlockStages.Length - 1);
			missionsSuccessful = GameplaySettings.Current.unlockStages[stage].afterMission;
			GameplaySettings.Unlock(this);
		}
		else
		{
			GameplaySettings.UnlockAllByDefault(this);
		}
		Missions_UpdateVehicles();
	}

	/// <summary>
	/// Jumps straight to the final stage's threshold instead of the next one.
	/// </summary>
	public void LastUnlockLevel()
	{
		if (GameplaySettings.Current.HasUnlockStages)
		{
			int stage = GameplaySettings.Current.unlockStages.Length - 1;
			missionsSuccessful = GameplaySettings.Current.unlockStages[stage].afterMission;
			GameplaySettings.Unlock(this);
		}
		else
		{
			GameplaySettings.UnlockAllByDefault(this);
		}
		Missions_UpdateVehicles();
	}

	/// <summary>
	/// Advances game time, rebuilds depot occupancy from the hangar, then cleans up, generates and
	/// matches missions, and finally marks the profile loaded.
	/// </summary>
	public void Event_LoadProfile()
	{
		Debug.LogWarning("Profile.Event_LoadProfile()");
		GameplayLibrary.UpdateFuelPrices();
		// The integer overload of Random.Range excludes its upper bound, so between 8 and 23 whole
		// hours pass. Hours below is the hour of day, not the total.
		timePassed = timePassed.Add(TimeSpan.FromHours(UnityEngine.Random.Range(8, 24)));
		if (timePassed.Hours < 6)
		{
			Debug.Log(string.Format("Event_LoadProfile() early morning {0} -> forward day", timePassed.Hours));
			// For example, hour 3 plus 6 to 9 hours lands between 9 and 12.
			timePassed = timePassed.Add(TimeSpan.FromHours(6 + UnityEngine.Random.Range(0, 4)));
		}
		if (timePassed.Hours > 18)
		{
			Debug.Log(string.Format("Event_LoadProfile() late night {0} -> forward day", timePassed.Hours));
			// For example, hour 21 plus 12 to 17 hours lands between hour 9 and hour 14 of the
			// following day.
			timePassed = timePassed.Add(TimeSpan.FromHours(12 + UnityEngine.Random.Range(0, 6)));
		}
		GameplaySettings.Unlock(this);
		if (BuildManager.BaseProduct == Product.Muell && profile_muell != null)
		{
			profile_muell.Load();
		}
		AdminWindows.Management.PlayerCharacter_Change(0);
		// Each depot is cleared first, so occupancy comes only from the saved hangar. Vehicles
		// flagged invalidDepotID are left out of every depot.
		foreach (LocationDepotInfo depot in LocationDepotInfo.Depots)
		{
			depot.occupiedParkinglots.Clear();
			depot.vehicles.Clear();
			depot.UpdateUI();
		}
		foreach (VehicleHangarEntry vehicle in vehicleHangar)
		{
			if (!vehicle.invalidDepotID)
			{
				LocationDepotInfo.DepotsByName[vehicle.depotID].vehicles.Add(vehicle);
				LocationDepotInfo.DepotsByName[vehicle.depotID].occupiedParkinglots.Add(vehicle.parkinglotID);
			}
		}
		// Expired missions go first so that generation can fill the freed slots up to the cap, and
		// compatibility is then computed for the final list.
		Missions_Cleanup();
		Missions_Generate();
		Missions_UpdateVehicles();
		loaded = true;
	}

	public void Event_UnloadProfile()
	{
		loaded = false;
	}

	public void Event_ReturnFromGame()
	{
		// The count is taken before Unlock; if it grows, the whole mission list is regenerated so
		// new vehicles can be matched.
		int previousCount = availableVehicles.Count;
		GameplaySettings.Unlock(this);
		if (availableVehicles.Count > previousCount)
		{
			UIMessage.Display(LocManager.loc["admin.marketplace.new.more"]);
			Missions_Refresh();
		}
		HUDElements.ModeOfHUD = GameMode.none;
		foreach (VehicleHangarEntry vehicle in vehicleHangar)
		{
			vehicle.ResetUIImage();
		}
		foreach (VehicleDefinition definition in VehicleDefinition.Vehicles)
		{
			definition.GetUIImage();
		}
		VehicleColor.ResetColors();
		GameplayLibrary.UpdateFuelPrices();
		Missions_Cleanup();
		Missions_Generate();
		Missions_UpdateVehicles();
		// Runs after the normal pipeline so that it only acts when the freshly matched list still
		// has no usable mission.
		Missions_EnsureContinuity();
	}

	public void Event_ChangeCarpark()
	{
		Missions_UpdateVehicles();
	}

	/// <summary>
	/// For example, open depots with 4 and 6 lots plus a closed one with 10 give 10. The loop
	/// relies on depots_currentParkinglots being at least as long as depots_open.
	/// </summary>
	public void Event_ChangeDepots()
	{
		Debug.LogWarning("Profile.Event_ChangeDepots()");
		parkinglots = 0;
		for (int i = 0; i < depots_open.Length; i++)
		{
			if (!depots_open[i])
			{
				continue;
			}
			parkinglots += depots_currentParkinglots[i];
		}
	}

	/// <summary>
	/// Only logs and stamps the running version; the shown code migrates no data.
	/// </summary>
	public void Event_UpdateProfile()
	{
		Debug.LogError(string.Format("Profile.Event_UpdateProfile() update profile from version {0} to {1}", createdVersion, BuildManager.VersionNumber));
		createdVersion = BuildManager.VersionNumber;
	}

	public void Event_RefreshMissionContent()
	{
		Debug.LogWarning("Profile.Event_RefreshMissionContent()");
		foreach (MissionEntry mission in missions)
		{
			mission.RefreshDisplay();
		}
	}

	/// <summary>
	/// When the hangar has vehicles but no listed mission can use any of them, replaces the whole
	/// mission list up to 10 times until one can. An exception ends the retries and is logged, not
	/// rethrown. It reads Current.missions rather than this instance's list.
	/// </summary>
	private void Missions_EnsureContinuity()
	{
		if (vehicleHangar.Count < 1)
		{
			return;
		}
		List<MissionEntry> serviceable = Current.missions.FindAll(FilterMissionByVehicles);
		if (serviceable.Count < 1)
		{
			try
			{
				for (int attempt = 0; serviceable.Count < 1 && attempt < 10; attempt++)
				{
					Debug.LogError("Profile.Missions_EnsureContinuity() swapping entries");
					Missions_Refresh();
					serviceable = Current.missions.FindAll(FilterMissionByVehicles);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Profile.Missions_EnsureContinuity() error: " + ex.ToString());
			}
		}
	}

	public void GetRandomName()
	{
		// Random.Range(0, 14) picks one of the keys company0 to company13, and the profile name is
		// formatted into that text.
		companyName = string.Format(LocManager.loc["company" + UnityEngine.Random.Range(0, 14).ToString()], name);
	}

	/// <summary>
	/// The comparison is strict. For example, if k_MaximumCredit were -1000 and money 500, a cost
	/// of 1500 fails, because 500 - 1500 equals the limit rather than exceeding it.
	/// </summary>
	public bool CheckMoney(float val)
	{
		if (money - val > k_MaximumCredit)
		{
			return true;
		}
		UIMessage.Display(LocManager.loc["msg.nomoney"]);
		return false;
	}

	/// <summary>
	/// force accepts the cost without checking the balance.
	/// </summary>
	public bool CheckMoney(float val, bool force)
	{
		if (force || money - val > k_MaximumCredit)
		{
			return true;
		}
		UIMessage.Display(LocManager.loc["msg.nomoney"]);
		return false;
	}

	/// <summary>
	/// Same test as CheckMoney, but shows no message.
	/// </summary>
	public bool CheckMoneySilent(float val)
	{
		return money - val > k_MaximumCredit;
	}

	public bool CheckMoneySilent(float val, bool force)
	{
		return force || money - val > k_MaximumCredit;
	}

	/// <summary>
	/// Money and moneySpent change only when the check passes. On failure a message is shown and
	/// the balance is left as it was.
	/// </summary>
	public bool BuySomething(float val)
	{
		if (money - val > k_MaximumCredit)
		{
			money -= val;
			moneySpent += val;
			return true;
		}
		UIMessage.Display(LocManager.loc["msg.nomoney"]);
		return false;
	}

	/// <summary>
	/// The negated condition is the same test as the one-argument form; force buys even past the
	/// credit floor.
	/// </summary>
	public bool BuySomething(float val, bool force)
	{
		if (!(money - val <= k_MaximumCredit) || force)
		{
			money -= val;
			moneySpent += val;
			return true;
		}
		UIMessage.Display(LocManager.loc["msg.nomoney"]);
		return false;
	}

	/// <summary>
	/// Positive amounts count as income in moneyMade. Zero and negative amounts add their absolute
	/// value to moneySpent, so AddMoney(-200) lowers money by 200 and raises moneySpent by 200.
	/// Zero takes the subtraction branch and its message unless silent is set.
	/// </summary>
	public void AddMoney(float val, bool silent)
	{
		money += val;
		Debug.LogWarning("Profile.AddMoney() " + val.ToString());
		if (val > 0f)
		{
			moneyMade += val;
			if (!silent)
			{
				UIMessage.Display(LocManager.loc["admin.mission.msg.money.add"]);
			}
		}
		else
		{
			moneySpent += Mathf.Abs(val);
			if (!silent)
			{
				UIMessage.Display(LocManager.loc["admin.mission.msg.money.substract"]);
			}
		}
	}

	public void AddMoney(float val)
	{
		AddMoney(val, false);
	}

	/// <summary>
	/// Walks the hangar in order and returns the matching entries, or null rather than an empty
	/// list when none match. Semi vehicles match only Semi missions, and Semi missions accept only
	/// Semi vehicles, with no capacity check.
	/// </summary>
	public List<VehicleHangarEntry> GetCompatibleVehiclesFromHangar(CargoGood good, int count, float volume, MissionType type)
	{
		List<VehicleHangarEntry> result = new List<VehicleHangarEntry>();
		// Reset here and set by the loop, which visits every vehicle, so afterwards it tells
		// whether any hangar vehicle is a Semi.
		carparkHasSemiCarrier = false;
		for (int i = 0; i < vehicleHangar.Count; i++)
		{
			VehicleHangarEntry vehicle = vehicleHangar[i];
			if (vehicle.definition.vehicleType == VehicleType.Semi)
			{
				carparkHasSemiCarrier = true;
				if (type == MissionType.Semi)
				{
					result.Add(vehicle);
				}
				continue;
			}
			if (type == MissionType.Semi)
			{
				continue;
			}
			// A null CompatibleVehicles or CompatibleVehicleIDs list accepts every vehicle. The ID
			// test applies only when BaseProduct's integer value exceeds 1.
			if (good.CompatibleVehicles != null && !good.CompatibleVehicles.Contains(vehicle.definition.vehicleType))
			{
				Debug.LogWarning("Profile.GetCompatibleVehiclesFromHangar() skip vehicle because of wrong type " + vehicle.definition.name);
				continue;
			}
			if ((int)BuildManager.BaseProduct > 1 && good.CompatibleVehicleIDs != null && !good.CompatibleVehicleIDs.Contains(vehicle.definition.ID))
			{
				Debug.LogWarning("Profile.GetCompatibleVehiclesFromHangar() skip vehicle because of incompatible ID " + vehicle.definition.name);
				continue;
			}
			if (good.takesVolume)
			{
				// Volume goods must fit storageVolume for the default mission type, or
				// MaxStorageVolume for Double; any other type passes this test.
				if ((type == default(MissionType) && volume > vehicle.definition.storageVolume)
					|| (type == MissionType.Double && volume > vehicle.definition.MaxStorageVolume))
				{
					continue;
				}
			}
			else
			{
				if (good.MaxItemsHeight > vehicle.definition.storageHeight)
				{
					continue;
				}
				// The stack factor is the number of item layers that fit in storageHeight. For
				// example, height 2.5 with items of height 1 gives 2 layers, so MaxStorageItems 10
				// carries up to 20 items. Without stacking the factor is 1. The height check above
				// keeps the factor at least 1 when MaxItemsHeight is positive.
				int stackFactor = !good.AllowStacking ? 1 : (int)(vehicle.definition.storageHeight / good.MaxItemsHeight);
				if (count > vehicle.definition.MaxStorageItems * stackFactor)
				{
					continue;
				}
			}
			if (type == MissionType.Semi)
			{
				int ownedTows = 0;
				foreach (int towID in good.CompatibleTowIDs)
				{
					if (tows.Contains(TowDefinition.Tows[towID].name))
					{
						ownedTows++;
					}
				}
				if (ownedTows < 1)
				{
					continue;
				}
			}
			result.Add(vehicle);
		}
		return result.Count <= 0 ? null : result;
	}

	/// <summary>
	/// Static counterpart that scans every VehicleDefinition the current profile has available. For
	/// each match it builds a GUIContent with the definition's name, image and ToString text, and
	/// appends the definition to all. all is appended to, never cleared, so array index i matches
	/// all[i] only if all starts empty. Returns null when nothing matches.
	/// </summary>
	public static GUIContent[] GetCompatibleVehiclesFromMarketplace(CargoGood good, int count, float volume, MissionType type, ref List<VehicleDefinition> all)
	{
		List<GUIContent> result = new List<GUIContent>();
		Debug.LogWarning("Profile.GetCompatibleVehiclesFromMarketplace() vehicles to check " + VehicleDefinition.Vehicles.Count.ToString());
		int vehicleCount = VehicleDefinition.Vehicles.Count;
		for (int i = 0; i < vehicleCount; i++)
		{
			VehicleDefinition definition = VehicleDefinition.Vehicles[i];
			if (!Current.availableVehicles.Contains(definition.name))
			{
				continue;
			}
			if (definition.vehicleType == VehicleType.Semi)
			{
				if (type == MissionType.Semi)
				{
					result.Add(new GUIContent(definition.name, definition.uiImage, definition.ToString()));
					all.Add(definition);
				}
				continue;
			}
			if (type == MissionType.Semi)
			{
				continue;
			}
			if (good.CompatibleVehicles != null && !good.CompatibleVehicles.Contains(definition.vehicleType))
			{
				Debug.LogWarning("Profile.GetCompatibleVehiclesFromMarketplace() skip vehicle because of wrong type " + definition.name);
				continue;
			}
			if ((int)BuildManager.BaseProduct > 1 && good.CompatibleVehicleIDs != null && !good.CompatibleVehicleIDs.Contains(definition.ID))
			{
				Debug.LogWarning("Profile.GetCompatibleVehiclesFromMarketplace() skip vehicle because of incompatible ID " + definition.name);
				continue;
			}
			if (good.takesVolume)
			{
				// Definitions with hasTow are credited double storageVolume. For example,
				// storageVolume 10 accepts a volume of 20 with a tow but only 10 without one.
				if ((volume > definition.storageVolume && !definition.hasTow)
					|| (volume > definition.storageVolume * 2f && definition.hasTow))
				{
					continue;
				}
			}
			else
			{
				if (good.MaxItemsHeight > definition.storageHeight)
				{
					Debug.LogWarning("Profile.GetCompatibleVehiclesFromMarketplace() skip vehicle because of storage height " + definition.name
						+ " v=" + definition.storageHeight.ToString() + " g=" + good.MaxItemsHeight.ToString());
					continue;
				}
				int stackFactor = !good.AllowStacking ? 1 : (int)(definition.storageHeight / good.MaxItemsHeight);
				Debug.LogWarning("Profile.GetCompatibleVehiclesFromHangar() Stacking Factor " + stackFactor.ToString());
				// Capacity here uses storageItems, where the hangar check uses MaxStorageItems.
				if (count > definition.storageItems * stackFactor)
				{
					continue;
				}
			}
			Debug.LogWarning("Profile.GetCompatibleVehiclesFromHangar() Add Vehicle " + definition.name);
			result.Add(new GUIContent(definition.name, definition.uiImage, definition.ToString()));
			all.Add(definition);
		}
		return result.Count <= 0 ? null : result.ToArray();
	}

	/// <summary>
	/// A linear scan that measures distance from each vehicle's depot position to p, not from the
	/// vehicle itself. Entries with invalidDepotID are skipped, as is any entry 100000 units or
	/// more away, and the first of equally close entries wins. Returns null for an empty list or
	/// when nothing qualifies.
	/// </summary>
	public static VehicleHangarEntry GetClosestVehicleToPoint(List<VehicleHangarEntry> vs, Vector3 p)
	{
		float closestDistance = 100000f;
		VehicleHangarEntry closest = null;
		for (int i = 0; i < vs.Count; i++)
		{
			if (vs[i].invalidDepotID)
			{
				continue;
			}
			float distance = Vector3.Distance(LocationDepotInfo.DepotsByName[vs[i].depotID].position, p);
			if (distance < closestDistance)
			{
				closest = vs[i];
				closestDistance = distance;
			}
		}
		return closest;
	}

	private void Initialize()
	{
		// Returns before creating anything, leaving the lists and depot arrays null, so a usable
		// profile needs LocationDepotInfo.Depots to exist.
		if (LocationDepotInfo.Depots == null)
		{
			return;
		}
		overallStats = new MissionStatistics();
		vehicleHangar = new List<VehicleHangarEntry>(20);
		missions = new List<MissionEntry>();
		tows = new List<string>();
		// Records the version and product of the running build; Event_UpdateProfile later restamps
		// the version.
		createdVersion = BuildManager.VersionNumber;
		createdProduct = BuildManager.BaseProduct;
		if (createdProduct == Product.Muell)
		{
			profile_muell = new ProductProfile_Muell();
		}
		else
		{
			profile_muell = null;
		}
		int depotCount = LocationDepotInfo.Depots.Count;
		depots_open = new bool[depotCount];
		depots_currentRepairshops = new bool[depotCount];
		depots_currentGasstations = new bool[depotCount];
		depots_currentParkinglots = new int[depotCount];
	}

	private void SetupProfile()
	{
		GetRandomName();
		timeFounded = DateTime.Now;
		timePassed = TimeSpan.Zero;
		// Editor runs start with 100000; builds start with GameplaySettings' Profile_StartMoney.
		if (Application.isEditor)
		{
			money = 100000f;
		}
		else
		{
			money = GameplaySettings.Current.Profile_StartMoney;
		}
		// The first depot is opened before Unlock runs.
		LocationDepotInfo.Depots[0].Open(this);
		playerCharacterID = 1;
		GameplaySettings.Unlock(this);
	}

	/// <summary>
	/// Returns indexes into LocationDepotInfo.Depots, not location IDs, of the open depots that
	/// have free lots. The array is empty if there are none.
	/// </summary>
	public int[] FindFreeParkinglotInDepots()
	{
		List<int> result = new List<int>();
		for (int i = 0; i < depots_open.Length; i++)
		{
			if (!depots_open[i])
			{
				continue;
			}
			LocationDepotInfo depot = LocationDepotInfo.Depots[i];
			if (depot.hasFreeParkinglots)
			{
				result.Add(i);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// Falls back to the first open depot with space when the target index is negative, closed or
	/// full. Returns false when the chosen depot has no free lot. Unlike MoveVehicleToParkinglot,
	/// it does not release a previous lot or fire Event_ChangeCarpark.
	/// </summary>
	public bool MoveVehicleToFreeParkinglot(ref VehicleHangarEntry v, int targetDepotID)
	{
		if (targetDepotID < 0 || !depots_open[targetDepotID] || !LocationDepotInfo.Depots[targetDepotID].hasFreeParkinglots)
		{
			for (int i = 0; i < depots_open.Length; i++)
			{
				if (!depots_open[i])
				{
					continue;
				}
				if (LocationDepotInfo.Depots[i].hasFreeParkinglots)
				{
					targetDepotID = i;
					break;
				}
			}
		}
		LocationDepotInfo depot = LocationDepotInfo.Depots[targetDepotID];
		if (depot.hasFreeParkinglots)
		{
			v.parkinglotID = depot.GetFreeParkinglot();
			v.depotID = depot.locationID;
			depot.vehicles.Add(v);
			depot.occupiedParkinglots.Add(v.parkinglotID);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Refuses an unknown depot name, a full depot, or the vehicle's own depot. The old lot is
	/// released only if the old depot is known. The vehicle then claims a free lot, and mission
	/// compatibility is recomputed.
	/// </summary>
	public bool MoveVehicleToParkinglot(ref VehicleHangarEntry vehicle, string depotID)
	{
		if (!LocationDepotInfo.DepotsByName.ContainsKey(depotID) || !LocationDepotInfo.DepotsByName[depotID].hasFreeParkinglots || depotID == vehicle.depotID)
		{
			return false;
		}
		if (LocationDepotInfo.DepotsByName.ContainsKey(vehicle.depotID))
		{
			LocationDepotInfo oldDepot = LocationDepotInfo.DepotsByName[vehicle.depotID];
			oldDepot.occupiedParkinglots.Remove(vehicle.parkinglotID);
			oldDepot.vehicles.Remove(vehicle);
		}
		LocationDepotInfo newDepot = LocationDepotInfo.DepotsByName[depotID];
		vehicle.parkinglotID = newDepot.GetFreeParkinglot();
		newDepot.occupiedParkinglots.Add(vehicle.parkinglotID);
		newDepot.vehicles.Add(vehicle);
		vehicle.depotID = depotID;
		Event_ChangeCarpark();
		return true;
	}

	/// <summary>
	/// Moves the vehicle to a named parking lot, and both lot names must exist in
	/// VehicleParkinglotInfo.ByName. Across depots, both depot membership and lot occupancy move;
	/// within one depot, only lot occupancy changes. Scene parking lot objects, where present, have
	/// their vehicle reference moved from the source to the target.
	/// </summary>
	public void MoveVehicle(ref VehicleHangarEntry vehicle, string toParkinglotID)
	{
		if (vehicle.parkinglotID == toParkinglotID)
		{
			Debug.LogWarning("Profile.MoveVehicle() same parkinglot, not moved");
			return;
		}
		VehicleParkinglotInfo target = VehicleParkinglotInfo.ByName[toParkinglotID];
		VehicleParkinglotInfo source = VehicleParkinglotInfo.ByName[vehicle.parkinglotID];
		if (vehicle.depotID != target.LocationID)
		{
			Debug.LogWarning("Profile.MoveVehicle() from " + vehicle.depotID + " to " + target.LocationID);
			if (LocationDepotInfo.DepotsByName.ContainsKey(vehicle.depotID))
			{
				LocationDepotInfo oldDepot = LocationDepotInfo.DepotsByName[vehicle.depotID];
				oldDepot.occupiedParkinglots.Remove(vehicle.parkinglotID);
				oldDepot.vehicles.Remove(vehicle);
			}
			if (source.parkinglot != null)
			{
				source.parkinglot.vehicle = null;
			}
			if (LocationDepotInfo.DepotsByName.ContainsKey(target.LocationID))
			{
				vehicle.parkinglotID = toParkinglotID;
				LocationDepotInfo newDepot = LocationDepotInfo.DepotsByName[target.LocationID];
				newDepot.occupiedParkinglots.Add(vehicle.parkinglotID);
				newDepot.vehicles.Add(vehicle);
				vehicle.depotID = newDepot.locationID;
				if (target.parkinglot != null)
				{
					target.parkinglot.vehicle = vehicle.vehicle;
				}
			}
		}
		else if (LocationDepotInfo.DepotsByName.ContainsKey(vehicle.depotID))
		{
			Debug.LogWarning("Profile.MoveVehicle() within " + vehicle.depotID + ": old=" + vehicle.parkinglotID + ", new=" + toParkinglotID);
			LocationDepotInfo depot = LocationDepotInfo.DepotsByName[vehicle.depotID];
			depot.occupiedParkinglots.Remove(vehicle.parkinglotID);
			if (source.parkinglot != null)
			{
				source.parkinglot.vehicle = null;
			}
			vehicle.parkinglotID = toParkinglotID;
			depot.occupiedParkinglots.Add(vehicle.parkinglotID);
			if (target.parkinglot != null)
			{
				target.parkinglot.vehicle = vehicle.vehicle;
			}
		}
	}

	/// <summary>
	/// Needs a free hangar slot under parkinglots and enough money. The new entry's currentValue
	/// starts at 90% of priceComplete, so a price of 50000 gives 45000. The vehicle is placed in a
	/// depot before it is added to the hangar.
	/// </summary>
	public void BuyVehicle(string id, int depotID)
	{
		VehicleDefinition definition = VehicleDefinition.VehiclesByName[id];
		if (vehicleHangar.Count < parkinglots)
		{
			if (BuySomething(definition.priceComplete))
			{
				VehicleHangarEntry vehicle = new VehicleHangarEntry(definition);
				vehicle.colorID = definition.activeColor;
				vehicle.engineID = definition.activeVariation;
				vehicle.originalValue = definition.priceComplete;
				vehicle.currentValue = vehicle.originalValue * 0.9f;
				MoveVehicleToFreeParkinglot(ref vehicle, depotID);
				vehicle.fuel = vehicle.engine.fuelMax;
				// The number is computed before the add, and d2 pads it to two digits, so with two
				// vehicles already owned the new one is numbered 03.
				vehicle.name = LocManager.loc["admin.vehicle.name"] + " " + (vehicleHangar.Count + 1).ToString("d2");
				vehicleHangar.Add(vehicle);
				Debug.Log("BuyVehicle() " + id + " parkinglot: " + vehicle.parkinglotID);
				Event_ChangeCarpark();
				UIMessage.Display(string.Format(LocManager.loc["admin.vehicle.msg.bought"], vehicle.definition.displayName));
			}
		}
		else
		{
			UIMessage.Display(LocManager.loc["admin.vehicle.msg.too.much"]);
		}
	}

	/// <summary>
	/// tows stores the TowsByName key. Buying a tow that is already owned shows a message and
	/// charges nothing.
	/// </summary>
	public void BuyTow(string id)
	{
		TowDefinition tow = TowDefinition.TowsByName[id];
		if (!tows.Contains(id))
		{
			if (BuySomething(tow.priceComplete))
			{
				Debug.Log("BuyTow() " + id);
				tows.Add(id);
				Event_ChangeCarpark();
				UIMessage.Display(string.Format(LocManager.loc["admin.tow.msg.bought"], tow.displayName));
			}
		}
		else
		{
			UIMessage.Display(LocManager.loc["admin.tow.msg.already"]);
		}
	}

	public void MissionRemove(MissionEntry entry)
	{
		missions.Remove(entry);
	}

	/// <summary>
	/// Makes at most 100 attempts to fill the list up to k_MaximumMissionCount. MissionEntry.Create
	/// may return null, which uses up an attempt, so the cap is not guaranteed to be reached.
	/// </summary>
	public void Missions_Generate()
	{
		if (missions.Count >= k_MaximumMissionCount)
		{
			return;
		}
		int generated = 0;
		for (int attempt = 0; missions.Count < k_MaximumMissionCount && attempt < 100; attempt++)
		{
			MissionEntry mission = MissionEntry.Create();
			if (mission != null)
			{
				missions.Add(mission);
				generated++;
			}
		}
		Debug.Log("Profile.GenerateMissions() mission generated " + generated.ToString());
	}

	/// <summary>
	/// Same bounded fill, but restricted to missions of goodClass.
	/// </summary>
	public void Missions_Generate(CargoGoodClass goodClass)
	{
		if (missions.Count >= k_MaximumMissionCount)
		{
			return;
		}
		int generated = 0;
		for (int attempt = 0; missions.Count < k_MaximumMissionCount && attempt < 100; attempt++)
		{
			MissionEntry mission = MissionEntry.Create(goodClass);
			if (mission != null)
			{
				missions.Add(mission);
				generated++;
			}
		}
		Debug.Log("Profile.GenerateMissions() mission generated " + generated.ToString());
	}

	/// <summary>
	/// Discards every mission, including unexpired ones, then regenerates and rematches the list.
	/// </summary>
	public void Missions_Refresh()
	{
		missions.Clear();
		Missions_Generate();
		Missions_UpdateVehicles();
	}

	/// <summary>
	/// A mission expires once total elapsed hours exceed its DeadlineHour minus half an hour; for
	/// example, deadline 30 drops above 29.5. Expired entries are collected first and removed
	/// afterwards, because changing missions while enumerating it would throw.
	/// </summary>
	public void Missions_Cleanup()
	{
		List<MissionEntry> expired = new List<MissionEntry>();
		foreach (MissionEntry mission in missions)
		{
			if (timePassed.TotalHours > mission.DeadlineHour - 0.5)
			{
				expired.Add(mission);
			}
		}
		while (expired.Count > 0)
		{
			MissionRemove(expired[0]);
			expired.RemoveAt(0);
		}
	}

	/// <summary>
	/// Each mission recomputes its own compatible vehicles; this runs after any change to the
	/// hangar, tows or mission list.
	/// </summary>
	public void Missions_UpdateVehicles()
	{
		foreach (MissionEntry mission in missions)
		{
			mission.UpdateCompatibleVehicles();
		}
	}
}
