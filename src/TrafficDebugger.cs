/*
 * Scene-view debug drawing that marks motorway spawn points for cars and for trucks. Each one gets
 * a red box and a line drawn from Actor.Position_2D.
 */
using UnityEngine;

[AddComponentMenu("Traffic System/Traffic Debugger")]
public class TrafficDebugger : MonoBehaviour
{
	void OnDrawGizmos()
	{
		// Draw all motorway origins.
		Gizmos.color = Color.red;

		for(int i = 0; i < TrafficManager.currentCarSpawnPoints.Count; i++) 
		{
			// Only spawn points whose street segment is a motorway are drawn; all others are
			// skipped.
			if(TrafficManager.currentCarSpawnPoints[i].StreetSegment.isMotorWay)
			{
				Vector3 pos = TrafficManager.currentCarSpawnPoints[i].position;
				// The box is 3 units wide and deep but only 1 unit tall.
				Vector3 size = new Vector3(3.0f, 1.0f, 3.0f);

				Gizmos.DrawCube(pos, size);

				Gizmos.DrawLine(Actor.Position_2D, TrafficManager.currentCarSpawnPoints[i].position);
			}
		}


		for(int i = 0; i < TrafficManager.currentTruckSpawnPoints.Count; i++) 
		{
			if(TrafficManager.currentTruckSpawnPoints[i].StreetSegment.isMotorWay)
			{
				Vector3 pos = TrafficManager.currentTruckSpawnPoints[i].position;
				Vector3 size = new Vector3(3.0f, 1.0f, 3.0f);
				
				Gizmos.DrawCube(pos, size);
				
				Gizmos.DrawLine(Actor.Position_2D, TrafficManager.currentTruckSpawnPoints[i].position);
			}
		}
	}
}
