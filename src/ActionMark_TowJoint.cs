/*
 * Truck-mode action mark on a tow's joint that lets the player hook the tow onto the truck, using
 * the backward vehicle check at a range of 1. Update offers it only for a free tow. Draw opens the
 * action screen on result 1, and on result 2 either runs the mission task or connects the tow to
 * the player's truck.
 */
using System;
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Tow Joint")]
public class ActionMark_TowJoint : ActionMark
{
    private static string[] buttons;
    private static string title;
    [HideInInspector]
    public TruckTow tow;
    private int result;

    private void Start()
    {
        TargetGameMode = GameMode.Truck;
        Check = new EventCondition(base.CheckVehicleBackward);
        Range = 1f;
        Initialize();
        buttons = new string[] { LocManager.loc["actionmark.towjoint"], LocManager.loc["actionmark.manager"] };
        title = LocManager.loc["actionmark.tow.title"];
    }

    private void Update()
    {
        // Requires either no active mission or a TowPickup mission item, plus an assigned tow that
        // has no carrier.
        TargetGameMode = (!Mission.Active || Mission.CurrentItem.type == MissionItemType.TowPickup) && tow != null && tow.carrier == null
            ? GameMode.Truck : GameMode.none;
    }

    public override void Draw()
    {
        result = DrawScreenSimple(title, buttons);
        if (result == 1)
        {
            ActionManager.ShowActionScreen(StateMachine.GameMode.ToString().ToLower());
        }
        else if (result == 2)
        {
            if (Mission.Active)
            {
                Mission.DoTask(true);
            }
            else
            {
                tow.ConnectToCarrier(ActorPlayer.Truck);
            }
        }
    }
}
