/*
 * Ego-mode mark on a vehicle door that offers open and close at a range of 0.3. Each Draw sets
 * which of the two buttons is enabled from the door's isOpen state before drawing and acting on
 * the result.
 */
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Vehicle Door")]
public class ActionMark_VehicleDoor : ActionMark
{
    private Vehicle _vehicle;
    private Mechanics_Door _targetDoor;
    private static string[] _buttons;
    int result;

    /// <summary>
    /// Shared by all door marks and overwritten at the start of every Draw, so the initial values
    /// only matter before the first draw.
    /// </summary>
    static bool[] buttonState = new bool[]{
        true,
        false
    };

    static string[] buttons
    {
        get { if (_buttons == null) {_buttons = new string[]{LocManager.loc["actionmark.open"], LocManager.loc["actionmark.close"]};} return _buttons; }
    }

    void Start()
    {
        TargetGameMode = GameMode.Ego;
        Check = new EventCondition(CheckPlayer);
        Range = 0.3f;
        _vehicle = transform.parent.GetComponent<Vehicle>();
        _targetDoor = GetComponent<Mechanics_Door>();
        Initialize();
    }

    public override void Draw()
    {
        buttonState[0] = !_targetDoor.isOpen;
        buttonState[1] = _targetDoor.isOpen;

        result = DrawScreenAdvanced(LocManager.loc["actionmark.door.title"], buttons, buttonState);
        if (result == 2)
        {
            _targetDoor.Open();
        }
        else if (result == 1)
        {
            _targetDoor.Close();
        }
    }
}
