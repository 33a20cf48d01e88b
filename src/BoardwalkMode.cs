/// <summary>
/// The kind of boardwalks an area has (LevelArea.boardwalks); None is the default.
/// </summary>
public enum BoardwalkMode
{
	None
}
