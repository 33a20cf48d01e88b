using UnityEngine;

/// <summary>
/// Turns a chain of bones towards lookAtObject after the animation has posed them: for the actors
/// the torso, neck and head (first segment the torso), for a hand its arm. Each segment turns its
/// bone by at most maxAngle degrees, only by what the segments before it have not turned yet, and
/// follows the target at its own responsiveness. The whole turn fades in, up to maxEffect, while
/// use is set and fades out when it is not.
/// </summary>
[AddComponentMenu("Actor/Head Look Controller")]
public class HeadLookController : MonoBehaviour
{
	/// <summary>
	/// One bone of the chain and how it follows the target.
	/// </summary>
	[System.Serializable]
	public class BendingSegment
	{
		/// <summary>
		/// The bone turned by this segment.
		/// </summary>
		public Transform bone;

		/// <summary>
		/// How quickly the bone follows the target: the share of the remaining turn taken per
		/// second.
		/// </summary>
		public float responsiveness = 5;

		/// <summary>
		/// The largest turn of this bone, in degrees.
		/// </summary>
		public float maxAngle = 45;

		// The current turn, the bone's pose before it and the bone's rotation after it.
		internal Quaternion turn = Quaternion.identity;
		internal Quaternion posed = Quaternion.identity;
		internal Quaternion turned = Quaternion.identity;
	}

	/// <summary>
	/// The point looked at; the actors move it in front of the eyes every frame.
	/// </summary>
	public Transform lookAtObject;

	/// <summary>
	/// The bones of the chain, from the root (torso) outwards.
	/// </summary>
	public BendingSegment[] useSegments;

	/// <summary>
	/// Strength of the turn while in use, 0 to 1.
	/// </summary>
	public float maxEffect = 1;

	/// <summary>
	/// Whether the bones follow the target now; the turn fades when this changes.
	/// </summary>
	public bool use = true;

	private float effect;

	void LateUpdate()
	{
		if (Time.deltaTime == 0 || lookAtObject == null || useSegments == null)
		{
			return;
		}

		// Fades towards maxEffect while in use, and towards 0 otherwise, in about a second.
		effect = Mathf.MoveTowards(effect, use ? maxEffect : 0, Time.deltaTime);

		// The turn the segments before have made, in world space; the bones after them inherit it.
		Quaternion done = Quaternion.identity;
		foreach (BendingSegment s in useSegments)
		{
			if (s.bone == null)
			{
				continue;
			}

			// A bone that no animation has posed since the last frame still holds last frame's
			// turn; it is taken back first so the turn does not add up.
			if (s.bone.localRotation == s.turned)
			{
				s.bone.localRotation = s.posed;
			}
			s.posed = s.bone.localRotation;

			Vector3 direction = lookAtObject.position - s.bone.position;
			if (direction == Vector3.zero)
			{
				continue;
			}

			Quaternion wanted = Quaternion.FromToRotation(done * transform.forward, direction);
			wanted = Quaternion.RotateTowards(Quaternion.identity, wanted, s.maxAngle);
			s.turn = Quaternion.Slerp(s.turn, wanted, Mathf.Min(1f, s.responsiveness * Time.deltaTime));

			Quaternion applied = Quaternion.Slerp(Quaternion.identity, s.turn, effect);
			s.bone.rotation = applied * s.bone.rotation;
			s.turned = s.bone.localRotation;
			done = applied * done;
		}
	}
}
