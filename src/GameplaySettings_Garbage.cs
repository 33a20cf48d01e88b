/*
 * Configures garbage-collection gameplay. Apply maps each configured good, and its optional
 * multi-part variant, to a garbage type, and the static helpers use that map to choose can types,
 * trash-level materials and action-marker placement. Per-type can and colour choices live in the
 * current profile; GarbageGood.Config copies them back into the configuration and sets the good's
 * content unit. An admin GUI window lets the player change those choices, storing them in both
 * places and refreshing mission content. Apply must run before the helpers, since they read
 * Current and TypeForGood.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Framework/Gameplay Settings (Garbage)")]
public class GameplaySettings_Garbage : MonoBehaviour
{
	public static GameplaySettings_Garbage Current;
	
	/// <summary>
	/// ContainerCapacities has eight entries; the four arrays below have five each, in the order
	/// listed on the trash-level minimums.
	/// </summary>
	public static float[] ContainerCapacities = new float[]{ 30, 60, 80, 240, 1100, 8000, 2000, 5000 };
	public static float[] ContainerActionMarkerSize = new float[]{ 0.3f, 0.3f, 0.35f, 0.425f, 0.75f };
	public static float[] ContainerTrashLevelMinimum = new float[]{
		0, 0, 0.008373607f, 0.0143609f, 0.2284328f	//conventional bag, 60l can, 80l bag, 240l can, floor container
	};
	public static float[] ContainerCarryOffsets = new float[]{
		0.325f, 0.325f, 0.390f, 0.500f, 0.700f
	};
	public static string[] ContainerPushAnims = new string[]
	{
		"push_small", "push_small", "push_small", "push_large", "push_container"
	};
	
	public UnityEngine.Color[] GarbageColors;
	
	public static Dictionary<CargoGood, GarbageType> TypeForGood;
	
	public GarbageGood[] GoodsToConfig;
	public List<CargoGood> ContainerCanGoods;
	public List<CargoGood> NeedCollectorGoods;
	public List<CargoGood> NeedsSidewaysLoading;
	public List<CargoGood> GoodNeedsTutorial;
	
	public GarbageItem[] GarbageItemsByType;
	
	public Material trashParticle;
	public Material[] trashLevelLarge;
	public Material[] trashLevelSmall;
	
	public void Apply()
	{
		Current = this;
		
		TypeForGood = new Dictionary<CargoGood, GarbageType>();
		// Dictionary.Add throws on a repeated key, so a good may appear only once across all main
		// and multi entries.
		for(int i = 0; i < GoodsToConfig.Length; i++)
		{
			TypeForGood.Add(
				GoodsToConfig[i].GoodToConfig,
				GoodsToConfig[i].Type
			);
			// The multi variant is mapped only when one is assigned, and it shares its main good's
			// type.
			if(GoodsToConfig[i].GoodToConfig_Multi)
			{
				TypeForGood.Add(
					GoodsToConfig[i].GoodToConfig_Multi, 
					GoodsToConfig[i].Type
				);
			}
		}
	}
	/// <summary>
	/// Configures entries 0, 2, 3 and then 1; Profile.Current must already hold garbage configs.
	/// </summary>
	public static void Config()
	{
		// papier / rest / biomuell
		
		Current.GoodsToConfig[0].Config();
		Current.GoodsToConfig[2].Config();
		Current.GoodsToConfig[3].Config();
		
		// restmuell mehrteilig / flaschen
		
		Current.GoodsToConfig[1].Config();
	}
	
	public static GarbageCanType CanForGood(CargoGood good)
	{
		// Goods missing from the map yield other; otherwise the type's integer value indexes
		// GoodsToConfig, so entry n must be the one whose Type is n.
		return !TypeForGood.ContainsKey(good) ?
			GarbageCanType.other : 
			Current.GoodsToConfig[(int)TypeForGood[good]].CanType;
	}
	public static bool DoesGoodNeedTutorial(CargoGood good)
	{
		return Current.GoodNeedsTutorial.Contains(good);
	}
	
	public static bool IsContainerCan(CargoGood good)
	{
		return Current.ContainerCanGoods.Contains(good);
	}
	
	public static bool GoodNeedsCollector(CargoGood good)
	{
		return Current.NeedCollectorGoods.Contains(good);
	}
	
	public static Material GetTrashLevel(CargoGood good, bool small)
	{
		if(
			good != null && 
			TypeForGood != null && 
			TypeForGood.ContainsKey(good)
		)
		{
			// The type value modulo 4 picks the material, e.g. value 5 uses entry 1; unknown or
			// null goods get a random one of the first four, so both arrays need at least four
			// entries.
			return small ?
				Current.trashLevelSmall[(int)TypeForGood[good] % 4] :
				Current.trashLevelLarge[(int)TypeForGood[good] % 4];
		}
		else
		{
			return small ?
				Current.trashLevelSmall[UnityEngine.Random.Range(0, 4)] :
				Current.trashLevelLarge[UnityEngine.Random.Range(0, 4)];
		}
	}
	public static Material GetTrashLevel()
	{
		// Picks uniformly across the whole large array.
		return 
			Current.trashLevelLarge[
				UnityEngine.Random.Range(0, Current.trashLevelLarge.Length)
			];
	}
	
	public static void SetTrashLevel(CargoGood good)
	{
		if(
			good != null && 
			TypeForGood != null && 
			TypeForGood.ContainsKey(good)
		)
		{
			// Changes the texture on the trashParticle material itself, so every renderer sharing
			// that material shows the new level.
			Current.trashParticle.mainTexture = 
				Current.trashLevelSmall[(int)TypeForGood[good] % 4].mainTexture;
		}
		else
		{
			Current.trashParticle.mainTexture = 
				Current.trashLevelSmall[UnityEngine.Random.Range(0, 4)].mainTexture;
		}
	}
	
	public static void GetMarkerRotationForContainerGood(ActionMark_GarbageDock t)
	{
		MeshFilter mf = t.GetComponent<MeshFilter>();
		
		// Goods not flagged for sideways loading get the marker 2 units back along local z, turned
		// 180 degrees, with the back mesh; sideways goods also move 1 unit toward local -x, turned
		// 90 degrees, with the forward mesh.
		if(!Current.NeedsSidewaysLoading.Contains(Mission.PrimaryEntry.Good))
		{
			t.transform.localPosition = new Vector3(0, 0, -2);
			t.transform.localEulerAngles = new Vector3(0, 180, 0);
			Mission.CurrentItem.dockInfo.markerIsBackwards = true;
			t.isBackwards = true;
			
			mf.sharedMesh = GameplayLibrary.AssetContainer.GetAsset("actionmark_back") as Mesh;
		}
		else
		{
			t.transform.localPosition = new Vector3(-1, 0, -2);
			t.transform.localEulerAngles = new Vector3(0, 90, 0);
			Mission.CurrentItem.dockInfo.markerIsBackwards = false;
			t.isBackwards = false;
			
			mf.sharedMesh = GameplayLibrary.AssetContainer.GetAsset("actionmark_forward") as Mesh;
		}
		// World position and angles are read after the local placement above, so the dock info
		// stores the final marker pose.
		Mission.CurrentItem.dockInfo.markerPosition = t.transform.position;
		Mission.CurrentItem.dockInfo.markerRotation = t.transform.eulerAngles;
	}
	
	
	static string[] AdminWindows_GarbageTypes;

	static int AdminWindows_GarbageTypeSelected = 0;
	
	static GUIContent[] AdminWindows_GarbageCanTypes;
	
	static int AdminWindows_GarbageCanSelected = 0;
	
	static bool AdminWindows_isInitialized = false;
	
	/// <summary>
	/// Builds the toolbar labels once; their order is the toolbar index, which indexes
	/// GoodsToConfig and the profile's GarbageConfigs directly.
	/// </summary>
	public static void InitializeWindow()
	{
		AdminWindows_GarbageTypes = new string[]{
			LocManager.loc["garbagetype.restmuell"],
			LocManager.loc["garbagetype.recycling"],
			LocManager.loc["garbagetype.altpapier"],
			LocManager.loc["garbagetype.biomuell"]
		};
		
		AdminWindows_GarbageCanTypes = new GUIContent[]{
			new GUIContent(LocManager.loc["garbagecantype.smallbag"], UIStyles.Icons["Icon_BagSmall"]),
			new GUIContent(LocManager.loc["garbagecantype.largebag"], UIStyles.Icons["Icon_BagLarge"]),
			new GUIContent(LocManager.loc["garbagecantype.smallcan"], UIStyles.Icons["Icon_CanSmall"]),
			new GUIContent(LocManager.loc["garbagecantype.largecan"], UIStyles.Icons["Icon_CanLarge"])
		};
		
		AdminWindows_isInitialized = true;
	}
	
	public static void AdminWindows_GarbageConfigurator()
	{
		if(!AdminWindows.BaseEmbedded.isInitialized)
		{
			AdminWindows.BaseEmbedded.Initialize();
		}
		
		if(!AdminWindows_isInitialized)
		{
			InitializeWindow();
		}
		
		GUILayout.BeginArea(
			AdminUI.posContent,
			UIStyles.Styles["Admin_Window"]
		);
		
		GUILayout.Label(LocManager.loc["admin.garbagerules"], UIStyles.Styles["Admin_Caption"]);
		GUILayout.Space(8);
		
		GUILayout.BeginVertical();
		//Select good type
		GUILayout.BeginHorizontal(UIStyles.Styles["Admin_Toolbar"]);
		GUILayout.Label(
			LocManager.loc["admin.garbagerules.choose"],
			UIStyles.Styles["Admin_Toolbar_Label"],
			UIManager.fixedWidth128
		);
		AdminWindows_GarbageTypeSelected =
			GUILayout.Toolbar(
				AdminWindows_GarbageTypeSelected,
				AdminWindows_GarbageTypes,
				UIStyles.Styles["Admin_Toolbar_Button"]
			);
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10);
		
		//Select can type
		GUILayout.BeginHorizontal(UIStyles.Styles["Admin_Toolbar_GarbageCan"]);
		GUILayout.Label(
			LocManager.loc["admin.garbagerules.cantype"],
			UIStyles.Styles["Admin_Toolbar_Label"],
			UIManager.fixedWidth128
		);
		// Read from the stored config each frame so the toolbar shows the selected type's current
		// can.
		AdminWindows_GarbageCanSelected = (int)Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].CanType;
		AdminWindows_GarbageCanSelected =
			GUILayout.Toolbar(
				AdminWindows_GarbageCanSelected,
				AdminWindows_GarbageCanTypes,
				UIStyles.Styles["Admin_Button_GarbageCan"],
				UIManager.GetFixedWidth(728)
			);
		GUILayout.EndHorizontal();
		// GUI.changed is also raised by the type toolbar above, so switching types runs this block
		// too and writes back the can type just read.
		if(GUI.changed)
		{
			UIManager.PlaySoundClick();
			
			// The choice goes into the config and is mirrored into the profile before Config,
			// because Config reloads CanType and ColorID from the profile.
			Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].CanType =
				(GarbageCanType)Enum.ToObject(typeof(GarbageCanType), AdminWindows_GarbageCanSelected);
			
			Profile.Current.profile_muell.GarbageConfigs[AdminWindows_GarbageTypeSelected].CanType = 
				Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].CanType;
			
			Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].Config();
			Profile.Current.Event_RefreshMissionContent();
		}
		
		GUILayout.Space(10);
		
		//Select color type
		GUILayout.BeginHorizontal(UIStyles.Styles["Admin_Toolbar_GarbageCan"]);
		GUILayout.Space(3);
		GUILayout.Label(
			LocManager.loc["admin.garbagerules.color"],
			UIStyles.Styles["Admin_Toolbar_Label"],
			UIManager.fixedWidth128
		);
		// One swatch button per colour, tinted through GUI.color; ColorID stores the index plus
		// one, so 0 matches no swatch.
		for(int i = 0; i < Current.GarbageColors.Length; i++)
		{
			GUI.color = Current.GarbageColors[i];
			if(GUILayout.Button("", UIStyles.Styles["Admin_Button_GarbageColor"]))
			{
				UIManager.PlaySoundClick();
				
				Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].ColorID = i + 1;
				
				Profile.Current.profile_muell.GarbageConfigs[AdminWindows_GarbageTypeSelected].ColorID = 
					Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].ColorID;
				
				Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].Config();
				Profile.Current.Event_RefreshMissionContent();
			}
			// Resets the tint so the check mark and later controls are drawn untinted.
			GUI.color = Color.white;
			
			if(Current.GoodsToConfig[AdminWindows_GarbageTypeSelected].ColorID == i + 1)
			{
				// Draws the check over the swatch just laid out.
				GUI.DrawTexture(GUILayoutUtility.GetLastRect(), UIStyles.Icons["btnCheck"]);
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.Space(10);
		GUILayout.Box(LocManager.loc["admin.garbagerules.info"], UIStyles.Styles["Admin_Container_Info"]);
		
		GUILayout.EndArea();
	}
}

[System.Serializable]
public class GarbageGood
{
	public GarbageType Type;
	public CargoGood GoodToConfig;
	public CargoGood GoodToConfig_Multi;
	public int ColorID;
	public GarbageCanType CanType;
	
	public void Config()
	{
		// Both values come from the profile entry at this good's type index, and the can type also
		// sets the good's content unit.
		CanType = Profile.Current.profile_muell.GarbageConfigs[(int)Type].CanType;
		GoodToConfig.ContentUnit = UnitForCanType(CanType);
		
		ColorID = Profile.Current.profile_muell.GarbageConfigs[(int)Type].ColorID;
	}
	
	public static CargoPackageUnit UnitForCanType(GarbageCanType type)
	{
		// Any value other than the four bag and can types, such as other, maps to TrashContainer.
		if(type == GarbageCanType.SmallBag)
		{
			return CargoPackageUnit.TrashBagSmall;
		}
		else if(type == GarbageCanType.LargeBag)
		{
			return CargoPackageUnit.TrashBagLarge;
		}
		else if(type == GarbageCanType.SmallCan)
		{
			return CargoPackageUnit.TrashCanSmall;
		}
		else if(type == GarbageCanType.LargeCan)
		{
			return CargoPackageUnit.TrashCanLarge;
		}
		else
		{
			return CargoPackageUnit.TrashContainer;
		}
	}
}
