/*
 * Per-wheel physics state: collider, graphics, steering and drive flags, original pose, axle
 * angles, and the last skid mark index, which starts at -1.
 */
using BezierSolution;
using UnityEngine;

public class VehiclePhysicsWheelData
{
	public float rotation;
	public WheelCollider coll;
	public Transform graphic;
	public Transform secondaryGraphic;
	public float maxSteerAngle;
	public bool powered;
	public bool handbraked;
	public Quaternion originalRotation;
	public Vector3 rotationAxis;
	public Vector3 originalPosition;
	public float radius;
	public Transform axle;
	public float currentAxleAngle;
	public float lastAxleAngle;
	public int lastSkidMark = -1;
}
