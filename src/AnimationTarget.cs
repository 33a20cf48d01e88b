using UnityEngine;

/// <summary>
/// Turns its object towards lookAt after the animation step, e.g. the handle of a pallet jack
/// towards the driver's hands while he pulls it. Without a target it stays as it is.
/// </summary>
[AddComponentMenu("Actor/Animation Target")]
public class AnimationTarget : MonoBehaviour
{
	/// <summary>
	/// The transform to face, or null for none.
	/// </summary>
	public Transform lookAt;

	void LateUpdate()
	{
		if (lookAt != null)
		{
			transform.LookAt(lookAt);
		}
	}
}
