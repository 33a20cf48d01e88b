/*
 * Holds the state of the single running mission as static fields and drives it from start to
 * payout. StartSingle or StartDouble turns one MissionEntry into an ordered list of MissionItem
 * stops and resets the statistics. A coroutine then waits for the map and the game view before it
 * draws the markers and the route line. DoTask runs the auto or manual coroutine that fits the
 * current stop's dock type; a finished stop calls NextItem, which advances CurrentItemID or calls
 * FinishMission after the last stop. CurrentItemID, TowIsTarget, TaskRunning, LockVehicleEntry and
 * CameraControl.setLocked are shared across these coroutines, and Clear or Remove resets them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Mission
{
	/// <summary>
	/// Maps each dock path ID to its stop. In StartSingle a source and target with the same path
	/// make Add throw ArgumentException; StartDouble skips repeated paths and keeps the first stop
	/// for each.
	/// </summary>
	public static Dictionary<string, MissionItem> ItemsByPathID = null;
	
	/// <summary>
	/// Ordered stops of the running mission. It is null before the first start; Remove empties it
	/// but does not set it to null, and Active tests for both cases.
	/// </summary>
	public static List<MissionItem> Items = null;
	
	/// <summary>
	/// Index of the final stop: 1 for the two stops of a single entry, 5 for the six of a double
	/// entry, and -1 once Remove has emptied the list.
	/// </summary>
	public static int LastItemID {
		get {
			return Items.Count - 1;
		}
	}
	
	/// <summary>
	/// Index into Items. The start methods set it to 0 and Remove sets it to -1, so CurrentItem,
	/// which indexes without a check, may only be read while Active.
	/// </summary>
	public static int CurrentItemID;
	
	public static MissionItem CurrentItem {
		get {
			return Items[CurrentItemID];
		}
	}
	
	/// <summary>
	/// The &amp;&amp; short-circuits, so the list is never indexed when no mission is active; the
	/// result is then false.
	/// </summary>
	public static bool CurrentDockHasPlayer {
		get {
			return Active && Items[CurrentItemID].dockPathID == Dock.ActivePathID;
		}
	}
	
	/// <summary>
	/// Returns an empty string rather than indexing an empty or null list.
	/// </summary>
	public static string CurrentDockPath {
		get {
			if (!Active) return string.Empty;
			return Items[CurrentItemID].dockPathID;
		}
	}
	
	public static string LastDockPath {
		get {
			if (!Active) return string.Empty;
			return Items[LastItemID].dockPathID;
		}
	}
	
	/// <summary>
	/// Every accessor that indexes Items by CurrentItemID or LastItemID guards on this first.
	/// </summary>
	public static bool Active {
		get {
			return Items != null && Items.Count > 0;
		}
	}
	
	/// <summary>
	/// Set by FinishMission from its argument and reset to false by the start methods and Remove.
	/// </summary>
	public static bool Completed = false;
	
	public static MissionEntry ExposeEntry = null;
	/// <summary>
	/// Both start methods set this to PrimaryEntry, and Remove sets it back to null.
	/// </summary>
	public static MissionEntry CurrentEntry = null;
	/// <summary>
	/// Both start methods replace this with a one-element array, so PrimaryEntry is the entry being
	/// run.
	/// </summary>
	public static MissionEntry[] Entries = null;
	
	/// <summary>
	/// Throws if Entries is null or empty, so it is only valid after StartSingle or StartDouble.
	/// </summary>
	public static MissionEntry PrimaryEntry {
		get {
			return Entries[0];
		}
	}
	
	/// <summary>
	/// Cleared by Remove. ActiveTruck casts it, so anything assigned here must be a Truck for the
	/// truck-based tasks to work.
	/// </summary>
	public  static Vehicle ActiveVehicle = null;
	
	/// <summary>
	/// Hangar vehicles that fit the primary entry's good, item count, volume and type. A start
	/// method always leaves it non-null, because a null lookup result becomes an empty list.
	/// </summary>
	public static List<VehicleHangarEntry> CompatibleVehicles = null;
	public static VehicleHangarEntry StartVehicle = null;
	
	private static bool _TowIsTarget = false;
	
	/// <summary>
	/// True only when the player has no vehicle and none is set as ActiveVehicle.
	/// </summary>
	public static bool NeedsVehicle
	{
		get
		{
			return (ActorPlayer.Vehicle == null && ActiveVehicle == null);
		}
	}
	
	/// <summary>
	/// Returns false when the player has no vehicle, so the missing-vehicle case is reported only
	/// by NeedsVehicle. Otherwise it checks the truck's hangar entry against CompatibleVehicles,
	/// which must already have been filled by a start method.
	/// </summary>
	public static bool NeedsRightVehicle
	{
		get
		{
			if (ActorPlayer.Vehicle == null) return false;
			return !CompatibleVehicles.Contains(ActorPlayer.Truck.hangarVehicle);
		}
	}
	
	/// <summary>
	/// True only when the player has a vehicle and that vehicle is in the compatible list.
	/// </summary>
	public static bool ReadyForItems
	{
		get
		{
			return !NeedsVehicle && !NeedsRightVehicle;
		}
	}
	
	/// <summary>
	/// The explicit cast throws InvalidCastException if ActiveVehicle is set to a vehicle that is
	/// not a Truck.
	/// </summary>
	public static Truck ActiveTruck
	{
		get
		{
			if (ActiveVehicle == null) return null;
			return (Truck)ActiveVehicle;
		}
	}
	
	/// <summary>
	/// NextItem sets this from the new stop's type and Remove clears it. The cargo tasks and
	/// snapping read it to act on the attached tow instead of the truck.
	/// </summary>
	public static bool TowIsTarget
	{
		get
		{
			return _TowIsTarget;
		}
		
		set
		{
			_TowIsTarget = value;
		}
	}
	
	/// <summary>
	/// Needs ActiveTruck to be non-null, and while TowIsTarget is set it also needs a tow attached.
	/// </summary>
	public static Vehicle TargetVehicle
	{
		get
		{
			if (_TowIsTarget)
			{
				return (Vehicle)ActiveTruck.attachedTow;
			}
			else
			{
				return (Vehicle)ActiveTruck;
			}
		}
	}
	
	public static GameObject DockUIMarker = null;
	
	
	
	/// <summary>
	/// Builds a hidden marker under the map container at scale 3 (6 × 0.5). Because the colour is
	/// written to sharedMaterial, every renderer that uses that material turns grey too.
	/// </summary>
	public static GameObject CreateUIMarker()
	{
		GameObject go_ui = (RuntimeUtil.InstantiateGameObjectWithComponent(GameplayLibrary.AssetContainer.GetAsset("missionTarget"), typeof(MeshRenderer)) as MeshRenderer).gameObject;
		go_ui.name = "UIMarker";
		go_ui.transform.parent = UIMap.uiMapContainer.transform;
		go_ui.renderer.sharedMaterial.SetColor("_Color", Color.grey);
		go_ui.transform.localScale = Vector3.one * 6f * 0.5f;
		go_ui.SetActiveRecursively(false);
		
		return go_ui;
	}
	
	/// <summary>
	/// Places the marker at pos with its height replaced by yLayer, and scales it to 6 × size, so
	/// size 0.5 gives 3. With shared set the colour goes on the common material; otherwise Unity's
	/// renderer.material gives this object its own copy to tint.
	/// </summary>
	public static GameObject CreateUIMarker(Vector3 pos, float size, float yLayer, Color col, bool shared)
	{
		GameObject go_ui = (RuntimeUtil.InstantiateGameObjectWithComponent(GameplayLibrary.AssetContainer.GetAsset("missionTarget"), typeof(MeshRenderer)) as MeshRenderer).gameObject;
		go_ui.name = "UIMarker";
		go_ui.transform.parent = UIMap.uiMapContainer.transform;
		if (shared) go_ui.renderer.sharedMaterial.SetColor("_Color", col);
		else go_ui.renderer.material.SetColor("_Color", col);
		go_ui.transform.localScale = Vector3.one * 6f * size;
		pos.y = yLayer;
		go_ui.transform.position = pos;
		
		return go_ui;
	}
	
	public static void SetDockUIMarker(Vector3 pos)
	{
	}
	
	public static void HideDockUIMarker()
	{
	}
	
	/// <summary>
	/// Collects the statistics of the running mission; each start method resets it.
	/// </summary>
	private static MissionStatistics _stats = new MissionStatistics();
	
	/// <summary>
	/// Returns the mission's own counters only while a mission is active. Otherwise callers read
	/// and write the profile's overall statistics directly.
	/// </summary>
	public static MissionStatistics stats
	{
		get
		{
			if (Mission.Active) return _stats;
			return Profile.Current.overallStats;
		}
	}
	
	/// <summary>
	/// Snapshot made by FinishMission or Clear, and set back to null by Remove.
	/// </summary>
	public static MissionStatistics Result = null;
	
	/// <summary>
	/// Set from the primary good's isDangerous flag at start. The public property reports it only
	/// while a mission is active.
	/// </summary>
	private static bool _FailOnCollision = false;
	
	public static bool FailOnCollision
	{
		get
		{
			return Active && _FailOnCollision;
		}
	}
	
	/// <summary>
	/// Fails the mission once when a single damage value exceeds 10: 10 exactly does not fail, 10.5
	/// does. The Gameplay.Failed check keeps a second hit from calling Fail again.
	/// </summary>
	public static void ProcessDamageForFailCondition(float damage)
	{
		Debug.Log("MissionEntry.ProcessDamageForFailCondition() " + damage);
		
		if (damage > 10f && !Gameplay.Failed)
			Gameplay.Fail(FailMode.MissionCargoCondition);
	}
	
	public static bool TaskRunning = false;
	
	/// <summary>
	/// The manual task loops set this every frame while the hold, dock or pump is in use, so the
	/// driver cannot get back in mid-transfer.
	/// </summary>
	public static bool LockVehicleEntry = false;
	
	public static bool AllowToContinueGame = true;
	
	/// <summary>
	/// Moves to the next stop, or ends the mission successfully after the last one. With two stops,
	/// ID 0 goes to 1, and a call at ID 1 calls FinishMission(true). DeactivateUI must run before
	/// the increment because CurrentItem reads CurrentItemID.
	/// </summary>
	public static void NextItem()
	{
		if (CurrentItemID < Items.Count-1)
		{
			CurrentItem.DeactivateUI();
			CurrentItemID++;
			CurrentItem.ShowMessage();
			
			// Any stop type whose integer value is above zero makes the attached tow the target of
			// the cargo work.
			TowIsTarget = ((int)CurrentItem.type > 0);
			
			if (CurrentItem.dockInfo.dock)
				CurrentItem.dockInfo.dock.EnableForMission();
			
			CurrentItem.ActivateUI();
		}
		else
		{
			FinishMission(true);
		}
	}
	
	/// <summary>
	/// Pays out and shows the end dialog, but does not reset mission state; Remove or Clear does
	/// that. It requires an ActiveTruck because it empties the truck's goodInHold.
	/// </summary>
	public static void FinishMission(bool good)
	{
		UILine3D.Clear();
		
		Completed = good;
		// Works on a copy, so the later changes to reward, money and item count do not alter the
		// running counters.
		Result = MissionStatistics.GetCopy(_stats);
		Result.transportedItems = PrimaryEntry.GoodItems;
		ActiveTruck.hold.goodInHold = null;
		
		if (Completed)
		{
			Profile.Current.missionsSuccessful++;
			
			Result.reward = PrimaryEntry.Costs;
			Result.money = PrimaryEntry.Costs;
			
			SoundManager.Interface("mission_end_good");
			UIDialog.ShowDialog(new UIManager.UIElement(Dialogs.Dialog_MissionEnd));
		}
		else
		{
			Profile.Current.missionsFailed++;
			
			// A failed mission keeps the copied counters but earns no reward or money. The sum
			// added to the profile below then comes only from the remaining fields.
			Result.reward = 0f;
			Result.money = 0f;
			
			SoundManager.Interface("mission_end_bad");
			UIDialog.ShowDialog(new UIManager.UIElement(Dialogs.Dialog_MissionFail));
		}
		
		Profile.Current.AddMoney(Result.sum);
		Profile.Current.overallStats.Add(Result);
	}
	
	/// <summary>
	/// Abandons the mission: items, money and reward are zeroed before the remaining sum is added
	/// to the profile, with true as the second argument. The statistics are merged, and Remove then
	/// resets all state.
	/// </summary>
	public static void Clear()
	{
		Result = MissionStatistics.GetCopy(_stats);
		Result.transportedItems = 0;
		Result.money = 0f;
		Result.reward = 0f;
		
		Profile.Current.AddMoney(Result.sum, true);
		Profile.Current.overallStats.Add(Result);
		
		Remove();
	}
	
	/// <summary>
	/// Markers are removed only while the list still has stops. Items is emptied rather than set to
	/// null, so Active becomes false, and CurrentItemID goes to -1.
	/// </summary>
	public static void Remove()
	{
		if (Active)
		{
			RemoveMissionUIMarkers();
			Items.Clear();
		}
		
		TaskRunning = false;
		CurrentItemID = -1;
		CurrentEntry = null;
		ActiveVehicle = null;
		Completed = false;
		TowIsTarget = false;
		Result = null;
		UITutorial.ClearScreens();
		AllowToContinueGame = true;
	}
	
	
	/// <summary>
	/// Entries must be assigned first, because every later PrimaryEntry read indexes it.
	/// </summary>
	public static void StartSingle(MissionEntry entry)
	{
		Entries = new MissionEntry[] { entry };
		Gameplay.StartInfo_Tow = false;
		Gameplay.StartInfo_SemiTow = false;
		Gameplay.StartInfo_TowDock = string.Empty;
		
		if (BuildManager.BaseProduct == Product.Muell)
		{
			// When BuildManager.BaseProduct is Product.Muell, the entry's good decides whether a
			// collector starts along and sets the trash level; otherwise no collector is used.
			Gameplay.StartInfo_Collector = GameplaySettings_Garbage.GoodNeedsCollector(entry.Good);
			GameplaySettings_Garbage.SetTrashLevel(entry.Good);
		}
		else
		{
			Gameplay.StartInfo_Collector = false;
		}
		
		CompatibleVehicles = new List<VehicleHangarEntry>(Profile.Current.GetCompatibleVehiclesFromHangar(PrimaryEntry.Good, PrimaryEntry.GoodItems, PrimaryEntry.GoodVolume, PrimaryEntry.type) ?? new List<VehicleHangarEntry>());
		
		Items = new List<MissionItem>();
		ItemsByPathID = new Dictionary<string, MissionItem>();
		
		_stats.Reset();
		
		// Adds exactly two stops, a source and a target, so IDs 0 and 1 are assigned below.
		Items.AddRange(GetItemsForSingleEntry(entry));
		
		// add entries to Dictionary
		int index = 0;
		foreach (MissionItem item in Items)
		{
			item.ID = index;
			// Add throws ArgumentException on a repeated path, which happens if source and target
			// share a path ID.
			ItemsByPathID.Add(item.dockPathID, item);
			index++;
		}
		
		CurrentItemID = 0;
		CurrentEntry = PrimaryEntry;
		Completed = false;
		TowIsTarget = false;
		_FailOnCollision = PrimaryEntry.Good.isDangerous;
		
		// The rest of the setup needs the map and the game view, which may not exist yet, so it
		// continues in a coroutine hosted on the state machine.
		StateMachine.instance.StartCoroutine(StartSingle_ContinueAfterLoading());
		
		Debug.Log("Mission.StartSingle()");
	}
	
	/// <summary>
	/// Markers need UIMap.Current, and the first message needs the game view, so each is gated on
	/// its own wait. The entry is taken out of the profile's mission list only once the game view
	/// shows. A tutorial screen is added when BuildManager.BaseProduct is Product.Muell and the
	/// good calls for one.
	/// </summary>
	private static IEnumerator StartSingle_ContinueAfterLoading()
	{
		while (UIMap.Current == null) yield return null;
		
		CreateMissionUIMarkers();
		
		while (!StateMachine.GameViewIsVisible) yield return null;
		
		CurrentItem.ShowMessage();
		
		Profile.Current.missions.Remove(PrimaryEntry);
		
		// add garbage tutorial
		if (BuildManager.BaseProduct == Product.Muell)
		{
			if (GameplaySettings_Garbage.DoesGoodNeedTutorial(PrimaryEntry.Good))
				UITutorial.AddScreenAndShow(LocManager.loc["tutorial.garbage1"]);
		}
		
		Debug.Log("Mission.StartSingle_ContinueAfterLoading()");
	}
	
	/// <summary>
	/// Sets up a tow mission: Items is replaced by the six-stop list from GetItemsForDoubleEntry,
	/// and StartInfo_Tow is set to true.
	/// </summary>
	public static void StartDouble(MissionEntry entry)
	{
		Entries = new MissionEntry[] { entry };
		Gameplay.StartInfo_Tow = true;
		Gameplay.StartInfo_SemiTow = false;
		
		CompatibleVehicles = new List<VehicleHangarEntry>(Profile.Current.GetCompatibleVehiclesFromHangar(PrimaryEntry.Good, PrimaryEntry.GoodItems, PrimaryEntry.GoodVolume, PrimaryEntry.type) ?? new List<VehicleHangarEntry>());
	
		ItemsByPathID = new Dictionary<string, MissionItem>();
		
		_stats.Reset();
		
		Items = GetItemsForDoubleEntry(entry);
		
		// add entries to Dictionary
		int index = 0;
		foreach (MissionItem item in Items)
		{
			item.ID = index;
			index++;
			
			// Source and target docks each appear twice (IDs 0 and 2, and 3 and 5). The dictionary
			// keeps the first of each, so it maps the source dock to ID 0 and the target dock to
			// ID 3. Every item still gets its list index as ID.
			if (ItemsByPathID.ContainsKey(item.dockPathID))
			{
				continue;
			}
			
			ItemsByPathID.Add(item.dockPathID, item);
		}
		
		// Index 1 is always the tow pickup stop in the list built below, so this is the source
		// location's tow dock.
		Gameplay.StartInfo_TowDock = Items[1].dockPathID;
		
		CurrentItemID = 0;
		CurrentEntry = PrimaryEntry;
		Completed = false;
		TowIsTarget = false;
		_FailOnCollision = PrimaryEntry.Good.isDangerous;
		
		StateMachine.instance.StartCoroutine(StartDouble_ContinueAfterLoading());
		
		Debug.Log("Mission.StartDouble()");
	}
	
	/// <summary>
	/// Does the same as the single version, with the same two waits, but adds no tutorial.
	/// </summary>
	private static IEnumerator StartDouble_ContinueAfterLoading()
	{
		while (UIMap.Current == null) yield return null;
		
		CreateMissionUIMarkers();
		
		while (!StateMachine.GameViewIsVisible) yield return null;
		
		CurrentItem.ShowMessage();
		
		Profile.Current.missions.Remove(PrimaryEntry);
		
		Debug.Log("Mission.StartSingle_ContinueAfterLoading()");
	}
	
	/// <summary>
	/// The source stop gets 0f then GoodContent and the target stop gets the same two values
	/// swapped, so the loaded amount at one is the unloaded amount at the other.
	/// </summary>
	public static List<MissionItem> GetItemsForSingleEntry(MissionEntry entry)
	{
		List<MissionItem> list = new List<MissionItem>();
		
		MissionItem item1 = new MissionItem(entry.SourceDockPathID, 0f, entry.GoodContent);
		item1.Entry = entry;
		list.Add(item1);
		
		MissionItem item2 = new MissionItem(entry.TargetDockPathID, entry.GoodContent, 0f);
		item2.Entry = entry;
		list.Add(item2);
		
		return list;
	}
	
	/// <summary>
	/// Builds six stops in order: main cargo at the source dock, tow pickup at the source tow dock,
	/// tow cargo at the source, tow cargo at the target, tow dropoff at the target tow dock, and
	/// main cargo at the target. followUp links each pair that shares a dock (0→2 and 3→5). IDs are
	/// assigned later by the caller.
	/// </summary>
	public static List<MissionItem> GetItemsForDoubleEntry(MissionEntry entry)
	{
		List<MissionItem> list = new List<MissionItem>();
		
		MissionItem item0 = new MissionItem(MissionItemType.MainCargo, entry.SourceDockPathID, 0f, entry.GoodContent);
		item0.Entry = entry;
		list.Add(item0);
		
		MissionItem item1 = new MissionItem(MissionItemType.TowPickup, entry.SourceLocation.TowDock.PathID);
		item1.Entry = entry;
		list.Add(item1);
		
		MissionItem item2 = new MissionItem(MissionItemType.TowCargo, entry.SourceDockPathID, 0f, entry.GoodContent);
		item2.Entry = entry;
		item0.followUp = item2;
		list.Add(item2);
		
		MissionItem item3 = new MissionItem(MissionItemType.TowCargo, entry.TargetDockPathID, entry.GoodContent, 0f);
		item3.Entry = entry;
		list.Add(item3);
		
		MissionItem item4 = new MissionItem(MissionItemType.TowDropoff, entry.TargetLocation.TowDock.PathID);
		item4.Entry = entry;
		list.Add(item4);
		
		MissionItem item5 = new MissionItem(MissionItemType.MainCargo, entry.TargetDockPathID, entry.GoodContent, 0f);
		item3.followUp = item5;
		item5.Entry = entry;
		list.Add(item5);
		
		return list;
	}
	
	/// <summary>
	/// Shows only mission details on the map and draws the route. The line needs 2n+1 points: point
	/// 0 is the actor, and stop i uses points 2i+1 and 2i+2. Two stops give 5 points and six stops
	/// give 13, which relies on each item's ID matching its list index.
	/// </summary>
	public static void CreateMissionUIMarkers()
	{
		UIMap.ShowMissionDetails = true;
		UIMap.ShowMissionMarkers = true;
		
		UIMap.ShowService = false;
		UIMap.ShowVehicles = false;
		UIMap.ShowDepots = false;
		UIMap.ShowLocations = false;
		UIMap.ShowLoadingZones = false;
		
		uiMarker_material = (Material)GameplayLibrary.AssetContainer.GetAsset("waypoint");
		
		UILine3D.Y = 0.5f;
		UILine3D.SetWidth(3f);
		
		int count = Items.Count * 2 + 1;
		UILine3D.SetVertexCount(count);
		UILine3D.SetColor(Color.yellow);
		
		UILine3D.SetPoint(0, Actor.Position_2D);
		
		// The first stop gets the start icon and is activated. The last gets the target icon, and
		// the stops between get only a marker. A one-stop list takes the first branch only.
		for(int i = 0; i < Items.Count; i++)
		{
			MissionItem item = Items[i];
			Vector3 pos = Set3DLinePosition(item);
			
			if (i>0)
			{
				if (i == Items.Count - 1)
				{
					CreateUIMarkerForItem(ref item);
					CreateUIIconForItem(ref item, "hud.map.target");
				}
				else
				{
					CreateUIMarkerForItem(ref item);
				}
			}
			else
			{
				CreateUIMarkerForItem(ref item);
				CreateUIIconForItem(ref item, "hud.map.start");
				item.ActivateUI();
			}
		}
		
		UILine3D.Update(true, true);
		// ShowMissionMarkers was set to true above, so the line ends up enabled.
		UILine3D.Enabled = UIMap.ShowMissionMarkers;
	}
	
	/// <summary>
	/// For the stop at index k, point 2k+1 sits 10 units from its dock marker toward the previous
	/// position, and point 2k+2 is the marker itself. The previous position is the prior stop's
	/// marker, or the actor for k = 0. With the marker at the origin and the previous point at
	/// (0,0,50), point 2k+1 is (0,0,10). Returns the previous position.
	/// </summary>
	public static Vector3 Set3DLinePosition(MissionItem item)
	{
		Vector3 pos;
		
		int index = item.ID;
		
		if (index > 0)
		{
			pos = Items[index - 1].dockInfo.markerPosition;
		}
		else
		{
			pos = Actor.Position_2D;
		}
		
		UILine3D.SetPoint(index * 2 + 1, item.dockInfo.markerPosition + Quaternion.LookRotation(pos - item.dockInfo.markerPosition) * Vector3.forward * 10f);
		UILine3D.SetPoint(index * 2 + 2, item.dockInfo.markerPosition);
		
		return pos;
	}
	
	/// <summary>
	/// Same as the overload above but anchors at the given position instead of the item's dock
	/// marker. It returns the previous point, not pos.
	/// </summary>
	public static Vector3 Set3DLinePosition(MissionItem item, Vector3 pos)
	{
		Vector3 pos2;
		
		int index = item.ID;
		
		if (index > 0)
		{
			pos2 = Items[index - 1].dockInfo.markerPosition;
		}
		else
		{
			pos2 = Actor.Position_2D;
		}
		
		UILine3D.SetPoint(index * 2 + 1, pos + Quaternion.LookRotation(pos2 - pos) * Vector3.forward * 10f);
		UILine3D.SetPoint(index * 2 + 2, pos);
		
		return pos2;
	}
	
	/// <summary>
	/// Each marker gets its own material copy, so tinting it grey affects no other object. It is
	/// scaled 6 and placed 15 units above the dock marker, and its visibility follows
	/// ShowMissionMarkers. Every marker gets the same name.
	/// </summary>
	private static MeshRenderer CreateUIMarkerForItem(ref MissionItem item)
	{
		item.UIMarker = RuntimeUtil.InstantiateGameObjectWithComponent(GameplayLibrary.AssetContainer.GetAsset("missionTarget"), typeof(MeshRenderer)) as MeshRenderer;
		item.UIMarker.name = "uiMarker_start";
		item.UIMarker.transform.parent = UIMap.uiMapContainer.transform;
		item.UIMarker.renderer.material.SetColor("_Color", Color.grey);
		item.UIMarker.transform.localScale = Vector3.one * 6f;
		item.UIMarker.transform.position = item.dockInfo.markerPosition + Vector3.up * 15f;
		
		item.UIMarker.gameObject.SetActiveRecursively(UIMap.ShowMissionMarkers);
		
		return item.UIMarker;
	}
		
	/// <summary>
	/// The icon sits 10 units above and 45 units toward negative z from the dock marker. The prefab
	/// must carry a UIMapMarker, which takes the location's name, icon, localised title and
	/// localised place name. The as cast returns null when the renderer is not a MeshRenderer.
	/// </summary>
	private static MeshRenderer CreateUIIconForItem(ref MissionItem item, string title)
	{
		item.UIIcon = RuntimeUtil.InstantiateGameObject(GameplayLibrary.AssetContainer.GetAsset("missionIcon")) as GameObject;
		item.UIIcon.transform.parent = UIMap.uiMapContainer.transform;
		item.UIIcon.transform.position = item.dockInfo.markerPosition + Vector3.up * 10f + Vector3.forward * -45f;
		
		UIMapMarker marker = item.UIIcon.GetComponent(typeof(UIMapMarker)) as UIMapMarker;
		marker.Initialize(item.Location.name, item.Location.Icon);
		marker.title.text = LocManager.loc[title];
		marker.text.text = item.Location.LocalisedName;
		
		item.UIIcon.SetActiveRecursively(UIMap.ShowMissionDetails);
		
		return item.UIIcon.renderer as MeshRenderer;
	}

	/// <summary>
	/// The UnityEngine.Object truth test skips markers that are missing or already destroyed.
	/// DestroyImmediate removes them in the same frame, before Items is cleared.
	/// </summary>
	public static void RemoveMissionUIMarkers()
	{
		if (Items != null)
		{
			foreach(MissionItem item in Items)
			{
				if (item.UIMarker)
					GameObject.DestroyImmediate(item.UIMarker.gameObject);
				
				if (item.UIIcon)
					GameObject.DestroyImmediate(item.UIIcon.gameObject);
			}
		}
		
		UILine3D.Clear();
	}
	
	/// <summary>
	/// Both task coroutines are hosted on the driver object, so they run only while that object is
	/// active.
	/// </summary>
	public static void DoTask(bool auto)
	{
		Debug.Log("Mission.DoTask()");
		
		TaskRunning = true;
		
		if (auto)
		{
			Actor.Driver.StartCoroutine(DoTask_Auto());
		}
		else
		{
			Actor.Driver.StartCoroutine(DoTask_Manual());
		}
	}
	
	/// <summary>
	/// Camera mode saved at the start of an auto task and restored once the task ends.
	/// </summary>
	private static CameraMode Task_oldCam;
	private static Material uiMarker_material;
	
	/// <summary>
	/// Dispatches by dock type. Simple, Depot and Discount docks use the tank path when the primary
	/// good takes volume and the cargo path otherwise; the casts throw if the dock is not the
	/// matching subclass. Tank cluster, tow and vehicle tasks are started without waiting and
	/// finish the stop themselves, so this coroutine exits early for them. Any other type falls
	/// through and is completed at once.
	/// </summary>
	private static IEnumerator DoTask_Auto()
	{
		Debug.Log("Mission.DoTask_Auto()");
		
		Task_oldCam = CameraControl.inState;
		
		TaskRunning = true;
		
		yield return new WaitForSeconds(0.5f);
		
		CameraControl.setLocked = true;
		
		Dock dock = CurrentItem.dockInfo.dock;
		
		if ((int)dock.type == (int)DockType.Cargo)
		{
			yield return Actor.Driver.StartCoroutine(CurrentItem.TransferItems());
		}
		else if (dock.type == DockType.Simple)
		{
			if (PrimaryEntry.Good.takesVolume)
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Auto_Tank((Dock_Fluid)dock));
			}
			else
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Auto_Cargo((Dock_Cargo)dock));
			}
		}
		else if (dock.type == DockType.Depot)
		{
			if (PrimaryEntry.Good.takesVolume)
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Auto_Tank((Dock_Fluid)dock));
			}
			else
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Auto_Cargo((Dock_Cargo)dock));
			}
		}
		else if (dock.type == DockType.Discount)
		{
			if (PrimaryEntry.Good.takesVolume)
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Auto_Tank((Dock_Fluid)dock));
			}
			else
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Auto_Cargo((Dock_Cargo)dock));
			}
		}
		else if (dock.type == DockType.Pump)
		{
			yield return ActiveTruck.StartCoroutine(DoTask_Auto_Tank((Dock_Fluid)dock));
		}
		else if (dock.type == DockType.TankCluster)
		{
			ActiveTruck.StartCoroutine(DoTask_Auto_Cluster((Dock_TankCluster)dock));
			yield break;
		}
		else if (dock.type == DockType.Tow)
		{
			ActiveTruck.StartCoroutine(DoTask_Auto_Tow((Dock_Tow)dock));
			yield break;
		}
		else if (dock.type == DockType.Vehicle)
		{
			ActiveTruck.StartCoroutine(DoTask_Auto_Vehicle((Dock_Vehicle)dock));
			yield break;
		}
		
		// The next stop is activated before the camera is unlocked. The saved camera mode returns
		// half a second later.
		CurrentItem.Completed = true;
		dock.DisableForMission();
		
		NextItem();
		
		CameraControl.setLocked = false;
		TaskRunning = false;
		
		yield return new WaitForSeconds(0.5f);
		
		CameraControl.current.SetState(Task_oldCam, true);
	}
	
	/// <summary>
	/// Works on the tow's loading mechanic when TowIsTarget and on the truck's otherwise. It opens
	/// the hold and the dock and waits for both to stop moving, then transfers. It closes both in
	/// reverse order and waits again, so the stop completes only after the animations end.
	/// </summary>
	private static IEnumerator DoTask_Auto_Cargo(Dock_Cargo dock)
	{
		VehicleMechanic mechanic = (!TowIsTarget) ? ActiveTruck.loadingMechanic : ActiveTruck.attachedTow.loadingMechanic;
		
		yield return ActiveTruck.StartCoroutine(DoTask_Auto_Truck_OpenHold(mechanic));
		
		dock.Open();
		yield return new WaitForSeconds(0.5f);
		
		while (dock.changingOpenState)
			yield return null;
		
		while (mechanic.isWorking)
			yield return null;
		
		yield return Actor.Driver.StartCoroutine(CurrentItem.TransferItems());
		
		dock.Close();
		yield return new WaitForSeconds(0.5f);
		
		yield return ActiveTruck.StartCoroutine(DoTask_Auto_Truck_CloseHold(mechanic));
		
		while (dock.changingOpenState)
			yield return null;
		
		while (mechanic.isWorking)
			yield return null;
	}
	
	/// <summary>
	/// A door simply opens. A hatch opens normally at an above-ground dock and fully otherwise.
	/// Other mechanic types get no action but still the half-second wait.
	/// </summary>
	private static IEnumerator DoTask_Auto_Truck_OpenHold(VehicleMechanic mechanic)
	{
		if (mechanic.type == MechanicType.Door)
		{
			Mechanics_Door door = (Mechanics_Door)mechanic;
			door.Open();
		}
		else if (mechanic.type == MechanicType.Hatch)
		{
			Mechanics_Hatch hatch = (Mechanics_Hatch)mechanic;
			
			if (CurrentItem.dockInfo.dockCargo.isAboveGround)
				hatch.Open();
			else
				hatch.OpenFull();
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// A hatch is always closed fully, whichever way it was opened.
	/// </summary>
	private static IEnumerator DoTask_Auto_Truck_CloseHold(VehicleMechanic mechanic)
	{
		if (mechanic.type == MechanicType.Door)
		{
			Mechanics_Door door = (Mechanics_Door)mechanic;
			door.Close();
		}
		else if (mechanic.type == MechanicType.Hatch)
		{
			Mechanics_Hatch hatch = (Mechanics_Hatch)mechanic;
			hatch.CloseFull();
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Only waits, transfers the volume and waits; the dock itself is not touched.
	/// </summary>
	private static IEnumerator DoTask_Auto_Tank(Dock_Fluid dock)
	{
		yield return new WaitForSeconds(0.5f);
		
		yield return Actor.Driver.StartCoroutine(CurrentItem.TransferVolume());
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// DoTask_Auto returned without waiting, so this coroutine unlocks the camera, clears
	/// TaskRunning and restores the camera itself. Each call serves one tank of the cluster and
	/// shows how many are done. The stop completes only once the cluster reports completed; until
	/// then the same item stays current for the next DoTask.
	/// </summary>
	private static IEnumerator DoTask_Auto_Cluster(Dock_TankCluster dock)
	{
		yield return new WaitForSeconds(0.5f);
		
		yield return Actor.Driver.StartCoroutine(CurrentItem.TransferVolume_Household());
		
		yield return new WaitForSeconds(0.5f);
		
		CameraControl.setLocked = false;
		TaskRunning = false;
		
		yield return new WaitForSeconds(0.5f);
		
		CameraControl.current.SetState(Task_oldCam, true);
		
		dock.Next();
		CurrentItem.CurrentStop++;
		
		UIMessage.Display(string.Format(LocManager.loc["mission.msg.goto.next.cluster"], dock.current, dock.count));
		
		if (dock.completed)
		{
			CurrentItem.Completed = true;
			dock.DisableForMission();
			NextItem();
		}
	}
	
	private static IEnumerator DoTask_Auto_Tow(Dock_Tow dock)
	{
		yield return new WaitForSeconds(0.5f);
		
		// On dropoff the dock takes the truck's attached tow before it is disconnected. On pickup
		// the dock's tow is connected to the truck and the dock's reference cleared. Either way
		// the stop then completes and the tow start info is cleared.
		if (CurrentItem.type == MissionItemType.TowDropoff)
		{
			dock.tow = ActorPlayer.Truck.attachedTow;
			dock.tow.DisconnectFromCarrier();
		}
		else
		{
			dock.tow.ConnectToCarrier(ActorPlayer.Truck);
			dock.tow = null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		CameraControl.setLocked = false;
		TaskRunning = false;
		
		yield return new WaitForSeconds(0.5f);
		
		CameraControl.current.SetState(Task_oldCam, true);
		
		CurrentItem.Completed = true;
		dock.DisableForMission();
		
		Gameplay.StartInfo_Tow = false;
		Gameplay.StartInfo_TowDock = string.Empty;
		
		NextItem();
	}
	
	/// <summary>
	/// The driver gets out and the camera stays locked until the game reaches Ego mode. The stop
	/// then completes with the same unlock and camera restore as the other detached tasks.
	/// </summary>
	private static IEnumerator DoTask_Auto_Vehicle(Dock_Vehicle dock)
	{
		ActorPlayer.Truck.LetDriverExitVehicle(true);
		
		TaskRunning = true;
		CameraControl.setLocked = true;
		
		while (StateMachine.GameMode != GameMode.Ego)
			yield return null;
		
		CameraControl.setLocked = false;
		TaskRunning = false;
		
		yield return new WaitForSeconds(0.5f);
		
		CameraControl.current.SetState(Task_oldCam, true);
		
		CurrentItem.Completed = true;
		dock.DisableForMission();
		
		Gameplay.StartInfo_Tow = false;
		Gameplay.StartInfo_TowDock = string.Empty;
		
		NextItem();
	}
	
	
	/// <summary>
	/// Waits for any engine action to finish, then lets the driver out before dispatching by dock
	/// type. Unlike the auto path, tank clusters and garbage containers are awaited here, and tow
	/// or vehicle docks do nothing. TaskRunning is cleared only after the chosen sub-task ends.
	/// </summary>
	private static IEnumerator DoTask_Manual()
	{
		Debug.Log("Mission.DoTask_Manual()");
		
		TaskRunning = true;
		
		while (ActorPlayer.Truck.lockEngineAction) yield return null;
		
		ActorPlayer.Truck.LetDriverExitVehicle(true);
		
		Dock dock = CurrentItem.dockInfo.dock;
		
		if ((int)dock.type == (int)DockType.Cargo)
		{
			yield return Actor.Driver.StartCoroutine(DoTask_Manual_Cargo());
		}
		else if (dock.type == DockType.Simple)
		{
			if (PrimaryEntry.Good.takesVolume)
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Manual_Tank());
			}
			else
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Manual_Cargo());
			}
		}
		else if (dock.type == DockType.Depot)
		{
			if (PrimaryEntry.Good.takesVolume)
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Manual_Tank());
			}
			else
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Manual_Cargo());
			}
		}
		else if (dock.type == DockType.Discount)
		{
			if (PrimaryEntry.Good.takesVolume)
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Manual_Tank());
			}
			else
			{
				yield return ActiveTruck.StartCoroutine(DoTask_Manual_Cargo());
			}
		}
		else if (dock.type == DockType.Pump)
		{
			yield return ActiveTruck.StartCoroutine(DoTask_Manual_Tank());
		}
		else if (dock.type == DockType.TankCluster)
		{
			yield return ActiveTruck.StartCoroutine(DoTask_Manual_Cluster());
		}
		else if (dock.type == DockType.GarbageContainer)
		{
			yield return ActiveTruck.StartCoroutine(DoTask_Manual_GarbageContainer());
		}
		
		TaskRunning = false;
	}
	
	/// <summary>
	/// The closed flag means the transfer has happened. Every loop runs only while the player is in
	/// Ego mode, so getting back into the vehicle early ends the task without completing the stop.
	/// </summary>
	private static IEnumerator DoTask_Manual_Cargo()
	{
		// Reset so the hatch hint can be shown once more for this task.
		Mission.Msg_HatchToGround = false;
		
		bool opened = false;
		bool closed = false;
		
		Dock_Cargo dock = CurrentItem.dockInfo.dockCargo;
		
		if ((int)dock.type == (int)DockType.Cargo)
		{
			// At a Cargo dock the delivery object stays hidden until the hold is open. The stop
			// completes right after the transfer, without waiting for the hold to close.
			dock._delivery.gameObject.active = false;
		}
		else if (dock.type == DockType.Simple)
		{
			dock.Open();
		}
		
		while (StateMachine.GameMode != GameMode.Ego)
			yield return null;
		
		if ((int)dock.type == (int)DockType.Cargo)
		{
			while (StateMachine.GameMode == GameMode.Ego)
			{
				opened = DoTask_Manual_Truck_GetHoldState();
				LockVehicleEntry = opened;
				
				if (opened)
				{
					dock._delivery.gameObject.active = true;
					if (closed == false)
					{
						CameraControl.setLocked = true;
						yield return Actor.Driver.StartCoroutine(CurrentItem.TransferItems());
						closed = true;
						CameraControl.setLocked = false;
						
						CurrentItem.Completed = true;
						dock.isOpened = false;
						dock.DisableForMission();
						LockVehicleEntry = false;
						NextItem();
						break;
					}
				}
				
				yield return null;
			}
		}
		else if (dock.type == DockType.Simple)
		{
			// At a Simple dock, opened at the start, the stop completes only after a transfer has
			// happened and the hold is closed again.
			while (StateMachine.GameMode == GameMode.Ego)
			{
				opened = DoTask_Manual_Truck_GetHoldState();
				LockVehicleEntry = opened;
				
				if (opened)
				{
					if (closed == false)
					{
						CameraControl.setLocked = true;
						yield return Actor.Driver.StartCoroutine(CurrentItem.TransferItems());
						closed = true;
						CameraControl.setLocked = false;
					}
				}
				
				if (opened == false && closed == true)
				{
					CameraControl.setLocked = false;
					
					CurrentItem.Completed = true;
					dock.DisableForMission();
					NextItem();
					break;
				}
				
				yield return null;
			}
		}
		else
		{
			// At other docks both the dock and the hold must be open to transfer. Both must be
			// closed again afterwards before the stop completes, and vehicle entry stays locked
			// while either is open.
			while (StateMachine.GameMode == GameMode.Ego)
			{
				opened = DoTask_Manual_Truck_GetHoldState();
				LockVehicleEntry = (opened || dock.isOpened);
				
				if (dock.isOpened)
				{
					if (opened)
					{
						if (closed == false)
						{
							CameraControl.setLocked = true;
							yield return Actor.Driver.StartCoroutine(CurrentItem.TransferItems());
							closed = true;
							CameraControl.setLocked = false;
						}
					}
				}
				
				if (dock.isOpened == false && opened == false && closed == true)
				{
					CameraControl.setLocked = false;
					
					CurrentItem.Completed = true;
					dock.DisableForMission();
					NextItem();
					break;
				}
				else
				{
					yield return null;
				}
			}
		}
	}
	
	/// <summary>
	/// Reports whether the hold is open enough to transfer. A door counts when activated. A hatch
	/// at an above-ground dock counts when activated; at another dock it must reach hatchOpenState
	/// 2, and an activated hatch short of that shows the hint once. Other mechanic types return
	/// false.
	/// </summary>
	private static bool DoTask_Manual_Truck_GetHoldState()
	{
		VehicleMechanic mechanic = (!TowIsTarget) ? ActiveTruck.loadingMechanic : ActiveTruck.attachedTow.loadingMechanic;
		
		if (mechanic.type == MechanicType.Door)
		{
			return mechanic.activated;
		}
		else if (mechanic.type == MechanicType.Hatch)
		{
			if (!CurrentItem.dockInfo.dockCargo.isAboveGround)
			{
				if (((Mechanics_Hatch)mechanic).hatchOpenState == 2)
				{
					return true;
				}
				else
				{
					if (mechanic.activated && !Msg_HatchToGround)
					{
						UIMessage.Display(LocManager.loc["msg.hatch.to.ground"]);
						Msg_HatchToGround = true;
					}
					
					return false;
				}
			}
			else
			{
				return mechanic.activated;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Makes sure the hatch-to-ground hint appears only once per manual cargo task.
	/// </summary>
	private static bool Msg_HatchToGround = false;
	/// <summary>
	/// True only while a manual pump transfer is under way.
	/// </summary>
	public static bool Task_Tank_PumpingInProgress = false;
	
	/// <summary>
	/// Each frame: a taken hose only draws a debug line to the actor. A connected hose with the
	/// pump switched on runs the transfer once, then stops the pump and blocks reactivation. The
	/// stop completes, after one second, only once no pump is active and a transfer has happened.
	/// Debug.DrawLine is visible only in the editor.
	/// </summary>
	private static IEnumerator DoTask_Manual_Tank()
	{
		bool _hasPumped = false;
		
		Dock_Fluid fdock = CurrentItem.dockInfo.dockFluid;
		
		while (StateMachine.GameMode != GameMode.Ego)
			yield return null;
		
		while (StateMachine.GameMode == GameMode.Ego)
		{
			LockVehicleEntry = Mechanics_Pump.Active != null;
			
			if (Mechanics_Pump.Active)
			{
				if (Mechanics_Pump.Active.hoseTaken)
				{
					Debug.DrawLine(Mechanics_Pump.Active.transform.position, Actor.Position, Color.red);
				}
				else
				{
					Mechanics_Pump.Active.hoseConnected = fdock.isHoseConnected;
					
					if (fdock.isHoseConnected)
					{
						if (Mechanics_Pump.Active.switchedOn)
						{
							Debug.DrawLine(Mechanics_Pump.Active.transform.position, fdock.transform.position, Color.green);
							
							if (_hasPumped == false)
							{
								ActionManager.SuppressForOneFrame = true;
								
								CameraControl.setLocked = true;
								Task_Tank_PumpingInProgress = true;
								
								yield return Actor.Driver.StartCoroutine(CurrentItem.TransferVolume());
								
								_hasPumped = true;
								
								Mechanics_Pump.Active.StopPump();
								Mechanics_Pump.Active.allowActivation = false;
								
								Task_Tank_PumpingInProgress = false;
								CameraControl.setLocked = false;
							}
						}
						else
						{
							Debug.DrawLine(Mechanics_Pump.Active.transform.position, fdock._pump.transform.position, Color.red);
						}
					}
				}
			}
			else if (_hasPumped)
			{
				yield return new WaitForSeconds(1f);
				
				CurrentItem.Completed = true;
				fdock.DisableForMission();
				Actor.Driver.StartCoroutine(DoTask_Manual_ResetPump());
				NextItem();
				break;
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Waits until the player leaves Ego mode, then resets the pump used last, so the reset never
	/// happens in front of the player on foot.
	/// </summary>
	private static IEnumerator DoTask_Manual_ResetPump()
	{
		while (StateMachine.GameMode == GameMode.Ego)
			yield return null;
		
		Mechanics_Pump.LastActive.Reset();
	}
	
	/// <summary>
	/// Called from outside the task dispatch. The transfer runs on the driver's coroutine host.
	/// </summary>
	public static void DoTask_Manual_Silo()
	{
		TaskRunning = true;
		
		Debug.LogWarning("DoTask_Manual_Silo()");
		Actor.Driver.StartCoroutine(_DoTask_Manual_Silo());
	}
	
	private static IEnumerator _DoTask_Manual_Silo()
	{
		Dock_Silo dock = CurrentItem.dockInfo.dockSilo;
		
		yield return Actor.Driver.StartCoroutine(CurrentItem.TransferGrain());
		
		yield return new WaitForSeconds(1f);
		// TaskRunning is cleared after the transfer and a one-second pause, before the silo is
		// closed. The stop completes only once the active silo mechanic is no longer open.
		TaskRunning = false;
		while (Mechanics_Silo.Active.isOpen) yield return null;
		
		CurrentItem.Completed = true;
		dock.DisableForMission();
		NextItem();
	}
	
	/// <summary>
	/// Pumps into the current tank of the cluster like the tank task, at most once, but keeps
	/// looping until the player leaves Ego mode.
	/// </summary>
	private static IEnumerator DoTask_Manual_Cluster()
	{
		bool hasPumped = false;
		
		Dock_TankCluster cluster = CurrentItem.dockInfo.dockCluster;
		
		while (StateMachine.GameMode != GameMode.Ego)
			yield return null;
		
		while (StateMachine.GameMode == GameMode.Ego)
		{
			LockVehicleEntry = Mechanics_Pump.Active != null;
			
			if (Mechanics_Pump.Active)
			{
				if (Mechanics_Pump.Active.hoseTaken)
				{
					Debug.DrawLine(Mechanics_Pump.Active.transform.position, Actor.Position, Color.red);
				}
				else
				{
					Mechanics_Pump.Active.hoseConnected = cluster.isHoseConnected;
					
					if (cluster.isHoseConnected)
					{
						if (Mechanics_Pump.Active.switchedOn)
						{
							Debug.DrawLine(
								Mechanics_Pump.Active.transform.position,
								cluster.transform.position,
								Color.green
							);
							
							if (hasPumped == false)
							{
								ActionManager.SuppressForOneFrame = true;
								
								CameraControl.setLocked = true;
								Task_Tank_PumpingInProgress = true;
								
								yield return Actor.Driver.StartCoroutine(CurrentItem.TransferVolume_Household());
								
								hasPumped = true;
								
								Mechanics_Pump.Active.StopPump();
								Mechanics_Pump.Active.allowActivation = false;
								
								Task_Tank_PumpingInProgress = false;
								CameraControl.setLocked = false;
							}
						}
						else
						{
							Debug.DrawLine(
								Mechanics_Pump.Active.transform.position,
								cluster.pumpMarker.position,
								Color.red
							);
						}
					}
				}
			}
			
			yield return null;
		}
		
		// The loop above ends only when the game has left Ego mode, so this wait passes at once at
		// that point.
		while (StateMachine.GameMode == GameMode.Ego && !cluster.completed)
			yield return null;
		
		// Without a transfer nothing changes and the same tank stays current. After one, the
		// cluster moves on. If it is now complete the stop finishes and the pump is reset once the
		// player is away; otherwise the pump is reset now and the next-tank message is shown.
		if (hasPumped)
		{
			cluster.Next();
			CurrentItem.CurrentStop++;
			
			if (cluster.completed)
			{
				CurrentItem.Completed = true;
				cluster.DisableForMission();
				NextItem();
				
				Actor.Driver.StartCoroutine(DoTask_Manual_ResetPump());
			}
			else
			{
				Mechanics_Pump.LastActive.Reset();
				
				UIMessage.Display(string.Format(LocManager.loc["mission.msg.goto.next.cluster"], cluster.current, cluster.count));
			}
		}
	}
	
	/// <summary>
	/// While the player is in Ego mode, vehicle entry is locked for a pickup stop as long as the
	/// container still holds its item, and for a drop stop as long as it holds none. The stop
	/// completes as soon as Ego mode ends.
	/// </summary>
	private static IEnumerator DoTask_Manual_GarbageContainer()
	{
		Dock_Garbage dump = (Dock_Garbage)CurrentItem.dockInfo.dock;
		
		while (StateMachine.GameMode != GameMode.Ego)
			yield return null;
		
		while (StateMachine.GameMode == GameMode.Ego)
		{
			LockVehicleEntry = (CurrentItem.isPickup) ? dump.hasItem : !dump.hasItem;
			yield return null;
		}
		
		while (StateMachine.GameMode == GameMode.Ego)
			yield return null;
		
		CurrentItem.Completed = true;
		dump.DisableForMission();
		NextItem();
	}
	
	
	
	public static void DoTask_GarbageDump()
	{
		Actor.Driver.StartCoroutine(_DoTask_GarbageDump());
	}
	
	/// <summary>
	/// Locks the driver, sets the brake and hands control to the collector, who steps off the
	/// platform. The stop completes only when the hold is empty, any active garbage hatch is
	/// closed, and the collector is back on the vehicle.
	/// </summary>
	private static IEnumerator _DoTask_GarbageDump()
	{
		Actor.LockDriver = true;
		ActorPlayer.Truck.SwitchManualBrake(true);
		
		Actor.ControlCollector = true;
		Actor.SetActor();
		Actor.Collector.StepOffPlatform();
		
		Mechanics_GarbageHatch.AllowActivation = true;
		
		Dock_Garbage dock = (Dock_Garbage)CurrentItem.dockInfo.dock;
		TrashCargoHold hold = (TrashCargoHold)ActorPlayer.Truck.hold;
		
		while
		(
			(hold.cargoVolume > 0f) ||
			((Mechanics_GarbageHatch.Active && Mechanics_GarbageHatch.Active.isOpen) || !Actor.Collector.isOnVehicle)
		)
			yield return null;
		
		CurrentItem.Completed = true;
		dock.DisableForMission();
		NextItem();
		
		Actor.LockDriver = false;
	}
	
	
	
	/// <summary>
	/// Does nothing without an active mission, since the snap reads CurrentItem.
	/// </summary>
	public static void Debug_MoveToDock()
	{
		if (!Active) return;
		
		SnapTruckToDock();
	}
	
	/// <summary>
	/// Stop types whose integer value is above 2 snap to a tow dock. A tow target snaps truck and
	/// tow backwards; otherwise the dock marker's direction picks backward or forward.
	/// </summary>
	public static void SnapTruckToDock()
	{
		if ((int)CurrentItem.type > 2)
		{
			SnapTruckToTow();
		}
		else if (TowIsTarget)
		{
			SnapTruckAndTowToDock_Backward();
		}
		else
		{
			if (CurrentItem.Active.dockInfo.markerIsBackwards)
			{
				SnapTruckToDock_Backward();
			}
			else
			{
				SnapTruckToDock_Forward();
			}
		}
	}
	
	/// <summary>
	/// Faces the truck along the marker, turned 180° when the marker is not backwards: a marker at
	/// 90° gives a yaw of 270°. The truck is placed 12 units plus its back marker's local z away.
	/// The height is the marker height plus the truck's floor offset plus 0.05.
	/// </summary>
	private static void SnapTruckToTow()
	{
		int deg = (!CurrentItem.dockInfo.markerIsBackwards) ? 180 : 0;
		
		Vector3 markPos = new Vector3(0f, CurrentItem.dockInfo.markerRotation.y + deg, 0f);
		
		Quaternion rot = Quaternion.Euler(markPos);
		Vector3 pos = CurrentItem.dockInfo.markerPosition - (rot * Vector3.back * (12f + ActorPlayer.Truck.markerBack.localPosition.z));
		
		pos.y = CurrentItem.dockInfo.markerPosition.y + ActorPlayer.Truck.FloorOffset + 0.05f;
		
		ActorPlayer.Truck.physics.SetRecover(pos, rot);
		ActorPlayer.Truck.physics.Recover();
	}
	
	/// <summary>
	/// The tow's back marker is measured in the truck's local space, so the truck is placed with
	/// the tow's rear, not its own, on the dock marker.
	/// </summary>
	private static void SnapTruckAndTowToDock_Backward()
	{
		Vector3 markPos = new Vector3(0f, CurrentItem.dockInfo.markerRotation.y, 0f);
		
		Quaternion rot = Quaternion.Euler(markPos);
		
		Vector3 pos2_t = ActorPlayer.Truck.transform.InverseTransformPoint(ActorPlayer.Truck.attachedTow.markerBack.position);
		Vector3 pos = CurrentItem.dockInfo.markerPosition - (rot * Vector3.forward * pos2_t.z);
		pos.y = CurrentItem.dockInfo.markerPosition.y + ActorPlayer.Truck.FloorOffset + 0.05f;
		
		ActorPlayer.Truck.physics.SetRecover(pos, rot);
		ActorPlayer.Truck.physics.Recover();
	}
	
	/// <summary>
	/// Aligns the truck's back marker with the dock marker and faces the same way as the marker.
	/// </summary>
	private static void SnapTruckToDock_Backward()
	{
		Vector3 markPos = new Vector3(0f, CurrentItem.dockInfo.markerRotation.y, 0f);
		
		Quaternion rot = Quaternion.Euler(markPos);
		Vector3 pos = CurrentItem.dockInfo.markerPosition - (rot * Vector3.forward * ActorPlayer.Truck.markerBack.localPosition.z);
		pos.y = CurrentItem.dockInfo.markerPosition.y + ActorPlayer.Truck.FloorOffset + 0.05f;
		
		ActorPlayer.Truck.physics.SetRecover(pos, rot);
		ActorPlayer.Truck.physics.Recover();
	}
	
	/// <summary>
	/// Faces the truck opposite to the marker (30° gives -150°) and aligns its front marker with
	/// the dock marker.
	/// </summary>
	private static void SnapTruckToDock_Forward()
	{
		Vector3 markPos = new Vector3(0f, CurrentItem.dockInfo.markerRotation.y - 180f, 0f);
		
		Quaternion rot = Quaternion.Euler(markPos);
		Vector3 pos = CurrentItem.dockInfo.markerPosition - (rot * Vector3.forward * ActorPlayer.Truck.markerFront.localPosition.z);
		pos.y = CurrentItem.dockInfo.markerPosition.y + ActorPlayer.Truck.FloorOffset + 0.05f;
		
		ActorPlayer.Truck.physics.SetRecover(pos, rot);
		ActorPlayer.Truck.physics.Recover();
	}
	
	public static void Debug_TimeOut()
	{
	}

	public static void Debug_TimeLow()
	{
	}
	
	/// <summary>
	/// Acts only at a GarbageCluster dock. It fills the hold with 200 per stop of the cluster
	/// (count 4 gives 800) and then marks the cluster complete.
	/// </summary>
	public static void Debug_FinishCluster()
	{
		if (Active && CurrentItem.dockInfo.dock && CurrentItem.dockInfo.dock.type == DockType.GarbageCluster)
		{
			((TrashCargoHold)ActorPlayer.Truck.hold).cargoVolume = ((Dock_GarbageCluster)CurrentItem.dockInfo.dock).count * 200;
			((Dock_GarbageCluster)CurrentItem.dockInfo.dock).Complete();
		}
	}
}
