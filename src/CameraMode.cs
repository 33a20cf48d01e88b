/// <summary>
/// Camera modes. The number is the slot in CameraControl.lookAtObjects (11 slots) and in the
/// saved angles (10 slots, so Cutscene comes last): Actor.SetupCamera puts the eye bone into the
/// first-person and cockpit slots (1, 3, 4, 5), the head into Walking3rd (2), the truck into Follow,
/// Top and Focus (6, 7, 8) and the truck's back marker into Back (9). Debug (0) has no target.
/// </summary>
public enum CameraMode
{
    Debug,
    Walking1st,
    Walking3rd,
    Orbital,
    Cockpit3rd,
    Cockpit1st,
    Follow,
    Top,
    Focus,
    Back,
    Cutscene
}
