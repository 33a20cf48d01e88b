/*
 * Ego-mode mark for a vehicle's pump with two layouts. An automatic pump gets open and close; a
 * manual one gets open, take or return hose, start or stop pump, and close. The button labels and
 * their enabled states live in static arrays that SetTitle rebuilds for the pump's mode in Start
 * and again on every Activate. Update decides when the mark is offered. Draw refreshes states and
 * labels from the pump's flags, draws the screen and maps the result to a pump call.
 */
using System;
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Vehicle Pump")]
public class ActionMark_VehiclePump : ActionMark
{
    private static string[] button;
    public Mechanics_Pump pump;
    private Vehicle _vehicle;
    int result;

    static bool[] buttonState = new bool[]{
        true,
        false
    };

    public bool isAutoPump
    {
        get
        {
            // False when no pump is assigned, so such a mark is handled as manual.
            return pump && pump.isAutomatic;
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void Activate()
    {
        SetTitle(isAutoPump);
        base.Activate();
    }

    private void Start()
    {
        TargetGameMode = GameMode.Ego;
        Check = new EventCondition(CheckPlayer);
        Range = 0.3f;
        matOff = mat_Tool_off;
        matOn = mat_Tool_on;
        _vehicle = transform.parent.GetComponent<Vehicle>();
        SetTitle(isAutoPump);
        Initialize();
    }

    private static void SetTitle(bool auto)
    {
        if (!auto)
        {
            button = new string[] {
                LocManager.loc["actionmark.open"], LocManager.loc["actionmark.vehiclepump.takehose"], 
                LocManager.loc["actionmark.vehiclepump.start"], LocManager.loc["actionmark.close"] 
            };
        }
        else
        {
            button = new string[] { LocManager.loc["actionmark.open"], LocManager.loc["actionmark.close"] };
        }
        // Sized to match the label array so that Draw's index writes fit; the manual layout needs
        // four entries, more than the initial two.
        buttonState = new bool[button.Length];
    }

    private void Update()
    {
        // Override, or the drive range with a manual pump, always offers the mark; otherwise an
        // automatic pump is hidden.
        if (Override || (LevelManager.isDriveRange && !isAutoPump))
        {
            base.TargetGameMode = GameMode.Ego;
        }
        else
        {
            if (isAutoPump)
            {
                TargetGameMode = GameMode.none;
            }
            else
            {
                // A manual pump is offered only on the mission's target vehicle, only while no
                // tank pumping runs, and only once activation is allowed or the pump is already
                // open.
                base.TargetGameMode = (this._vehicle != Mission.TargetVehicle || Mission.Task_Tank_PumpingInProgress || (!this.pump.allowActivation && !this.pump.isOpen)) ? GameMode.none : GameMode.Ego;
            }
        }
    }

    public override void Draw()
    {
        if (isAutoPump)
        {
            buttonState[0] = !pump.isOpen;
            buttonState[1] = pump.isOpen;
        }
        else
        {
            buttonState[0] = !pump.isOpen && pump.allowActivation;
            // The hose button serves both directions: it takes a stowed, rolled-up hose from an
            // open, activatable pump, or it returns a hose that is both unrolled and taken.
            buttonState[1] = ((pump.isOpen && !pump.hoseTaken && !pump.hoseUnrolled && pump.allowActivation) || 
                (pump.hoseUnrolled && pump.hoseTaken));
            buttonState[2] = pump.isOpen && pump.hoseConnected && !pump.switchedOn && pump.allowActivation;
            buttonState[3] = pump.isOpen && !pump.hoseUnrolled;
        }
        if (!isAutoPump)
        {
            button[1] = !this.pump.hoseTaken ? LocManager.loc["actionmark.vehiclepump.takehose"] : LocManager.loc["actionmark.vehiclepump.puthose"];
            button[2] = !this.pump.switchedOn ? LocManager.loc["actionmark.vehiclepump.start"] : LocManager.loc["actionmark.vehiclepump.stop"];
        }
        this.result = DrawScreenAdvanced(LocManager.loc["actionmark.vehiclepump.title"], button, buttonState);
        if (isAutoPump)
        {
            if (this.result == 2)
            {
                this.pump.Open();
            }
            else if (this.result == 1)
            {
                this.pump.Close();
            }
        }
        else if (this.result == 4)
        {
            pump.Open();
        }
        else if (this.result == 3)
        {
            // Result 3 is the hose button and toggles on hoseTaken, just as its label does; result
            // 2 toggles the pump on switchedOn.
            if (this.pump.hoseTaken)
            {
                this.pump.PutHoseBack();
            }
            else
            {
                this.pump.TakeHose();
            }
        }
        else if (this.result == 2)
        {
            if (!this.pump.switchedOn)
            {
                this.pump.StartPump();
            }
            else
            {
                this.pump.StopPump();
            }
        }
        else if (this.result == 1)
        {
            this.pump.Close();
        }
    }
}
