/*
 * Keeps an object snapped to the ground in the editor outside play mode, every frame while
 * doUpdate is set. In play mode or in builds it destroys itself in Start and never assigns t.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Level/Object Components/Place On Ground")]
public class LevelObjectPlaceOnGround : MonoBehaviour
{
	public float floor_offset;

	public LayerMask ground;

	public bool doUpdate;

	private Transform t;

	private void Start()
	{
		if (!Application.isEditor || Application.isPlaying)
		{
			Object.DestroyImmediate(this);
			return;
		}
		t = base.transform;
	}

	private void Update()
	{
		if (!doUpdate)
		{
			return;
		}
		if (t == null)
		{
			return;
		}
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 position = t.position;
		// Casting from y=100 over 200 units covers ground from y=100 down to y=-100.
		position.y = 100f;
		if (Physics.Raycast(position, Vector3.down, out hitInfo, 200f, (int)ground))
		{
			if (base.renderer != null)
			{
				position.y = hitInfo.point.y + Mathf.Abs(base.renderer.bounds.min.y - t.position.y) + floor_offset;
			}
			else
			{
				position.y = hitInfo.point.y + floor_offset;
			}
			t.position = position;
		}
	}
}
