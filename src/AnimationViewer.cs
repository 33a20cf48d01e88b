using UnityEngine;

/// <summary>
/// Attach this to any object that has an Animation component for easy animation testing.
/// </summary>

[AddComponentMenu("Debug/Animation Viewer")]
public class AnimationViewer : MonoBehaviour
{
	/// <summary>
	/// Draws one button per clip; pressing it cross-fades to that clip. Requires an Animation
	/// component on this object.
	/// </summary>
	void OnGUI ()
	{
		Rect rect = new Rect(5f, 5f, 512f, 512f);
		GUILayout.BeginArea(rect);
		foreach (AnimationState state in animation) if (GUILayout.Button(state.name)) animation.CrossFade(state.name);
		GUILayout.EndArea();
	}
}
