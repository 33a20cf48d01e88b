/*
 * Truck-mode action mark that sits under a tow dock and lets the player leave the truck's attached
 * tow there. Start caches the parent Dock_Tow, picks the forward or backward check from
 * isBackwards and fills the button labels, which are static and so shared by every instance.
 * Update drops the target mode to none once the dock holds a tow. Draw turns a result of 1 into
 * the action screen for the current game mode, and a result of 2 into either the mission task or
 * parking the tow.
 */
using System;
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Tow Dock")]
public class ActionMark_TowDock : ActionMark
{
    private static string[] buttons;
    private static string title;
    public bool isBackwards;
    private Dock_Tow dock;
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
            Check = new EventCondition(CheckTowBackward);
        }
        else
        {
            Check = new EventCondition(CheckTow);
        }
        Range = 1f;
        markedAsBackwards = isBackwards;
        dock = base.transform.parent.GetComponent<Dock_Tow>();
        buttons = new string[] { LocManager.loc["actionmark.towdock"], LocManager.loc["actionmark.manager"] };
        title = LocManager.loc["actionmark.tow.title"];
        Initialize();
    }

    private void Update()
    {
        // The mark targets no game mode while the dock already holds a tow, and Truck mode again
        // once it is empty.
        TargetGameMode = dock.tow != null ? GameMode.none : GameMode.Truck;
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
                // The dock takes the truck's tow reference before the disconnect call, so the dock
                // keeps the tow that was attached.
                dock.tow = ActorPlayer.Truck.attachedTow;
                dock.tow.DisconnectFromCarrier();
            }
        }
    }
}
