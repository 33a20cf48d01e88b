/*
 * Draws a small green sphere at this object's position and, when at least four positions are
 * assigned, two lines joining positions 0–1 and 2–3.
 */
using UnityEngine;

[AddComponentMenu("Vehicle/Truck Steering Wheel Debug")]
public class TruckSteeringWheel_Debug : MonoBehaviour
{
    public Transform[] positions;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.01f);

        if (positions == null || positions.Length < 4)
            return;

        Gizmos.DrawLine(positions[0].position, positions[1].position);
        Gizmos.DrawLine(positions[2].position, positions[3].position);
    }

}
