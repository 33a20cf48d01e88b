using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tradeable good, kept as a prefab under Resources/Mission/Goods/&lt;class&gt;/ (e.g.
/// Mission/Goods/Pallet/). LoadGoods fills the registries for one class; goods are found by their
/// object name, which missions store (MissionEntry.GoodID).
/// </summary>
[AddComponentMenu("Game Play/Cargo Good")]
public class CargoGood : MonoBehaviour
{
	/// <summary>
	/// Every loaded good, in load order.
	/// </summary>
	public static List<CargoGood> All;
	/// <summary>
	/// Loaded goods by object name.
	/// </summary>
	public static Dictionary<string, CargoGood> ByName;
	/// <summary>
	/// Loaded goods of each class; a class that was loaded has an entry, maybe an empty list.
	/// </summary>
	public static Dictionary<CargoGoodClass, List<CargoGood>> ByClass;
	public static int Count { get { return All.Count; } }

	/// <summary>
	/// The good's class; it must be the class of the folder it lies in.
	/// </summary>
	public CargoGoodClass Class;
	/// <summary>
	/// Picture in the mission list; without one the class icon is shown.
	/// </summary>
	public Texture2D Icon;

	public CargoGoodDangerclass dangerClass;
	public CargoGoodDangerclass dangerClass2;

	/// <summary>
	/// Item goods may be stacked as high as the vehicle's storage height allows.
	/// </summary>
	public bool AllowStacking;
	/// <summary>
	/// Height of one item; vehicles with a lower storage height cannot take the good.
	/// </summary>
	public float MaxItemsHeight;
	/// <summary>
	/// The good may be given as a mission with a tow.
	/// </summary>
	public bool canBeDoubleMission = true;

	/// <summary>
	/// Largest load of a volume good for a mission with the truck alone, with a tow, and with a
	/// semi-trailer.
	/// </summary>
	public float MaxVolume_Single;
	public float MaxVolume_Double;
	public float MaxVolume_Semi;

	/// <summary>
	/// Units of ContentUnit in one unit of volume, for the shown content of volume goods.
	/// </summary>
	public float ContentAmount = 1f;
	public CargoPackageUnit ContentUnit;

	/// <summary>
	/// Vehicle types that may carry the good; null allows every type.
	/// </summary>
	public List<VehicleType> CompatibleVehicles;
	/// <summary>
	/// Vehicle IDs that may carry the good (checked for the later products only); null allows
	/// every vehicle.
	/// </summary>
	public List<int> CompatibleVehicleIDs;
	/// <summary>
	/// IDs of the tows (TowDefinition.ID) that may carry the good in semi-trailer missions.
	/// </summary>
	public int[] CompatibleTowIDs = new int[0];

	/// <summary>
	/// Prefabs of the good's items (pallets, bags, cans, the dummy a silo drops); one is picked at
	/// random for each item.
	/// </summary>
	public CargoItem[] Items = new CargoItem[0];

	/// <summary>
	/// Reward for one item and one unit of route length (item goods), or for one unit of volume
	/// when the unlock stage sets no volume reward (volume goods).
	/// </summary>
	public float Price;
	/// <summary>
	/// A new mission's deadline lies this many hours ahead, picked between the two.
	/// </summary>
	public float DeadlineHoursMin;
	public float DeadlineHoursMax;

	/// <summary>
	/// Loads the goods of one class from Resources/Mission/Goods/&lt;class&gt;/ into All, ByName and
	/// ByClass. Loading a class again replaces its goods. A good of another class than its folder
	/// is skipped; a name used twice throws.
	/// </summary>
	public static void LoadGoods(CargoGoodClass goodClass)
	{
		if (All == null)
		{
			All = new List<CargoGood>();
			ByName = new Dictionary<string, CargoGood>();
			ByClass = new Dictionary<CargoGoodClass, List<CargoGood>>();
		}

		if (ByClass.ContainsKey(goodClass))
		{
			foreach (CargoGood old in ByClass[goodClass])
			{
				All.Remove(old);
				ByName.Remove(old.name);
			}
		}

		List<CargoGood> goods = new List<CargoGood>();
		Object[] conts = Resources.LoadAll("Mission/Goods/" + goodClass.ToString(), typeof(GameObject));
		foreach (Object cont in conts)
		{
			if (cont.GetType() != typeof(GameObject)) continue;
			if (cont.name == "_new") continue;
			CargoGood good = ((GameObject)cont).GetComponent<CargoGood>();
			if (good == null) continue;
			if (good.Class != goodClass)
			{
				Debug.LogWarning("CargoGood.LoadGoods() " + good.name + " is no " + goodClass.ToString() + " good, skipped");
				continue;
			}
			goods.Add(good);
			All.Add(good);
			ByName.Add(good.name, good);
		}
		ByClass[goodClass] = goods;

		Debug.Log("CargoGood.LoadGoods() " + goodClass.ToString() + " count: " + goods.Count);
	}

	/// <summary>
	/// Beta builds show the object name instead of the text.
	/// </summary>
	public string DisplayName
	{ get { return BuildManager.IsBetaMode ? name : LocManager.loc["good." + name]; } }

	/// <summary>
	/// Fluid, gas and silo goods are measured by volume, all others by items.
	/// </summary>
	public bool takesVolume
	{ get { return Class == CargoGoodClass.Fluid || Class == CargoGoodClass.Gas || Class == CargoGoodClass.Silo; } }

	/// <summary>
	/// True when either danger class is a real one (above none and the empty sign).
	/// </summary>
	public bool isDangerous
	{ get { return dangerClass > CargoGoodDangerclass.Empty || dangerClass2 > CargoGoodDangerclass.Empty; } }

	/// <summary>
	/// Sign of the first danger class, null for a good without one.
	/// </summary>
	public Texture dangerClassIcon
	{ get { return dangerClass > CargoGoodDangerclass.Empty ? GameplayLibrary.GetDangersignTexture(dangerClass, false) : null; } }

	/// <summary>
	/// Sign of the second danger class, null for a good without one.
	/// </summary>
	public Texture dangerClass2Icon
	{ get { return dangerClass2 > CargoGoodDangerclass.Empty ? GameplayLibrary.GetDangersignTexture(dangerClass2, false) : null; } }

	/// <summary>
	/// One of the item prefabs, picked at random.
	/// </summary>
	public CargoItem RandomItem
	{ get { return Items[Random.Range(0, Items.Length)]; } }

	/// <summary>
	/// The object of one of the item prefabs, picked at random.
	/// </summary>
	public GameObject RandomItemObject
	{ get { return RandomItem.gameObject; } }

	/// <summary>
	/// Hours from now until a new mission's deadline.
	/// </summary>
	public float GetDeadline()
	{
		return Random.Range(DeadlineHoursMin, DeadlineHoursMax);
	}

	/// <summary>
	/// Reward of a mission with items: Price for each item and unit of route length.
	/// </summary>
	public float GetCosts(int items, float routeLength)
	{
		return Price * items * routeLength;
	}

	/// <summary>
	/// Reward of a mission with a volume good: the unlock stage's reward for a full load of the
	/// mission type (Profile.k_Reward_Volume for the truck alone, k_Reward_VolumeTow for missions
	/// with a tow or semi-trailer, indexed by MissionType) in the share volume / maxVolume; without
	/// such a reward, Price for each unit of volume.
	/// </summary>
	public float GetCosts(float volume, float maxVolume, MissionType type)
	{
		float[] rewards = (type == MissionType.Single) ? Profile.k_Reward_Volume : Profile.k_Reward_VolumeTow;
		if (rewards == null || (int)type >= rewards.Length || maxVolume <= 0f)
		{
			return Price * volume;
		}
		return rewards[(int)type] * volume / maxVolume;
	}

	/// <summary>
	/// The name of the unit the good is counted in, e.g. "pallets".
	/// </summary>
	public override string ToString()
	{
		return LocManager.loc["unit." + ContentUnit.ToString().ToLower()];
	}
}
