/// <summary>
/// How StateMachine.EngineStart continues after the set-up; Normal (the default) goes to the
/// title menu, the others are start-ups for debugging.
/// </summary>
public enum EngineStartMode
{
    Normal,
    MissionEditor,
    CurrentSceneGame,
    CurrentSceneDebug,
    AdminMenu
}
