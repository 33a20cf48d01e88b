/// <summary>
/// The kind of a cargo utility vehicle the driver can use at a dock.
/// </summary>
public enum CargoUtilityType
{
	Forklift,
	PalletJack
}
