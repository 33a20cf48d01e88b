/*
 * Runs a garbage bag or can in the world: the collector actor picks it up and carries it, opens
 * it, empties it into the truck's trash hold and sets it back down. The static Create overloads
 * instantiate a prefab, snap it to the ground by a downward raycast, and give it an ActionMark and
 * a UI marker. StartItem then starts a per-frame coroutine that updates LOD and the visible trash
 * level. Pickup and Dropoff lock gameplay while their coroutines move the item onto and off the
 * collector's transform. Filled is set in Awake and lowered by the empty methods, which add the
 * removed amount to the truck's cargoVolume; an empty item advances its dock through Next.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game World/Garbage Item")]
public class GarbageItem : CargoItem {
	
	private const bool log				= true;
	private const string SND_Pickup_Bag	= "bag_up";
	private const string SND_Dropoff_Bag= "bag_down";
	private const string SND_Can_Open	= "can_open";
	private const string SND_Can_Close	= "can_close";
	private const float floor_offset	= 0.0f;

	public static GarbageItem Active;
	public GarbageType GarbageType;
	public GarbageCanType CanType;
	public Material MaterialToColor;
	
	[HideInInspector]
	public ActionMark_GarbageItem ActionMark;
	
	[HideInInspector]
	public bool CarriedByPlayer;
	
	public float carryOffset;
	
	[HideInInspector]
	public bool Hooked;

	public float Capacity;
	public float Filled;
	/// <summary>
	/// Ratio that positions the trash level, e.g. Filled 60 of Capacity 80 gives 0.75.
	/// </summary>
	public float FillPercentage {
		get { return Filled/Capacity; }
	}
	/// <summary>
	/// Treats anything under one unit as empty, so a small leftover still counts as empty.
	/// </summary>
	public bool isEmpty {
		get { return Filled < 1.0f; }
	}
	
	[HideInInspector]
	public bool isBeingEmptied			= false;

	public Transform TrashLevel;
	public bool hasTrashLevel {
		get { return TrashLevel != null; }
	}
	
	private GameObject _TrashLevel;
	private Vector3 trashLevelMax;
	private Vector3 trashLevelMin;
	
	public ParticleEmitter trashEmitter;
	public int particleAmount			= 10;
	private float emptySpeed;
	
	private Transform originalParent;
	
	private Transform t;
	[HideInInspector]
	public GameObject uiMarker;
	
	[HideInInspector]
	public bool isOpen 					= false;
	public Transform Lid;
	private GameObject _Lid;
	private Vector3 lidClosedEuler;
	public Vector3 lidOpenEuler;
	
	public Dock_GarbageCluster parentDock;
	
	private AudioSource Audio;
	
	public bool useMaterialVariation	= false;
	public bool useColorVariation		= false;
	public Material[] variationMaterials;
	public Color[] variationColors;
	public MeshRenderer[] variationTargets;
	private Material myMaterial;

	public MeshRenderer mainRenderer;
	public GameObject[] otherRenderers;
	private int _LOD					= 0;
	/// <summary>
	/// Level 0 shows everything, level 1 hides otherRenderers, and level 2 or more also hides the
	/// main renderer. An unchanged value returns early, so the per-frame assignment in UpdateMe
	/// costs nothing.
	/// </summary>
	public int LOD {
		get { return _LOD; }
		set {
			if (value == _LOD) return;
			
			_LOD = value;
			
			mainRenderer.enabled = _LOD < 2;
			foreach (GameObject obj in otherRenderers) {
				obj.active = _LOD < 1;
			}
		}
	}
	
	
	private RaycastHit hit;
	/// <summary>
	/// Guards Open and Close so that two lid animations never run at once.
	/// </summary>
	private bool isWorking;
	private float distance;
	
	#region Setup
	void Awake () {
		t = transform;
		
		// Types below SmallCan start full. Others start at 75–100% of capacity; e.g. Random.value
		// 0.4 gives 0.85 × Capacity.
		Capacity = GameplaySettings_Garbage.ContainerCapacities[(int)CanType];
		if (CanType < GarbageCanType.SmallCan) {
			Filled = Capacity;
		} else {
			Filled = (0.75f + Random.value * 0.25f) * Capacity;
		}
		
		// Drain rate in _Empty is deltaTime × 100 × emptySpeed, i.e. 50 units/s for types below
		// LargeCan and 200 units/s otherwise.
		emptySpeed = (CanType < GarbageCanType.LargeCan) ? 0.5f : 2.0f;
		
		// The trash level stays hidden until the lid opens. Its empty position keeps the authored
		// x and z and takes y from the per-type minimum table.
		if (hasTrashLevel) {
			_TrashLevel = TrashLevel.gameObject;
			_TrashLevel.active = false;
			
			trashLevelMax = TrashLevel.localPosition;
			trashLevelMin = trashLevelMax;
			trashLevelMin.y = GameplaySettings_Garbage.ContainerTrashLevelMinimum[(int)CanType];
			
			TrashLevel.localPosition = MathS.Vector3Lerp(trashLevelMin, trashLevelMax, FillPercentage);
			// The material depends on the active mission's primary good (null when no mission is
			// active) and on whether the type is below LargeCan.
			TrashLevel.renderer.sharedMaterial = GameplaySettings_Garbage.GetTrashLevel(Mission.Active ? Mission.PrimaryEntry.Good : null, CanType < GarbageCanType.LargeCan);
		}
		if (Lid) {
			_Lid = Lid.gameObject;
			// The closed rotation is captured here as the start pose for lid animations.
			lidClosedEuler = Lid.localEulerAngles;
		}
	}
	
	void Start () {
		// The true argument also gathers components on inactive children.
		colliders = GetComponentsInChildren<Collider>(true);
		rigidbodies = GetComponentsInChildren<Rigidbody>(true);
		if (useMaterialVariation) {
			myMaterial = variationMaterials[Random.Range(0, variationMaterials.Length)];
			for (int i = 0; i < variationTargets.Length; i++) {
				variationTargets[i].sharedMaterial = myMaterial;
			}
		}
		if (useColorVariation) {
			// Reading .material gives this renderer its own material instance. That instance is
			// then tinted and shared by all targets, so one random color covers the whole item.
			myMaterial = variationTargets[0].material;
			myMaterial.SetColor("_Painting", variationColors[Random.Range(0, variationColors.Length)]);
			for (int i = 0; i < variationTargets.Length; i++) {
				variationTargets[i].sharedMaterial = myMaterial;
			}
		}
		UpdateGround();
	}

	/// <summary>
	/// Casts from y = 100 down 200 units, so only surfaces between y 100 and −100 on surfaceMask
	/// are found. With no hit, the position is left unchanged.
	/// </summary>
	public void UpdateGround () {
		Vector3 pos = t.position;
		pos.y = 100.0f;
		if (Physics.Raycast(pos, Vector3.down, out hit, 200.0f, (int)Gameplay.surfaceMask)) {
			pos.y = hit.point.y + floor_offset;
			t.position = pos;
		}
	}
	
	/// <summary>
	/// Tints the prefab stored in GarbageItemsByType and its material, not an instance. Cans always
	/// use prefab index 4. ColorID is one-based, hence the −1.
	/// </summary>
	public static void Setup (CargoGood forGood) {
		bool isCan = GameplaySettings_Garbage.IsContainerCan(forGood);
		GarbageType type = GameplaySettings_Garbage.TypeForGood[forGood];
		GarbageGood cfg = GameplaySettings_Garbage.Current.GoodsToConfig[(int)type];
		GarbageItem Item = (isCan) ? GameplaySettings_Garbage.Current.GarbageItemsByType[4] : GameplaySettings_Garbage.Current.GarbageItemsByType[(int)cfg.CanType];
		Item.color = GameplaySettings_Garbage.Current.GarbageColors[cfg.ColorID - 1];
		Item.MaterialToColor.color = Item.color;
	}
	
	/// <summary>
	/// Maps good to GarbageType, then to config, then to a prefab by cfg.CanType. Unlike Setup,
	/// cans get no index-4 special case here.
	/// </summary>
	public static GarbageItem Create (CargoGood forGood, Vector3 pos, float yRot) {
		GarbageType type = GameplaySettings_Garbage.TypeForGood[forGood];
		GarbageGood cfg = GameplaySettings_Garbage.Current.GoodsToConfig[(int)type];
		GarbageItem Item = GameplaySettings_Garbage.Current.GarbageItemsByType[(int)cfg.CanType];
		return Create (Item, pos, yRot);
	}
	
	public static GarbageItem Create (GarbageCanType CanType, Vector3 pos, float yRot) {
		GarbageItem Item = GameplaySettings_Garbage.Current.GarbageItemsByType[(int)CanType];		
		return Create (Item, pos, yRot);
	}
	
	/// <summary>
	/// Rotates only about Y, then moves back along forward by the collider's half-width. E.g.
	/// extents.x 0.4 shifts the item 0.4 units back.
	/// </summary>
	public static GarbageItem Create (GarbageItem prefab, Vector3 pos, float yRot) {
		GarbageItem Item = (GarbageItem)RuntimeUtil.InstantiateGameObjectWithComponent(prefab.gameObject, typeof(GarbageItem));
		Item.transform.position = pos;
		Item.transform.eulerAngles = Vector3.up * yRot;
		Item.transform.position -= Item.transform.forward * Item.collider.bounds.extents.x;
		
		Item.carryOffset = GameplaySettings_Garbage.ContainerCarryOffsets[(int)Item.CanType];
		
		// Get Ground Height, position Parent:
		float yPos = ActionMark_GarbageItem.Create(Item).transform.position.y;
		pos = Item.transform.position;
		pos.y = yPos;
		Item.transform.position = pos;
		
		// Push myself onto the ground:
		pos = Item.transform.position;
		pos.y = 100.0f;
		RaycastHit hit;
		if (Physics.Raycast(pos, Vector3.down, out hit, 200.0f, (int)Gameplay.surfaceMask)) {
			pos.y = hit.point.y + floor_offset;
			Item.transform.position = pos;
		}
		
		// Reposition ActionMark, so we're at the center of the Bed:
		Item.ActionMark.transform.position = Item.transform.position;
		
		Item.uiMarker = Mission.CreateUIMarker(Item.transform.position, 1.25f, 70.0f, Color.yellow, true);
		
		return Item;
	}
	#endregion
	
	/// <summary>
	/// Must be called for LOD, dock path activation and trash level to update.
	/// </summary>
	public void StartItem (Dock_GarbageCluster dock) {
		parentDock = dock;
		StartCoroutine(UpdateMe());
	}
	
	#region Pickup
	/// <summary>
	/// Ignored while already carried. Gameplay stays locked until _Pickup clears the lock after
	/// attaching.
	/// </summary>
	public void Pickup () {
		if (CarriedByPlayer) return;
		
		ActionMark.SetMode(true);
		
		Gameplay.LockGameplayByMechanic = true;
		ActionManager.SuppressForOneFrame = true;
		StartCoroutine(_Pickup());
	}
	
	private IEnumerator _Pickup () {
		// The ActionMark moves to the original parent so it stays on the ground as the drop target
		// while the item travels with the collector.
		originalParent = t.parent;
		ActionMark.transform.parent = originalParent;
		
		DeactivateCollision();
		
		// The collector first turns to face the item; the item is then parented and tweened to
		// carryOffset in front.
		float collectorRot = Quaternion.LookRotation(t.position - Actor.Collector.myTransform.position).eulerAngles.y;
		yield return StartCoroutine(Actor.Collector.Animation_FocusPosition_WithoutAnim(Actor.Collector.myTransform.position, collectorRot));

		t.parent = Actor.Collector.myTransform;
		Vector3 lp = Vector3.forward * carryOffset;
		
		// Heavy
		if (CanType < GarbageCanType.SmallCan) {
			// Bags (types below SmallCan) are lifted to height 0.55 and lose their ActionMark, so
			// a bag has no drop target afterwards.
			SoundManager.Player_Outside(SND_Pickup_Bag, 0.5f);
			lp.y = 0.55f;
			yield return StartCoroutine(AnimationUtil.TweenPosition(t, lp, 10.0f));
			Actor.Collector.SetCarryModeAnims(Carrying.Trashcan, GameplaySettings_Garbage.ContainerPushAnims[(int)CanType], GameplaySettings_Garbage.ContainerPushAnims[(int)CanType]);
			Actor.Collector.SetCarryMode(Carrying.Trashcan);
			DestroyImmediate(ActionMark.gameObject);
			
		// Light
		} else {
			// Cans have their up-axis angle tweened to 0, are moved into place, and then wait for
			// the duration SetCarryMode returns.
			yield return StartCoroutine(AnimationUtil.TweenEulerAxisUp(t, 0.0f, 1.0f));
			yield return StartCoroutine(AnimationUtil.TweenPosition(t, lp, 1.0f));
			Actor.Collector.SetCarryModeAnims(Carrying.Trashcan, GameplaySettings_Garbage.ContainerPushAnims[(int)CanType], GameplaySettings_Garbage.ContainerPushAnims[(int)CanType]);
			yield return new WaitForSeconds(Actor.Collector.SetCarryMode(Carrying.Trashcan));
		}
		
		CarriedByPlayer = true;
		ActorCollector.GarbageItemCarried = this;
		Gameplay.LockGameplayByMechanic = false;
		
		// Bags stop here. Carried cans re-snap to the ground every frame, pausing while Hooked is
		// set.
		if (CanType < GarbageCanType.SmallCan) {
			yield break;
		}
		
		while (CarriedByPlayer) {
			while (Hooked) yield return null;
			UpdateGround();
			yield return null;
		}
	}
	#endregion
	
	#region Dropoff
	/// <summary>
	/// Ignored unless carried. It locks gameplay until _Dropoff finishes the put-down.
	/// </summary>
	public void Dropoff () {
		if (!CarriedByPlayer) return;

		ActionMark.SetMode (false);
		StartCoroutine(_Dropoff());
		Gameplay.LockGameplayByMechanic = true;
	}
	
	private IEnumerator _Dropoff () {
		// Waits out the put-down animation length before detaching from the collector.
		yield return new WaitForSeconds(Actor.Collector.SetCarryMode(Carrying.nothing));
		t.parent = null;
		CarriedByPlayer = false;
		ActorCollector.GarbageItemCarried = null;
		
		float startRot = ActionMark.transform.eulerAngles.y;
		float endRot = t.eulerAngles.y;
		
		Vector3 newPosition = ActionMark.transform.position;
		Vector3 currentPosition = t.position;
		
		// Blends position and yaw toward the ActionMark over about one second, since i accumulates
		// deltaTime.
		float i = 0.0f;
		while (i < 1.0f) {
			t.eulerAngles = Vector3.up * Mathf.LerpAngle(endRot, startRot, i);
			t.position = MathS.Vector3Lerp(currentPosition, newPosition, i);
			i += Time.deltaTime;
			yield return null;
		}
		
		t.parent = originalParent;
		
		// When empty, the ActionMark, the UI marker and this component are destroyed, but the
		// GameObject remains. Otherwise the ActionMark is parented back to the item so it follows
		// the next pickup.
		if (isEmpty) {
			DestroyImmediate(ActionMark.gameObject);
			DestroyImmediate(uiMarker.gameObject);
			DestroyImmediate(this);
		} else {
			ActionMark.transform.parent = t;
		}
		UpdateGround();
		ActivateCollision();
		Gameplay.LockGameplayByMechanic = false;
		
		// The dock moves on only after an emptied item is set down.
		if (isEmpty && parentDock) {
			parentDock.Next();
		}
	}
	#endregion
	
	#region Open/Close/Empty
	public void Open () {
		if (isWorking) return;
		Debug.Log("GarbageItem.Open()");
		if (!isOpen) {
			StartCoroutine(_Open());
		}
	}
	/// <summary>
	/// The trash level is shown before the lid moves, so it is visible as soon as the lid opens.
	/// </summary>
	private IEnumerator _Open () {
		if (isOpen) { yield break; }
		isWorking = true;
		_TrashLevel.active = true;
		SoundManager.Player_Outside(SND_Can_Open);
		
		float i = 0.0f;
		Lid.localEulerAngles = lidClosedEuler;
		while (i < 1.0f) {
			Lid.localEulerAngles = MathS.Vector3Lerp(lidClosedEuler, lidOpenEuler, i);
			i += Time.deltaTime;
			yield return null;
		}
		// Snaps to the exact end pose, because the loop stops before i reaches 1.
		Lid.localEulerAngles = lidOpenEuler;
		isOpen = true;
		isWorking = false;
	}
	public void Close () {
		if (isWorking) return;
		Debug.Log("GarbageItem.Close()");
		if (isOpen) {
			StartCoroutine(_Close());
		}
	}
	private IEnumerator _Close () {
		if (!isOpen) { yield break; }
		isWorking = true;
		
		float i = 0.0f;
		Lid.localEulerAngles = lidOpenEuler;
		while (i < 1.0f) {
			Lid.localEulerAngles = MathS.Vector3Lerp(lidOpenEuler, lidClosedEuler, i);
			i += Time.deltaTime;
			yield return null;
		}
		Lid.localEulerAngles = lidClosedEuler;
		SoundManager.Player_Outside(SND_Can_Close);
		// The trash level is hidden only after the lid has fully closed.
		_TrashLevel.active = false;
		isOpen = false;
		isWorking = false;
	}
	
	public void Empty () {
		isBeingEmptied = true;
		// Each call adds another AudioSource component.
		Audio = gameObject.AddComponent<AudioSource>();
		StartCoroutine(_Empty());
	}
	private IEnumerator _Empty () {
		SoundUtil.PlayLoop(ref Audio, "schutten", true, 0.75f);
		// Leaves 10% of capacity and credits the hold up front. E.g. Capacity 200 and Filled 170
		// gives maxFill 20 and adds 150; at 200 units/s that drains in about 0.75 s. If Filled is
		// already at or below maxFill, the loop is skipped and Filled is set to maxFill.
		float maxFill = Capacity * 0.1f;
		((TrashCargoHold)ActorPlayer.Truck.hold).cargoVolume += Filled - maxFill;
		while (Filled > maxFill) {
			Filled -= Time.deltaTime * 100 * emptySpeed;
			trashEmitter.Emit(particleAmount);
			yield return null;
		}
		// Clamps the overshoot from the last frame's subtraction.
		Filled = maxFill;
		yield return new WaitForSeconds(1.0f);
		
		if (Audio) {
			SoundUtil.Stop(ref Audio);
		}
		isBeingEmptied = false;
	}
	
	public void EmptyCompletely () {
		((TrashCargoHold)ActorPlayer.Truck.hold).cargoVolume += Filled;
		Filled = 0.0f;
		if (hasTrashLevel) {
			_TrashLevel.active = false;
		}
		if (Audio) {
			DestroyImmediate(Audio);
		}
	}
	
	public void EmptyBurst () {
		// One emission plus a half-second sound; Filled is not changed.
		trashEmitter.Emit(particleAmount);
		StartCoroutine(_EmptyBurst());
	}
	private IEnumerator _EmptyBurst () {
		SoundUtil.Play(ref Audio, "schutten", 0.5f);
		yield return new WaitForSeconds(0.5f);
		if (Audio) {
			SoundUtil.Stop(ref Audio);
		}
	}

	public void LoadBag () {
		SoundManager.Player_Outside(SND_Dropoff_Bag, 0.5f);
		((TrashCargoHold)ActorPlayer.Truck.hold).cargoVolume += Filled;
		
		Actor.Collector.SetCarryMode(Carrying.nothing);
		DestroyImmediate(uiMarker.gameObject);
		DestroyImmediate(gameObject);
		if (parentDock) {
			parentDock.Next();
		}
	}
	#endregion
	
	/// <summary>
	/// Within 50 units, the dock's path becomes the active one. LOD is distance / 40 truncated:
	/// 0–39 gives 0, 40–79 gives 1, 80 and beyond gives 2. The trash level follows FillPercentage
	/// only while the lid is open.
	/// </summary>
	private IEnumerator UpdateMe () {
		while (true) {
			distance = Vector3.Distance(t.position, Actor.Position_2D);
			if (parentDock && distance < 50.0f) {
				Dock.ActivePathID = parentDock.PathID;
			}
			LOD = (int)(distance / 40.0f);
			
			if (isOpen) {
				TrashLevel.localPosition = MathS.Vector3Lerp(trashLevelMin, trashLevelMax, FillPercentage);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Builds five of each type 0–4 in rows. Types 2 and 3 go in columns at x −5 and 5; type 4 goes
	/// along z −10; types 0 and 1 spread left and right along z 10.
	/// </summary>
	public static void CreateTestItems () {
		for (int i = 0; i < 5; i++) {
			GarbageCanType type = (GarbageCanType)2;
			Vector3 pos = new Vector3(-5.0f, 0.0f, -5.0f + i*1.0f);
			Create (type, pos, 0.0f);
			
			type =  (GarbageCanType)3;
			pos = new Vector3(5.0f, 0.0f, -5.0f + i*1.0f);
			Create (type, pos, 0.0f);
			
			type =  (GarbageCanType)4;
			pos = new Vector3(-10.0f + i*2.0f, 0.0f, -10.0f);
			Create (type, pos, 0.0f);
			
			type =  (GarbageCanType)0;
			pos = new Vector3(-1.0f - i*1.0f, 0.0f, 10.0f);
			Create (type, pos, 0.0f);
			
			type =  (GarbageCanType)1;
			pos = new Vector3(1.0f + i*1.0f, 0.0f, 10.0f);
			Create (type, pos, 0.0f);
		}
	}
}
