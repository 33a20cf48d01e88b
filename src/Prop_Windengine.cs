/*
 * Spins the propellor about its local z every frame and eases this transform's yaw toward angle,
 * keeping its x and z tilt.
 */
using UnityEngine;

[AddComponentMenu("Level/Props/Windengine")]
public class Prop_Windengine : MonoBehaviour
{
	public Transform propellor;

	public float speed = 5f;

	public float turnSpeed = 0.1f;

	public float angle = 155f;

	private Transform my;

	private void Start()
	{
		my = base.transform;
	}

	private void Update()
	{
		propellor.RotateAroundLocal(Vector3.forward, Time.deltaTime * speed);
		// A Lerp factor of deltaTime*turnSpeed gives slow easing; at 0.1 and 60 fps it closes
		// about 0.17% of the gap each frame.
		my.eulerAngles = Vector3.Lerp(my.eulerAngles, new Vector3(my.eulerAngles.x, angle, my.eulerAngles.z), Time.deltaTime * turnSpeed);
	}
}
