/*
 * Runs a garbage cluster dock that creates one garbage item at each instance position and
 * completes after one Next call per instance. Enabling resets the counters and waits for the UI
 * map before creating items. Each Next call advances both the local counter and the mission item's
 * stop; the last one completes the dock, disables it, which removes its items, and moves the
 * mission on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Game World/Dock Garbage Cluster")]
public class Dock_GarbageCluster : Dock {
	public Dock_Cluster_Instance[] instances;
	public bool completed;
	public int current;
	public int count;
	[HideInInspector]
	public bool hasGarbageItems = false;
	Transform t;
	public List<GarbageItem> Items;
	
	void Awake(){
		SetType();
	}
	public override void SetType(){
		type = DockType.GarbageCluster;
	}
	public override void Initialize (){
		if(BuildManager.BaseProduct != Product.Muell){
			DestroyImmediate(gameObject);
			return;
		}
		
		// The transform is cached before base.Initialize, since created items are parented to it.
		t = transform;
		
		base.Initialize ();
		if(gameObject == null){
			return;
		}
		if (!Mission.Active && Mission.CurrentDockPath == PathID) {
			gameObject.SetActiveRecursively (false);
			isEnabledForMission = false;
		} else if(Mission.Active && Mission.CurrentDockPath == PathID){
			Debug.Log("Dock_Cluster.Initialize() enable at start", this);
			EnableForMission();
		}
	}
	public override void EnableForMission(){
		if(isEnabledForMission){
			return;
		}
		
		Debug.LogWarning("CargoDock.EnableForMission() setup part of mission "+PathID);
		
		gameObject.SetActiveRecursively (true);
		isEnabledForMission = true;
		count = instances.Length;
		current = 0;
		completed = false;
		// The items carry map markers, and docks start before the level's map exists.
		StartCoroutine(CreateGarbageItemsWhenMapReady());
	}
	
	/// <summary>
	/// Creates the items once the level's map has been created.
	/// </summary>
	IEnumerator CreateGarbageItemsWhenMapReady(){
		while(UIMap.uiMapContainer == null){
			yield return null;
		}
		CreateGarbageItems();
	}
	
	public override void DisableForMission(){
		Debug.Log("CargoDock.DisableForMission()");
		
		StopAllCoroutines();
		isEnabledForMission = false;
		RemoveGarbageItems();
		
		gameObject.SetActiveRecursively (false);
	}
	
	public void CreateGarbageItems(){
		// Guards against a second set of items while the first still exists.
		if(hasGarbageItems){
			Debug.LogError("Dock_GarbageCluster.CreateGarbageItems() hasGarbageItems == true");
			return;
		}
		
		GarbageItem.Setup(Mission.CurrentEntry.Good);
		
		Items = new List<GarbageItem>();
		foreach(var instance in instances){
			GarbageItem ci = null;
			// Container-can goods all use the ContainerCan type, other goods create items from the
			// good itself, each at the instance's position and y rotation.
			if(GameplaySettings_Garbage.IsContainerCan(Mission.CurrentEntry.Good)){
				ci = GarbageItem.Create(GarbageCanType.ContainerCan, instance.posItem, instance.rotItem.y);
				ci.transform.parent = t;
				Debug.Log("Create() Container Can");
			} else {
				ci = GarbageItem.Create(Mission.CurrentEntry.Good, instance.posItem, instance.rotItem.y);
				ci.transform.parent = t;
				Debug.Log("Create() Other Can");
			}
			ci.StartItem(this);
			Items.Add(ci);
		}
		hasGarbageItems = true;
	}
	public void RemoveGarbageItems(){
		foreach(var item in Items){
			if(item == null){continue;}
			DestroyImmediate(item.gameObject);
		}
		Items = null;
		hasGarbageItems = false;
	}
	
	public void Next(){
		Debug.LogWarning("Dock_Cluster.Next()");
		
		current++;
		Mission.CurrentItem.CurrentStop++;
		
		// Example: with 3 instances, the third Next call makes current 3 and completes the dock.
		if(current >= count){
			Complete();
			return;
		}
	}

	public void Complete(){
		// The flag keeps a repeated call from advancing the mission twice.
		if(completed){
			return;
		}
		
		Debug.LogWarning("Dock_Cluster.Complete()");
		
		completed = true;
		Mission.CurrentItem.Completed = true;
		DisableForMission();
		Mission.NextItem();
	}
}
