/// <summary>
/// Danger class of a good, after the classes of dangerous goods transport. The value indexes
/// GameplayLibrary.dangersigns, so the order is that of the sign textures: none, the empty
/// sign, then the classes in their numbering.
/// </summary>
public enum CargoGoodDangerclass
{
	none,
	Empty,
	Dangerclass1_Explosive,
	Dangerclass21_FlammableGas,
	Dangerclass22_NonFlammableGas,
	Dangerclass23_PoisonGas,
	Dangerclass3_FlammableLiquid,
	Dangerclass41_FlammableSolid,
	Dangerclass42_Combustable,
	Dangerclass43_DangerousWhenWet,
	Dangerclass51_Oxidizer,
	Dangerclass52_OrganicPeroxide,
	Dangerclass61_Poison,
	Dangerclass62_Infectious,
	Dangerclass7_Radioactive,
	Dangerclass8_Corrosive,
	Dangerclass9_OtherDangerousStuff
}
