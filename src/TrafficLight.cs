/*
 * Cycles a traffic light through its states on a countdown inside a coroutine, and draws its lamp
 * meshes each frame while the camera is near. DoUpdate waits until StateMachine.GameRunning is
 * true and sets the first duration from the starting state. On each unpaused frame it then
 * subtracts Time.deltaTime, advances the state when the time runs out and draws the lamps.
 * lightsType, lightsPosition and lightsRotation are parallel arrays, read by the same index, and
 * must be filled before the game starts running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrafficLight
{
	#region Static Vars

	public const float ClipTrafficLightLights = 100;

	public static bool useAbroadStandard;

	#endregion

	public bool passantGo;

	public float elapsedStateTime;
	private float distance;

    private int lightCount;
	public Vector3 position, rotation;

	public TrafficLightState state = TrafficLightState.Green;

	// Visual
	public TrafficLightLightType[] lightsType;

	public Vector3[] lightsPosition, lightsRotation;

	public TrafficLight() { }

	/// <summary>
	/// Instantiate a new TrafficLight starting either red or yellow to green.
	/// </summary>
	/// <param name="pos"></param> <param name="rot"></param> <param name="isRed"></param>
	public TrafficLight(Vector3 pos, Vector3 rot, bool isRed)
	{
		position = pos;
		rotation = rot;

		if (isRed) state = TrafficLightState.Red;
		else state = TrafficLightState.YellowToGreen;
	}
    
    public static float maxGreenTime = 8f;
    public static float maxRedTime = 11f;
    public static float maxYellowTime = 3f;

	public IEnumerator DoUpdate()
	{
		while (!StateMachine.GameRunning) yield return new WaitForEndOfFrame();

		// Read once, so lightsType must be assigned by now, and any later change to its length is
		// not picked up.
		lightCount = lightsType.Length;

		switch (this.state)
		{
			case TrafficLightState.Off:
				break;
			case TrafficLightState.Green:
				elapsedStateTime = maxGreenTime;
				break;
			case TrafficLightState.YellowToRed:
				elapsedStateTime = maxYellowTime;
				break;
			case TrafficLightState.Red:
				elapsedStateTime = maxRedTime;
				break;
			case TrafficLightState.YellowToGreen:
				// The starting YellowToGreen phase lasts maxYellowTime / 3 = 1 second, while a
				// YellowToGreen phase reached later in the cycle lasts maxYellowTime / 2 = 1.5
				// seconds.
				elapsedStateTime = maxYellowTime / 3;
				break;
			default:
				elapsedStateTime = maxGreenTime;
				break;
		}

		while (StateMachine.GameRunning)
		{
			while (StateMachine.GamePaused) yield return null;
			
			// A red phase reached in the cycle lasts 11 + 2 = 13 seconds, so passantGo is true for
			// its first 10 seconds and false for the last 3.
			if(state == TrafficLightState.Red && elapsedStateTime > 3)
			{
				passantGo = true;
			}
			else
			{
				passantGo = false;
			}

			// Update State
			elapsedStateTime -= Time.deltaTime;
			if (elapsedStateTime <= 0)
			{
				// Steps to the next enum value. Any value without its own case falls to default,
				// which wraps the cycle back to Green.
				state++;

				switch (this.state)
				{
					case TrafficLightState.Off:
						break;
					case TrafficLightState.Green:
						elapsedStateTime = maxGreenTime;
						break;
					case TrafficLightState.YellowToRed:
						elapsedStateTime = maxYellowTime;
						break;
					case TrafficLightState.Red:
						// The red phase runs 2 seconds past maxRedTime.
						elapsedStateTime = maxRedTime + 2.0f;
						break;
					case TrafficLightState.YellowToGreen:
						elapsedStateTime = maxYellowTime / 2f;
						break;
					default:
						elapsedStateTime = maxGreenTime;
						this.state = TrafficLightState.Green;
						break;
				}
				Debug.Log("TrafficLight.DoUpdate() light at " + position + ": " + state);
			}

			distance = Vector3.Distance(position, CameraControl.position);
			// Lamps are drawn only within 100 units of the camera, but the state keeps counting
			// down at any distance.
			if (distance < ClipTrafficLightLights)
			{
				for (int i = 0; i < lightCount; i++)
				{
					if (lightsType[i] == TrafficLightLightType.MainGreen && state == TrafficLightState.Green)
					{
						Graphics.DrawMesh(TrafficManager.trafficlightMeshs[2], lightsPosition[i], Quaternion.Euler(lightsRotation[i]), TrafficManager.trafficlightMat, 0);
					}
					else if (lightsType[i] == TrafficLightLightType.MainRed
						&& (state == TrafficLightState.Red || (state == TrafficLightState.YellowToGreen && !useAbroadStandard)))
					{
						// The main red lamp also stays lit during YellowToGreen, together with
						// yellow, unless useAbroadStandard is set.
						Graphics.DrawMesh(TrafficManager.trafficlightMeshs[0], lightsPosition[i], Quaternion.Euler(lightsRotation[i]), TrafficManager.trafficlightMat, 0);
						continue;
					}
					else if (lightsType[i] == TrafficLightLightType.MainYellow
						&& (state == TrafficLightState.YellowToGreen || state == TrafficLightState.YellowToRed))
					{
						Graphics.DrawMesh(TrafficManager.trafficlightMeshs[1], lightsPosition[i], Quaternion.Euler(lightsRotation[i]), TrafficManager.trafficlightMat, 0);
						continue;
					}
					else if (lightsType[i] == TrafficLightLightType.FootRed)
					{
						// The pedestrian red lamp is lit in every state except Green, and the
						// pedestrian green lamp only in Green.
						if (state != TrafficLightState.Green)
						{
							Graphics.DrawMesh(TrafficManager.trafficlightMeshs[4], lightsPosition[i], Quaternion.Euler(lightsRotation[i]), TrafficManager.trafficlightMat, 0);
						}
					}
					else if (lightsType[i] == TrafficLightLightType.FootGreen)
					{
						if (state == TrafficLightState.Green)
						{
							Graphics.DrawMesh(TrafficManager.trafficlightMeshs[3], lightsPosition[i], Quaternion.Euler(lightsRotation[i]), TrafficManager.trafficlightMat, 0);
						}
					}
				}
			}

			// Resumes on the next frame, so the countdown advances once per rendered frame.
			yield return null;
		}
	}
}
