/*
 * Editor-time placement helper that can give an object a one-time random yaw, drop it onto the
 * ground layers with a downward raycast, and tilt it to the surface normal. Outside the editor it
 * removes itself in Start. Awake runs before Start, so a pending random rotation is still applied
 * in builds before the component goes.
 */
using UnityEngine;

[AddComponentMenu("Level/Object Components/Modifier")]
public class LevelObjectModifier : MonoBehaviour
{
	public static LayerMask GroundLayers = LayerManager.CreateInclusiveMask(new int[] { 23, 10, 24 });

	public bool height_adjustment;

	public bool normal_adjustment;

	public float floor_offset;

	public bool random_rotation;

	public bool noHeightOffset;

	protected InstanceHook hook;

	public bool doUpdate = true;

	private void Start()
	{
		if (!Application.isEditor)
		{
			Object.DestroyImmediate(this);
		}
	}

	private void Awake()
	{
		if (random_rotation)
		{
			Rotate();
		}
	}

	public void Rotate()
	{
		base.transform.rotation = Quaternion.AngleAxis(Random.value * 360f, Vector3.up);
		// Clearing the flag makes the rotation one-shot, so Update does not re-roll it every
		// frame.
		random_rotation = false;
	}

	private void Update()
	{
		if (random_rotation)
		{
			Rotate();
		}
		if (height_adjustment)
		{
			AdjustHeight();
		}
	}

	public void AdjustHeight()
	{
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 position = base.transform.position;
		// The ray starts at y=50 and reaches 100 units down, so it only finds ground between y=50
		// and y=-50.
		position.y = 50f;
		if (Physics.Raycast(position, Vector3.down, out hitInfo, 100f, (int)GroundLayers))
		{
			if (!noHeightOffset)
			{
				if (base.renderer != null)
				{
					// Adding the distance from the pivot to the bottom of the bounds puts the
					// lowest point, not the pivot, on the hit. For example, a hit at y=2 with the
					// bounds 1 unit below the pivot and an offset of 0.1 gives y=3.1.
					position.y = hitInfo.point.y + Mathf.Abs(base.renderer.bounds.min.y - base.transform.position.y) + floor_offset;
				}
				else
				{
					position.y = hitInfo.point.y + floor_offset;
				}
			}
			else
			{
				position.y = hitInfo.point.y;
			}
			base.transform.position = position;
			if (normal_adjustment)
			{
				base.transform.rotation = Quaternion.FromToRotation(base.transform.up, hitInfo.normal) * base.transform.rotation;
			}
		}
		if (!doUpdate)
		{
			height_adjustment = false;
		}
		// The component disables itself after one attempt, whether or not the ray hit. When
		// doUpdate is false the height flag is also cleared, so re-enabling it won't adjust the
		// height again.
		base.enabled = false;
	}
}
