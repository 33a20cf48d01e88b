/*
 * Runs a garbage dock, either a container or a dump, and removes itself unless the base product is
 * Muell. Enabling it clears any previous item; a container pickup spawns one random item of the
 * primary entry's good at the dock, while a dump hides its heap.
 */
using UnityEngine;

[AddComponentMenu("Game World/Dock Trash")]
public class Dock_Garbage : Dock {
	ActionMark_GarbageDock _marker;
	
	public GameObject heap;
	
	public GarbageItem mainItem;
	public bool hasItem{
		get{return mainItem != null;}
	}
	
	void Awake(){
		SetType();
	}
	public override void SetType(){
		// A type already set to container or dump is kept; otherwise an object name containing
		// "dump" (case-sensitive) makes it a dump.
		if(type != DockType.GarbageContainer && type != DockType.GarbageDump){
			type = name.Contains("dump") ? DockType.GarbageDump : DockType.GarbageContainer;
		}
	}
	public override void Initialize (){
		if(BuildManager.BaseProduct != Product.Muell){
			DestroyImmediate(gameObject);
			return;
		}
		
		base.Initialize ();
		
		if (info == null) {return;}
		
		_marker = GetComponentInChildren<ActionMark_GarbageDock>();
		
		if (!Mission.Active && Mission.CurrentDockPath == PathID) {
			gameObject.SetActiveRecursively (false);
			isEnabledForMission = false;
		}
		if(type == DockType.GarbageDump){
			// The dump heap's material follows the current trash level from the garbage settings.
			heap.renderer.sharedMaterial = GameplaySettings_Garbage.GetTrashLevel();
		}
	}
	public override void EnableForMission(){
		if(isEnabledForMission){
			return;
		}
		
		Debug.LogWarning("Dock_Garbage.EnableForMission() setup part of mission "+PathID);
		
		gameObject.SetActiveRecursively (true);
		isEnabledForMission = true;
		_marker = GetComponentInChildren<ActionMark_GarbageDock>();
		if(renderer){
			DestroyImmediate(renderer);
		}
		if(mainItem){
			DestroyImmediate(mainItem.gameObject);
		}
		if(type == DockType.GarbageContainer){
			GameplaySettings_Garbage.GetMarkerRotationForContainerGood(_marker);
			
			// Only a pickup stop in an active mission gets an item.
			if(Mission.Active && Mission.ItemsByPathID[PathID].isPickup){
				GarbageItem prefabMain = (GarbageItem)Mission.PrimaryEntry.Good.RandomItem;
				mainItem = (GarbageItem)RuntimeUtil.InstantiateGameObjectWithComponent(prefabMain.gameObject, typeof(GarbageItem));
				PlaceItem();
			}
		}
		else if(type == DockType.GarbageDump){
			heap.active = false;
		}
	}
	public void PlaceItem(){
		// Places the item half its box collider's x size behind the dock origin, e.g. size.x 1.2
		// puts it 0.6 units back; scale is reset while unparented so the item keeps world scale
		// one when reparented.
		mainItem.transform.position = transform.position - transform.rotation * Vector3.forward * (mainItem.collider as BoxCollider).size.x / 2;
		mainItem.transform.parent = null;
		mainItem.transform.localScale = Vector3.one;
		mainItem.transform.parent = transform;
		mainItem.transform.localEulerAngles = Vector3.zero;
		mainItem.UpdateGround();
	}
	public override void DisableForMission(){
		Debug.Log("Dock_Garbage.DisableForMission()");
		
		StopAllCoroutines();
		isEnabledForMission = false;
		
		gameObject.SetActiveRecursively (false);
	}
}
