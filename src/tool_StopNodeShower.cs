/*
 * Editor gizmo drawer that marks a WaitingPointNode's spot with a blue forward line plus a
 * vertical line whose height shows the seat type. It shows an error icon until the node is found.
 */
using UnityEngine;

[AddComponentMenu("Traffic System/Tools/StopNode Viewer")]
public class tool_StopNodeShower : MonoBehaviour {

	WaitingPointNode node;
	
	void OnDrawGizmos()
	{
		if (node != null)
		{
			Gizmos.DrawIcon(transform.position, "GameObject.png");
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, transform.position + transform.forward);
			// Sit draws a 1-unit line and stand a 2-unit line. Other types get only the forward
			// line.
			if (node.seattype == WaitingPointNode.seat_type.SpotSit)
				Gizmos.DrawLine(transform.position, new Vector3(transform.position.x, transform.position.y+1, transform.position.z) );
			if (node.seattype == WaitingPointNode.seat_type.SpotStand)
				Gizmos.DrawLine(transform.position, new Vector3(transform.position.x, transform.position.y+2, transform.position.z) );
		}
		else
		{
			// The node is fetched from this object during this draw, so the correct gizmo appears
			// from the next draw on.
			Gizmos.DrawIcon(transform.position, "error.tiff");
			node = gameObject.GetComponent(typeof(WaitingPointNode)) as WaitingPointNode;
		}
	}

}
