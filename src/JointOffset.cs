using UnityEngine;

/// <summary>
/// One joint moved by a joint offset component (MultiplicativeJointOffset, AdditiveJointOffset):
/// the joint and how much of the component's horizontal and vertical angle goes into each of its
/// local euler axes.
/// </summary>
[System.Serializable]
public class JointOffset
{
	/// <summary>
	/// The joint that is moved; entries without one are skipped.
	/// </summary>
	public Transform target;

	/// <summary>
	/// Share of the horizontal angle for each local euler axis.
	/// </summary>
	public Vector3 horizontal;

	/// <summary>
	/// Share of the vertical angle for each local euler axis.
	/// </summary>
	public Vector3 vertical;
}
