// Stand-in for outside Unity packages that the game imports but does not use (Pathfinding, BezierSolution,
// VehicleBehaviour): only the namespaces must exist for the game's `using` lines to compile. A namespace
// with no type does not reach a referencing assembly, so each holds one internal marker class.
namespace Pathfinding { internal static class NamespaceMarker { } }
namespace BezierSolution { internal static class NamespaceMarker { } }
namespace VehicleBehaviour { internal static class NamespaceMarker { } }
