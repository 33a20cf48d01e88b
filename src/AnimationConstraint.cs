using UnityEngine;

/// <summary>
/// While enabled, keeps the actor's feet (Actor.feet) from going below yLevel after the animation
/// step. The driver enables it while climbing into or out of the truck, with yLevel at the height
/// of the truck's entry marker.
/// </summary>
[AddComponentMenu("Actor/Animation Constraint")]
public class AnimationConstraint : MonoBehaviour
{
	/// <summary>
	/// The lowest world height of the feet.
	/// </summary>
	public float yLevel;

	private Actor actor;

	void LateUpdate()
	{
		if (actor == null)
		{
			actor = (Actor)GetComponent(typeof(Actor));
		}
		if (actor == null || actor.feet == null)
		{
			return;
		}

		Vector3 p = actor.feet.position;
		if (p.y < yLevel)
		{
			p.y = yLevel;
			actor.feet.position = p;
		}
	}
}
