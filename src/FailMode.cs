/// <summary>
/// Why a drive failed. none (0) means no failure; every reason has its own bit. The lower-case
/// name is the language key ("fail." + name).
/// </summary>
[System.Flags]
public enum FailMode
{
    none = 0,
    MissionTimeout = 1,
    MissionCargoCondition = 2,
    PoliceDrivetime = 4,
    PoliceIllegalCargo = 8,
    Water = 16,
    KeelOver = 32,
    Damage = 64,
    Fuel = 128
}
