/// <summary>
/// The part of the city an area belongs to (LevelArea.cityArea); None is the default.
/// </summary>
public enum CityArea
{
	None
}
