/// <summary>
/// The kind of a good; it says which docks and holds take it. Each kind has its own bit. The
/// lower-case name is used for the good's icon ("bulk") and the language key ("cargo.type.bulk").
/// Fluid, Gas and Silo goods are measured by volume, the others by items.
/// </summary>
[System.Flags]
public enum CargoGoodClass
{
	Bulk = 1,
	Pallet = 2,
	Fluid = 4,
	Gas = 8,
	Silo = 16,
	SemiTow = 32,
	Trash = 64,
	TrashContainer = 128,
	Other = 256
}
