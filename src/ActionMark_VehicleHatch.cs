/*
 * Ego-mode mark on a vehicle hatch with four buttons: open, lower, raise and close. Draw
 * recomputes which buttons are enabled each frame from HatchOpen and HatchLowered, then acts on
 * the returned result.
 */
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Vehicle Hatch")]
public class ActionMark_VehicleHatch : ActionMark
{
    private Mechanics_Hatch _targetHatch;
    private Vehicle _vehicle;
    private static string[] button;
    private int result;

    static bool[] buttonState = new bool[]{
        true,
        false,
        false,
        false
    };

    private void Start()
    {
        TargetGameMode = GameMode.Ego;
        Check = new EventCondition(CheckPlayer);
        Range = 0.3f;
        button = new string[] { LocManager.loc["actionmark.open"], LocManager.loc["actionmark.lower"], LocManager.loc["actionmark.raise"], LocManager.loc["actionmark.close"] };
        _vehicle = transform.parent.GetComponent<Vehicle>();
        _targetHatch = GetComponent<Mechanics_Hatch>();
        Initialize();
    }

    public override void Draw()
    {
        // Open is offered only while the hatch is shut, lower only while it is open and not
        // lowered, raise only while it is lowered, and close whenever it is open. The static array
        // is shared by all hatch marks.
        buttonState[0] = !_targetHatch.HatchOpen;
        buttonState[1] = _targetHatch.HatchOpen && !_targetHatch.HatchLowered;
        buttonState[2] = _targetHatch.HatchLowered;
        buttonState[3] = _targetHatch.HatchOpen;
        result = DrawScreenAdvanced(LocManager.loc["actionmark.hatch.title"], button, buttonState);
        // Result 4 calls Open and 3 calls OpenFull, while both 2 and 1 call Close.
        if (result == 4)
        {
            this._targetHatch.Open();
        }
        else if (result == 3)
        {
            this._targetHatch.OpenFull();
        }
        else if (result == 2)
        {
            this._targetHatch.Close();
        }
        else if (result == 1)
        {
            _targetHatch.Close();
        }
    }
}
