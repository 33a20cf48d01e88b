/// <summary>
/// What the actor carries. The value indexes the six-entry walk and idle animation tables of
/// Actor (anims_Walk, anims_Idle): 0 plain walk, 1 the hose clips, 5 the pallet jack clips; the
/// trash can slot (2) is filled by SetCarryModeAnims, and slots 3 and 4 keep the plain walk.
/// </summary>
public enum Carrying
{
	nothing = 0,
	Hose = 1,
	Trashcan = 2,
	PalletJack = 5
}
