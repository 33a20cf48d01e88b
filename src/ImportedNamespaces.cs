// Namespaces of the game itself that some files import (LODManager.cs, IntroHandler.cs,
// StateTransitions.cs) without using anything from them; they only need to exist.
namespace Utils { }
namespace Assets.Standard_Assets.Scripts.Engine.System { }
