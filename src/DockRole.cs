/// <summary>
/// Whether goods are brought to a dock, taken from it, or both ("in", "out", "both" in the dock's
/// object name).
/// </summary>
public enum DockRole
{
	Incoming,
	Outgoing,
	Both
}
