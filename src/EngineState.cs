/// <summary>
/// The engine's main state. The order follows the way through the game (start, title menu,
/// office, driving), and Cheats compares the number: the console only opens from Game (3) on.
/// </summary>
public enum EngineState
{
    Starting,
    Menu,
    Admin,
    Game
}
