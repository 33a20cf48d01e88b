using UnityEngine;

/// <summary>
/// A trigger zone of the level. When the player's truck or the actor the player controls enters it, the level
/// system reloads the areas around it: the ones listed in loadZones are loaded, the others are
/// removed. LevelManager collects the loaders under it; the one in use is switched off.
/// </summary>
[AddComponentMenu("Level/Components/Level Loader")]
public class LevelLoader : MonoBehaviour
{
	/// <summary>
	/// The ids of the areas to have loaded around this loader.
	/// </summary>
	public int[] loadZones;

	void OnTriggerEnter(Collider other)
	{
		if (LevelManager.loaders == null)
		{
			return;
		}
		if (other.gameObject == ActorPlayer.TruckGO || (Actor.Current != null && other.gameObject == Actor.Current.gameObject))
		{
			LevelSystem.CallRefresh(System.Array.IndexOf(LevelManager.loaders, this));
		}
	}
}
