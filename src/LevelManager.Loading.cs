using System.Collections;
using UnityEngine;

public partial class LevelManager
{
	/// <summary>
	/// Sets the loading step shown by the loading screen (UILoading reads loadingProgress
	/// against loadingMaximum).
	/// </summary>
	static void setLoadProgress(int progress)
	{
		loadingProgress = progress;
		Debug.Log("LevelManager.setLoadProgress() " + progress);
	}

	/// <summary>
	/// Collects the level loaders placed under the level manager into loaders.
	/// </summary>
	IEnumerator create_LevelLoaders()
	{
		loaders = GetComponentsInChildren<LevelLoader>(true);
		Debug.Log("LevelManager.create_LevelLoaders() loaders: " + loaders.Length);
		yield return null;
	}
}
