/// <summary>
/// The unit a good is counted in. The lower-case name is the language key of the unit
/// ("unit." + name), which CargoGood.ToString shows. Garbage goods get theirs from the can
/// type chosen in the garbage rules (GarbageGood.UnitForCanType).
/// </summary>
public enum CargoPackageUnit
{
	Pallet,
	Liter,
	Ton,
	TrashBagSmall,
	TrashBagLarge,
	TrashCanSmall,
	TrashCanLarge,
	TrashContainer
}
