/// <summary>
/// Layer numbers by the names the camera code uses (CameraControl). They are plain ints because
/// the camera uses them as ints: as indices into the 32 layer cull distances and in int[] layer
/// masks. Where the meaning is the same as a member of the Layers enum, the value is that member's
/// number: Default, Players (PlayerAll), Vehicles (AIVehicles), NPC (AIPeople), Flares (FxFlare),
/// DecorProps (LvlProps, the props the truck hits), DecorPropsBig (LvlBuildings),
/// DecorProjectedSnow (Decal, projected decals), TSFRocks (LvlTraffic, which the vehicle collision
/// code treats as terrain), HUDbackground (GuiMap, the layer only the map camera draws) and
/// Pickups (MrkMission, the mission markers). The rest have no Layers member with that meaning
/// and take the free layer numbers 3, 6 and 7.
/// </summary>
public static class Layer
{
	public const int Default = (int)Layers.Default;
	public const int Players = (int)Layers.PlayerAll;
	public const int Vehicles = (int)Layers.AIVehicles;
	public const int NPC = (int)Layers.AIPeople;
	public const int Flares = (int)Layers.FxFlare;
	public const int Pickups = (int)Layers.MrkMission;
	public const int HUDbackground = (int)Layers.GuiMap;
	public const int DecorProps = (int)Layers.LvlProps;
	public const int DecorPropsBig = (int)Layers.LvlBuildings;
	public const int DecorProjectedSnow = (int)Layers.Decal;
	public const int TSFRocks = (int)Layers.LvlTraffic;
	/// <summary>
	/// Props of the far background, culled at three quarters of the view distance.
	/// </summary>
	public const int DecorProps75 = 3;
	/// <summary>
	/// Objects the main camera never draws (left out of its culling mask).
	/// </summary>
	public const int CameraBack = 6;
	/// <summary>
	/// Objects hidden from the main camera (left out of its culling mask).
	/// </summary>
	public const int ThirdPersonHidden = 7;
}
