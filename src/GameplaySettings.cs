/*
 * Holds the per-build gameplay configuration as a scene component. Apply makes it the active
 * Current, pushes its values into static settings on Profile, Gameplay and LevelManager, and
 * forwards to the garbage settings on the same object. Unlock then rebuilds a profile's vehicle
 * list and mission flags from the ordered unlock stages, each of which writes its flags and reward
 * tables into statics through Activate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Framework/Gameplay Settings")]
public class GameplaySettings : MonoBehaviour
{
	// available through code; no settings changes propagated - done by class itself
	public static GameplaySettings Current;
	public Product BaseProduct;
	
	public int LevelsIncluded;
	
	public static string LevelSuffix
	{
		get
		{
			// E.g. LevelsIncluded 12 gives "_12"; with no active settings the suffix is empty and
			// LevelCount falls back to 23.
			return (Current == null) ? "" : ("_" + Current.LevelsIncluded.ToString());
		}
	}
	public static int LevelCount
	{
		get
		{
			return (Current == null) ? 23 : Current.LevelsIncluded;
		}
	}
	
	public bool VehiclesNeedXMLFiles = true;
	
	public ResourceContainer DriverVariations;
	public ResourceContainer DriverVariationsBump;
	
	public VehicleDefinition[] IncludedVehicles;
	public bool UseTows;
	public bool UseSemitows;
	public TowDefinition[] IncludedSemiTows;
	
	public int defaultVehicleColor;

	public DockType[] usedDockTypes;
	public static List<DockType> loadDockTypes;
	public string depotPrefix = "depot";
	
	public CargoGoodClass[] usedGoodClasses;
	
	public static CargoGood[] preferGoods;
	public static float preferGoodsProbability = 0;
	
	int lastGoodClass = 0;
	
	public CargoGoodClass GetGoodClass()
	{
		// if only one goodclass is used, return it
		// else pseudo alternate for nearly every good
		
		if(usedGoodClasses.Length < 2)
		{
			return usedGoodClasses[0];
		}
		
		// The counter advances before indexing, so with three classes successive calls return
		// indices 1, 2, 0, 1 and so on; the counter belongs to this component.
		lastGoodClass++;
		lastGoodClass %= usedGoodClasses.Length;
		return usedGoodClasses[lastGoodClass];
	}

	public bool useHangars = false;

	public float[] depotPrices;
	
	
	
	
	public int Profile_MaximumMissionCount = 30;
	public bool Profile_OneMissionPerDock = false;
	public float Profile_MaximumCredit = -2500;
	public float Profile_StartMoney = 40000;
	public float Profile_MinimumMissionRouteLength = 0.5f;
	public float Profile_TowMissionProbability = 0;
	public float Profile_SemiTowMissionProbability = 0;
	
	public bool Game_UseDriveTime = false;
	
	public GameplayUnlockStage[] unlockStages;
	public bool HasUnlockStages
	{
		get
		{
			return unlockStages != null && unlockStages.Length > 0;
		}
	}
	public void Apply()
	{
		//configure current settings to use
		Current = this;
		
		//update gameplay values
		Profile.k_MaximumMissionCount = Profile_MaximumMissionCount;
		Profile.k_OneMissionPerDock = Profile_OneMissionPerDock;
		Profile.k_MaximumCredit = Profile_MaximumCredit;
		
		// Copied into a new list so later edits to loadDockTypes leave the serialized array
		// unchanged.
		loadDockTypes = new List<DockType>(Current.usedDockTypes);
		
		Gameplay.k_UseDriveTime = Game_UseDriveTime;
		
		LevelManager.areaCount = LevelsIncluded;
		
		// Garbage settings are optional and applied only when that component sits on the same
		// object.
		GameplaySettings_Garbage gsg = GetComponent<GameplaySettings_Garbage>();
		if(gsg != null)
		{
			gsg.Apply();
		}
	}
	
	public static void Unlock(Profile profile)
	{
		profile.availableVehicles.Clear();
		VehicleDefinition.MaximumStorageItems = 0;
		VehicleDefinition.MaximumStorageItems_includingTow = 0;
		
		// Stages must be sorted by afterMission ascending: the loop stops at the first stage not
		// yet reached, and each reached stage's Activate overwrites the previous flags, so the
		// last reached one wins while vehicles keep accumulating. E.g. stages at 0, 5 and 10 with
		// 7 successful missions activate the first two, set lastUnlockStage to 1 and
		// nextUnlockStage to 10.
		for(int m = 0; m < Current.unlockStages.Length; m++)
		{
			GameplayUnlockStage u = Current.unlockStages[m];
			
			if(u.afterMission <= profile.missionsSuccessful)
			{
				u.Activate();
				
				// An empty prefer list clears the preference instead of keeping an earlier stage's
				// goods.
				preferGoods = (u.preferGoods.Length > 0) ? u.preferGoods : null;
				preferGoodsProbability = u.preferGoodsProbability;
				
				// A stage with no vehicle list unlocks every included vehicle and semi-tow and
				// raises the storage maxima from the included vehicles.
				if(u.unlockVehicles == null || u.unlockVehicles.Length < 1)
				{
					foreach(VehicleDefinition v in Current.IncludedVehicles)
					{
						profile.availableVehicles.Add(v.name);
						VehicleDefinition.MaximumStorageItems = Mathf.Max(VehicleDefinition.MaximumStorageItems, v.storageItems);
						VehicleDefinition.MaximumStorageItems_includingTow = Mathf.Max(VehicleDefinition.MaximumStorageItems_includingTow, v.MaxStorageItems);
					}
					foreach(TowDefinition st in Current.IncludedSemiTows)
					{
						profile.availableVehicles.Add(st.name);
					}
				}
				else
				{
					profile.availableVehicles.AddRange(u.unlockVehicles);
					foreach(string v in u.unlockVehicles)
					{
						// Names with no loaded definition are still added to the list but leave
						// the storage maxima unchanged.
						if(VehicleDefinition.VehiclesByName.ContainsKey(v))
						{
							VehicleDefinition.MaximumStorageItems = Mathf.Max(
								VehicleDefinition.MaximumStorageItems,
								VehicleDefinition.VehiclesByName[v].storageItems
							);
							VehicleDefinition.MaximumStorageItems_includingTow = Mathf.Max(
								VehicleDefinition.MaximumStorageItems_includingTow,
								VehicleDefinition.VehiclesByName[v].MaxStorageItems
							);
						}
					}
				}

				profile.lastUnlockStage = m;
				// On the last stage the index is clamped, so nextUnlockStage repeats that stage's
				// own threshold.
				profile.nextUnlockStage = 
					Current.unlockStages[
						Mathf.Min(m+1, Current.unlockStages.Length - 1)
					].afterMission;
			}
			else
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Lists every loaded vehicle definition; semi-tows and the storage maxima are left as they
	/// are.
	/// </summary>
	public static void UnlockAllByDefault(Profile profile)
	{
		profile.availableVehicles.Clear();
		foreach(VehicleDefinition vd in VehicleDefinition.Vehicles)
		{
			profile.availableVehicles.Add(vd.name);
		}
	}
}

[System.Serializable]
public class GameplayUnlockStage
{
	public int afterMission;
	public string[] unlockVehicles;
	
	public bool unlockDoubleMissions;
	public bool unlockSemiMissions;
	
	public bool unlockDangerousGoods_forSingle;
	public bool unlockDangerousGoods_forDouble;
	public bool unlockDangerousGoods_forSemi;
	
	public CargoGood[] preferGoods;
	public float preferGoodsProbability = 0.5f;
	
	public static bool UseDangerousGoods_forSingle;
	public static bool UseDangerousGoods_forDouble;
	public static bool UseDangerousGoods_forSemi;
	
	public static bool UseDoubleMissions
	{
		get
		{
			// Double missions stay off in builds without tows, whatever the active stage says;
			// semi missions follow the same rule below.
			return BuildManager.UseTows ? _UseDoubleMissions : false;
		}
	}
	public static bool UseSemiMissions
	{
		get
		{
			return BuildManager.UseSemiTows ? _UseSemiMissions : false;
		}
	}
	
	static bool _UseDoubleMissions;
	static bool _UseSemiMissions;
	
	
	public float[] missionValue;
	public float[] missionValueTow;
	
	/// <summary>
	/// Copies this stage's flags into the shared statics read by the mission getters; the reward
	/// arrays are assigned by reference, not copied.
	/// </summary>
	public void Activate()
	{
		UseDangerousGoods_forSingle = unlockDangerousGoods_forSingle;
		UseDangerousGoods_forDouble = unlockDangerousGoods_forDouble;
		UseDangerousGoods_forSemi = unlockDangerousGoods_forSemi;
		
		_UseDoubleMissions = unlockDoubleMissions;
		_UseSemiMissions = unlockSemiMissions;
		
		Profile.k_Reward_Volume = missionValue;
		Profile.k_Reward_VolumeTow = missionValueTow;
	}
}
