/// <summary>
/// The kind of a dock. Each kind has its own bit. The lower-case name is part of the dock's
/// object name (see Dock.GetName).
/// </summary>
[System.Flags]
public enum DockType
{
	Simple = 1,
	Cargo = 2,
	Silo = 4,
	Pump = 8,
	Depot = 16,
	Discount = 32,
	Tow = 64,
	Vehicle = 128,
	Virtual = 256,
	Hidden = 512,
	TankCluster = 1024,
	GarbageDump = 2048,
	GarbageContainer = 4096,
	GarbageCluster = 8192
}
