/// <summary>
/// Declares small enums for location kinds, input directions and log levels.
/// </summary>
public enum LocationType
{
    Unspecified,
    Depot,
    Logistics
}

public enum InputDirections
{
    Right,
	Left,
	Up,
	Down
}

public enum LogType
{
	Error,Info
}
