/// <summary>
/// The input context a control belongs to. StateMachine.GameMode casts the GameMode number into
/// this enum, so each context keeps the number of the GameMode it serves: none gives Base, Ego,
/// Truck and Forklift give their namesakes.
/// </summary>
public enum ControlContext
{
    Base = 0,
    Ego = 1,
    Truck = 2,
    Forklift = 6
}
