/*
 * Ego-mode mark that lets the player enter its parent vehicle. Start registers it as the vehicle's
 * EntryMarker. Update hides it while Mission.LockVehicleEntry or Actor.ControlCollector is set.
 * Draw starts the driver's EnterTruck coroutine, or shows a message or dialog when entry is
 * refused.
 */
using System;
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Vehicle Entry")]
public class ActionMark_VehicleEntry : ActionMark
{
    private Vehicle _vehicle;
    int result;

    private void Start()
    {
        TargetGameMode = GameMode.Ego;
        Check = new EventCondition(CheckPlayer);
        Range = 0.3f;
        _vehicle = transform.parent.GetComponent<Vehicle>();
        _vehicle.EntryMarker = this;
        Initialize();
    }

    private void Update()
    {
        TargetGameMode = (Mission.LockVehicleEntry || Actor.ControlCollector) ? GameMode.none : GameMode.Ego;
    }

    public override void Draw()
    {
        result = DrawScreenSimple(LocManager.loc["actionmark.entry"], new string[] { LocManager.loc["actionmark.entry"] });
        if (result == 1)
        {
            if (Mission.LockVehicleEntry)
            {
                UIMessage.Display(LocManager.loc["mission.msg.dockstillopen"]);
            }
            else
            {
                if (!Mission.Active || Mission.ActiveVehicle != _vehicle)
                {
                    // Player wants enter player's vehicle
                    if (this._vehicle.hangarVehicle.damage > 99f)
                    {
                        // Above 99 damage, for example the 100 that a water fail sets, entry is
                        // refused unless this is the mission's active vehicle; the mark then
                        // deactivates and disables its own object.
                        UIDialog.ShowDialog(LocManager.loc["dialog.vehicle.damaged"], LocManager.loc["dialog.vehicle.damaged.text"]);
                        this.Deactivate();
                        base.gameObject.active = false;
                        return;
                    }
                }
                ActionMark_ActorSwitch.Active = false;
                // The parent vehicle must be a Truck for this cast to succeed; ActorSwitch is
                // turned off before the entry coroutine starts.
                Actor.Driver.StartCoroutine(Actor.Driver.EnterTruck((Truck)_vehicle, false));
            }
        }
    }
}
