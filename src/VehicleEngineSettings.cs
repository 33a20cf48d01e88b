/*
 * Inspector-tunable driving parameters for a vehicle, held as public fields with defaults; the
 * component has no logic of its own, so whatever reads it decides how mass, RPM limits, gear
 * tables, smoothing and suspension values are applied.
 */
using UnityEngine;

[AddComponentMenu("Vehicle/Engine Settings")]
public class VehicleEngineSettings : MonoBehaviour
{
	public bool middleAxisIsDummy;

	public float maxCornerAccel = 10f;

	public float maxBrakeAccel = 5f;

	public float mass = 15000f;

	public float drag = 0.3f;

	public float cogY = -1f;

	public float minRPM = 700f;

	public float maxRPM = 6000f;

	public float maxTorque = 3800f;

	public float shiftDownRPM = 2500f;

	public float shiftUpRPM = 4000f;

	/// <summary>
	/// Indexed in step with gearSpeeds: both hold six entries, and slot 0 is the only negative one
	/// in each.
	/// </summary>
	public float[] gearEngineRatios = new float[6] { -0.27f, 1f, 0.85f, 0.65f, 0.65f, 0.833f };

	public float[] gearSpeeds = new float[6] { -10f, 10f, 30f, 60f, 80f, 105f };

	public float finalDriveRatio = 3.4f;

	public float smoothStrenghtGas = 1f;

	public float smoothStrenghtBrake = 1f;

	public float smoothStrenghtSteer = 4f;

	public float steerReductionFactor = 1f;

	public float handlingTendency = 0.7f;

	public float suspensionDistance = 0.3f;

	public float springs = 1000f;

	public float dampers = 200f;

	public float wheelRadius = 0.3f;

	public float wheelWidth = 0.225f;
}
