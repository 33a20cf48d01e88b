/*
 * Manages a truck chassis's visible state: per-instance tinted materials, the glass material for
 * each glass mode, ad panels, the low-detail cockpit pieces, and the two door animations.
 * Initialize stores the parent truck. When that parent is non-null, it sets up the door animations
 * and hides the low-detail cockpit. It then clones and tints the reflective materials with the
 * hangar entry's color, or with the default color when there is no entry. The door coroutines read
 * `_truck` for sounds and play the clips prepared in AnimationSetup, so they need Initialize to
 * have run with a parent. The two open flags keep repeated open or close requests from replaying.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Vehicle/Truck Chassis")]
public class TruckChassis : MonoBehaviour {
	
	/// <summary>
	/// Opening plays at this speed; closing plays in reverse at the negated value.
	/// </summary>
	public const float doorOpenSpeed = 1.5f;
	
	public GameObject doorLeft;
	[HideInInspector]
	public bool doorLeftOpen = false;
	public GameObject[] doorLeftLow;
	
	public GameObject doorRight;
	[HideInInspector]
	public bool doorRightOpen = false;
	public GameObject[] doorRightLow;
	public GameObject[] cockpitLow;
	
	private AnimationState leftDoorAnim;
	private AnimationState rightDoorAnim;
	
	public Material reflectiveMaterial;
	public MeshRenderer[] reflective;
	public ChassisColorGroup[] reflectiveGroups;
	public MeshRenderer[] ads;
	public MeshRenderer[] glass;
	public MeshRenderer glassFront;
	public MeshRenderer[] mirrorLow;
	
	/// <summary>
	/// This starts at OutsideReflective, so the setter's early return skips GlassSet when that same
	/// mode is assigned first, and the glass keeps its authored material.
	/// </summary>
	VehicleGlassMode _glassMode = VehicleGlassMode.OutsideReflective;
	public VehicleGlassMode glassMode {
		get {
			return _glassMode;
		}
		set {
			if (_glassMode == value) return;
			_glassMode = value;
			
			// None hides every glass renderer and clears its material. Any mode not named below,
			// OutsideReflective included, falls through to the final else.
			if (_glassMode == VehicleGlassMode.None) {
				GlassSet(false, null);
			}
			else if (_glassMode == VehicleGlassMode.InsideSimple) {
				GlassSet(true, GameplayLibrary.mat_GlassInsideSimple);
			}
			else if (_glassMode == VehicleGlassMode.OutsideOpaque) {
				GlassSet(true, GameplayLibrary.mat_GlassOutsideLow);
			}
			else if (_glassMode == VehicleGlassMode.InsideBroken) {
				GlassSet(true, GameplayLibrary.mat_GlassInsideBroken);
			}
			else if (_glassMode == VehicleGlassMode.OutsideBroken) {
				GlassSet(true, GameplayLibrary.mat_GlassOutsideBroken);
			}
			else {
				GlassSet(true, GameplayLibrary.mat_GlassOutsideHi);
			}
		}
	}
	
	Truck _truck;
	
	/// <summary>
	/// Only the `glass` array is affected; glassFront and mirrorLow are left untouched.
	/// </summary>
	public void GlassSet (bool visible, Material mat) {
		foreach (MeshRenderer glass_ in glass) {
			glass_.gameObject.active = visible;
			glass_.sharedMaterial = mat;
		}
	}
	
	public void SetupChassisColor (int colorID) {
		if (reflectiveMaterial == null) return;
		
		// Working on a clone keeps the tint off the shared material asset. Restoring the name
		// drops the "(Clone)" suffix that Unity appends.
		Material instanceMaterial = (Material) Object.Instantiate(reflectiveMaterial);
		instanceMaterial.name = reflectiveMaterial.name;
		
		
		// The shader is picked from Sun.allowPixelLight at this moment; a later change to that
		// flag does not update the material.
		if (Sun.allowPixelLight)
			instanceMaterial.shader = GameplayLibrary.VehicleChassis_Pixel;
		else instanceMaterial.shader = GameplayLibrary.VehicleChassis_Vertex;
		
		GameplayLibrary.SetVehicleColorForChassis(colorID, instanceMaterial);
		// The field now holds the tinted clone, so a second call clones the already-tinted copy
		// instead of the authored one.
		reflectiveMaterial = instanceMaterial;
		
		foreach (MeshRenderer ren in reflective) {
			if (ren == null) continue;
			ren.sharedMaterial = reflectiveMaterial;
		}
	}
	
	public void SetupChassisColorGroups (int colorID) {
		// A null or empty array is normalized to null, so after this call reflectiveGroups is
		// either null or has at least one group.
		if (reflectiveGroups == null || reflectiveGroups.Length < 1) {
			reflectiveGroups = null; return;
		}
		foreach (ChassisColorGroup group in reflectiveGroups) {
			// Each group gets its own clone of its key material, tinted with the same colorID. The
			// clone replaces group.keyMaterial in the same way reflectiveMaterial is replaced
			// above.
			Material instanceMaterial = (Material) Object.Instantiate(group.keyMaterial);
			instanceMaterial.name = group.keyMaterial.name;
			
			
			if (Sun.allowPixelLight)
				instanceMaterial.shader = GameplayLibrary.VehicleChassis_Pixel;
			else instanceMaterial.shader = GameplayLibrary.VehicleChassis_Vertex;
			
			GameplayLibrary.SetVehicleColorForChassis(colorID, instanceMaterial);
			group.keyMaterial = instanceMaterial;
			
			foreach (MeshRenderer ren in group.renderedObjects) {
				if (ren == null) continue;
				ren.sharedMaterial = group.keyMaterial;
			}
		}
	}
	
	public void SetChassisLayer (bool isPlayer) {
		foreach (MeshRenderer ren in reflective) {
			if (ren == null) continue;
			// The player's truck goes to layer 31 and any other truck to layer 18. Only the
			// reflective renderers change layer.
			ren.gameObject.layer = (!isPlayer) ? 18 : 31;
		}
	}
	
	public void Initialize (Truck parent, ref VehicleHangarEntry hangarVehicle) {
		Debug.Log("TruckChassis.Initialize()");
		_truck = parent;
		
		if (parent) {
			AnimationSetup();
			CockpitLow_Switch (false);
		}
		
		// A null hangar entry falls back to the game's default vehicle color.
		int colorID = (hangarVehicle == null)
			? GameplaySettings.Current.defaultVehicleColor
			: hangarVehicle.colorID; 
		SetupChassisColor(colorID);
		SetupChassisColorGroups(colorID);
	}
	
	public void AdsRemove () {
		foreach (MeshRenderer ren in ads) {
			ren.gameObject.active = false;
		}
	}
	
	/// <summary>
	/// A single ad material is fetched and applied to every ad renderer, which also reactivates any
	/// renderer hidden by AdsRemove.
	/// </summary>
	public void AdsChange () {
		Material adMaterial = GameplayLibrary.GetAdMaterial();
		
		foreach (MeshRenderer ren in ads) {
			ren.sharedMaterial = adMaterial;
			ren.gameObject.active = true;
		}
	}
	
	/// <summary>
	/// Cockpit, left door, right door and mirror low-detail objects are always toggled together to
	/// the same state.
	/// </summary>
	public void CockpitLow_Switch (bool state) {
		foreach (GameObject obj in cockpitLow) {
			obj.active = state;
		}
		foreach (GameObject obj in doorLeftLow) {
			obj.active = state;
		}
		foreach (GameObject obj in doorRightLow) {
			obj.active = state;
		}
		foreach (MeshRenderer ren in mirrorLow) {
			ren.gameObject.active = state;
		}
	}
	
	/// <summary>
	/// These objects are destroyed immediately; the mirrorLow renderers are left in place.
	/// </summary>
	public void CockpitLow_Remove () {
		foreach (GameObject obj in cockpitLow) {
			Object.DestroyImmediate(obj);
		}
		foreach (GameObject obj in doorLeftLow) {
			Object.DestroyImmediate(obj);
		}
		foreach (GameObject obj in doorRightLow) {
			Object.DestroyImmediate(obj);
		}
	}
	
	#region DOOR STUFF
	
	/// <summary>
	/// Sets up the animations for both doors - executed once at start
	/// </summary>
	public void AnimationSetup () {
		leftDoorAnim = AnimationUtil.SetupAnimationAsManualPingPong(animation, "doorLeft",10);
		rightDoorAnim = AnimationUtil.SetupAnimationAsManualPingPong(animation, "doorRight",10);
	}
	
	/// <summary>
	/// Opens or closes the door depending on its current state
	/// </summary>
	/// <param name="side">Left or right door</param>
	public void SwitchDoor (Side side) {
		// Side values other than Left or Right start nothing.
		if (side == Side.Left) {
			if (doorLeftOpen)
				StartCoroutine(CloseDoor(Side.Left));
			else StartCoroutine(OpenDoor(Side.Left));
		}
		else if (side == Side.Right) {
			if (doorRightOpen)
				StartCoroutine(CloseDoor(Side.Right));
			else StartCoroutine(OpenDoor(Side.Right));
		}
	}
	
	/// <summary>
	/// Opens the door
	/// </summary>
	/// <param name="side">Left or right</param>
	public IEnumerator OpenDoor (Side side) {

		if (side == Side.Left) {
			Debug.Log("TruckChassis.OpenDoor(Side.Left)");
			// An already open door returns with no sound. The flag is set as soon as playback
			// starts, not when the swing ends, so a SwitchDoor call mid-swing starts closing.
			if (doorLeftOpen) yield break;
			
			_truck.sounds.Effect("door_front_open");
				
			AnimationUtil.PlayManualPingPong(animation, "doorLeft", doorOpenSpeed);
			doorLeftOpen = true;
		}
		else if (side == Side.Right) {
			Debug.Log("TruckChassis.OpenDoor(Side.Right)");
			if (doorRightOpen) yield break;
			_truck.sounds.Effect("door_front_open");
			AnimationUtil.PlayManualPingPong(animation, "doorRight", doorOpenSpeed);
			doorRightOpen = true;
		}
	}
	
	/// <summary>
	/// Closes the door
	/// </summary>
	/// <param name="side">Left or right</param>
	public IEnumerator CloseDoor (Side side) {

		if (side == Side.Left) {
			Debug.Log("TruckChassis.CloseDoor(Side.Left)");
			if (doorLeftOpen == false) yield break;
			// The close sound plays 0.15 s after the reverse animation starts. The flag stays true
			// during that wait.
			AnimationUtil.PlayManualPingPongReverse(animation, "doorLeft", -doorOpenSpeed);
			yield return new WaitForSeconds(0.15f);
			
			_truck.sounds.Effect("door_front_close");
			doorLeftOpen = false;
		}
		else if (side == Side.Right) {
			Debug.Log("TruckChassis.CloseDoor(Side.Right)");
			if (doorRightOpen == false) yield break;
			AnimationUtil.PlayManualPingPongReverse(animation, "doorRight", -doorOpenSpeed);
			yield return new WaitForSeconds(0.15f);
			
			_truck.sounds.Effect("door_front_close");
			doorRightOpen = false;
		}
	}
	#endregion
}

/// <summary>
/// Pairs a source material with the renderers that receive its tinted clone in
/// SetupChassisColorGroups.
/// </summary>
[System.Serializable]
public class ChassisColorGroup {	
	public Material keyMaterial;
	public MeshRenderer[] renderedObjects;
}
