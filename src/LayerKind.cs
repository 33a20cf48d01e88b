/// <summary>
/// The ground layers the level clusters (LineCluster, AreaCluster) cast their placing rays
/// against. They point at the three surface layers of the Layers enum, the same set the
/// pedestrians use as their level mask (10, 23, 24).
/// </summary>
public static class LayerKind
{
	/// <summary>
	/// Concrete surfaces such as sidewalks and squares.
	/// </summary>
	public const Layers WalkableRayCast = Layers.SrfConcrete;
	/// <summary>
	/// Street surfaces.
	/// </summary>
	public const Layers SlidableRayCast = Layers.SrfStreets;
	/// <summary>
	/// Grass and terrain surfaces.
	/// </summary>
	public const Layers HillRayCast = Layers.SrfGras;
}
