using UnityEngine;

/// <summary>
/// Adds angles to joints after the animation has posed them, the additive counterpart of
/// MultiplicativeJointOffset. The driver uses two of them to fit the arms to the cockpit (reach,
/// tilt and radius of the steering wheel).
/// </summary>
[AddComponentMenu("Actor/Additive Joint Offset")]
public class AdditiveJointOffset : MonoBehaviour
{
	/// <summary>
	/// The joints and their shares of the two angles.
	/// </summary>
	public JointOffset[] offsets;

	/// <summary>
	/// Degrees added along each joint's vertical share.
	/// </summary>
	public float angleVertical;

	/// <summary>
	/// Degrees added along each joint's horizontal share.
	/// </summary>
	public float angleHorizontal;

	void LateUpdate()
	{
		if (Time.deltaTime == 0 || offsets == null) return;
		foreach (JointOffset o in offsets)
		{
			if (o.target == null) continue;

			// Each euler component gets offset × angle added; e.g. horizontal.y = 0.5 and
			// angleHorizontal = 20 turn the joint 10 degrees further around y.
			o.target.localEulerAngles = o.target.localEulerAngles + o.horizontal * angleHorizontal + o.vertical * angleVertical;
		}
	}
}
