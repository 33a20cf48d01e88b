/*
 * Links depot parkinglots to their info records and shows an action screen for parking, resting
 * and opening the manager. VehicleParkinglotInfo entries are looked up by path ID in the static
 * ByName table, and each parkinglot fills in its own entry in Start. Change then shows or hides
 * that parkinglot depending on which vehicle it holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A parkinglot holding a vehicle that might be activatable
/// </summary>
[Serializable]
public class VehicleParkinglotInfo
{
	public static List<VehicleParkinglotInfo> All;
	public static Dictionary<string, VehicleParkinglotInfo> ByName;
	public string pathID;
	[HideInInspector]
	public VehicleParkinglot parkinglot = null;
	public int areaID;
	
	public string LocationID
	{
		get
		{
			// The location ID is the part of pathID before the first '.', so "depotA.lot3" gives
			// "depotA".
			return pathID.Remove(pathID.IndexOf("."));
		}
	}
	
	public string LocationName
	{
		get
		{
			return LocManager.loc["location."+pathID.Remove(pathID.IndexOf("."))];
		}
	}
	
	public void Change(bool state)
	{
		if(parkinglot != null)
		{
			if(state)
			{
				// Switching on shows and restarts the parkinglot only when it is empty or holds
				// the player's vehicle; a lot holding another vehicle is hidden.
				if(parkinglot.vehicle == null || parkinglot.vehicle == ActorPlayer.Vehicle)
				{
					parkinglot.gameObject.active = true;
					parkinglot.Restart();
				}
				else parkinglot.gameObject.active = false;
			}
			else parkinglot.gameObject.active = state;
		}
	}
}

[AddComponentMenu("Vehicle/Parkinglot")]
public class VehicleParkinglot : ActionMark
{
	public static VehicleParkinglot PlayerParkinglot;
	private LocationDepot _parentDepot = null;
	
	[HideInInspector]
	public Vehicle vehicle;
	
	/// <summary>
	/// Both arrays are static, so every parkinglot shares the same button labels and enabled flags,
	/// and each Start rebuilds the labels.
	/// </summary>
	static bool[] buttonState = new bool[]{true, true, true};
	static string[] button;
	private int result;
	
	/// <summary>
	/// parkinglot id, corresponds to name of the gameobject.
	/// </summary>
	public string id
	{
		get { return gameObject.name; }
		set { gameObject.name = value; }
	}
	
	public LocationDepot parentDepot
	{
		get
		{
			// The parent's LocationDepot is looked up on first use and cached; while it is null
			// the lookup runs again on each access.
			if(_parentDepot == null) _parentDepot = transform.parent.GetComponent<LocationDepot>();
			return _parentDepot;
		}
	}
	
	public bool inDepot
	{
		get
		{
			return (parentDepot != null);
		}
	}
	
	public string PathID
	{
		get
		{
			// Builds "depotName.lotName", the key under which Start registers this lot in
			// VehicleParkinglotInfo.ByName; outside a depot it is empty.
			return (parentDepot ? parentDepot.name+"."+name : "");
		}
	}
	
	
    public override void Activate()
    {
        base.Activate();
        PlayerParkinglot = this;
		// Actor-switch action marks are disabled while the player stands on a parkinglot and
		// re-enabled in Deactivate.
		ActionMark_ActorSwitch.Active = false;
    }
	
	public override void Deactivate()
	{
        base.Deactivate();
        PlayerParkinglot = null;
		ActionMark_ActorSwitch.Active = true;
	}
	
	void Start()
	{
		TargetGameMode = GameMode.Truck;
		
		// Setup
		if(inDepot) VehicleParkinglotInfo.ByName[PathID].parkinglot = this;
		else if(!Gameplay.k_UseDriveTime)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		// Get actionmark materials
		matOff = mat_Action_off;
		matOn = mat_Action_on;
		
		// Set range
		Check = new EventCondition(CheckVehicle);
		Range = 1;
		
		// Setup buttons
		if(Gameplay.k_UseDriveTime) button = new string[] {LocManager.loc["actionmark.parking.park"], LocManager.loc["actionmark.parking.rest"], LocManager.loc["actionmark.manager"]};
		else button = new string[] {LocManager.loc["actionmark.parking.park"], LocManager.loc["actionmark.manager"]};
		
		Initialize();
	}
	
	void Update()
	{
	}
	
	public override void Draw()
	{
		// Only the first button (park) is gated: it needs a depot, no active mission vehicle and
		// an unlocked engine action.
		buttonState[0] = inDepot && Mission.ActiveVehicle==null && !ActorPlayer.Truck.lockEngineAction;
		if(Gameplay.k_UseDriveTime) Draw_DriveTime();
		else Draw_NoDriveTime();
	}
	
	private void Draw_NoDriveTime()
	{
		result = DrawScreenAdvanced(LocManager.loc["actionmark.parking.title"], button, buttonState);
		// Here a result of 2 is handled as park and 1 opens the action screen for the current game
		// mode.
		if(result == 2) // park
		{
			// Store vehicle
			ActorPlayer.Truck.LetDriverExitVehicle(true);
			Profile.Current.MoveVehicle(ref ActorPlayer.Truck.hangarVehicle, PathID);
		}
		else if(result == 1) ActionManager.ShowActionScreen(StateMachine.GameMode.ToString().ToLower());
	}
	
	private void Draw_DriveTime()
	{
		result = DrawScreenAdvanced(LocManager.loc["actionmark.parking.title"], button, buttonState);
		// With drive time, results 3, 2 and 1 are handled as park, rest and manager.
		if(result == 3) // park
		{
			// Store vehicle
			ActorPlayer.Truck.LetDriverExitVehicle(true);
			Profile.Current.MoveVehicle(ref ActorPlayer.Truck.hangarVehicle, PathID);
		}
		else if(result == 2) // rest
		{
			// Resting needs at least 3600 seconds (one hour) of drive time; less shows a message
			// instead of the rest dialog.
			if(Profile.Current.drivetime.TotalSeconds < 3600) UIMessage.Display(LocManager.loc["admin.rest.msg.nodrivetime"]);
			else UIDialog.ShowDialog(new UIManager.UIElement(Dialogs.Dialog_DrivetimeRest));
		}
		else if(result == 1) ActionManager.ShowActionScreen(StateMachine.GameMode.ToString().ToLower());
	}
}
