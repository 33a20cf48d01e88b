/*
 * Truck-mode parking mark under a vehicle dock with a single park button. Start selects the
 * forward or backward vehicle check from isBackwards and caches the parent Dock_Vehicle. Update
 * holds the target mode at Truck every frame.
 */
using System;
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Vehicle Dock")]
public class ActionMark_VehicleDock : ActionMark
{
    private static string[] buttons;
    private static string title;
    public bool isBackwards;
    private Dock_Vehicle dock;
    private int result;

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void Activate()
    {
        base.Activate();
    }

    private void Start()
    {
        TargetGameMode = GameMode.Truck;
        if (this.isBackwards)
        {
            Check = new EventCondition(CheckVehicleBackward);
        }
        else
        {
            Check = new EventCondition(CheckVehicle);
        }
        Range = 1f;
        markedAsBackwards = isBackwards;
        dock = base.transform.parent.GetComponent<Dock_Vehicle>();
        buttons = new string[] { LocManager.loc["action.vehicle.park"] };
        title = LocManager.loc["action.vehicle.title"];
        Initialize();
    }

    private void Update()
    {
        TargetGameMode = GameMode.Truck;
    }

    public override void Draw()
    {
        result = DrawScreenSimple(title, buttons);
        if (result == 1)
        {
            // Outside a mission the park button has no effect; inside one, AllowToContinueGame is
            // cleared before the task is completed.
            if (Mission.Active)
            {
                Mission.AllowToContinueGame = false;
                Mission.DoTask(true);
            }
        }
    }
}
