/*
 * Component for a waiting spot that holds a seat type, an occupancy flag, an optional link to
 * another node, and a WaitingPoint found lazily. Copy transfers its plain settings onto another
 * node.
 */
using UnityEngine;

[AddComponentMenu("Traffic System/Waiting Point Node")]

public class WaitingPointNode : MonoBehaviour {

	/// <summary>
	/// Values start at 1, so an unset field's default of 0 matches no named member.
	/// </summary>
	public enum seat_type {
		SpotSit = 1,
		SpotStand = 2,
		SpotExit = 3,
		SpotPath = 4
	};
	
	public bool isBuilt;
	public Vector3 position;
	public Vector3 rotation;
	public bool aiEnabled;
    	

	
	private WaitingPoint _waitingPoint;
	public WaitingPoint WaitingPoint1
	{
		get 
		{
			// The WaitingPoint is looked up once and cached. A node that is not built takes it
			// from its parent, and a built node takes it from its own object. A null result is
			// looked up again on the next access.
			if (_waitingPoint == null)
			{
				if (!isBuilt) 
					_waitingPoint = transform.parent.GetComponent(typeof(WaitingPoint)) as WaitingPoint;
				else
					_waitingPoint = transform.GetComponent(typeof(WaitingPoint)) as WaitingPoint;
			}
			return _waitingPoint;
		}
	}
	public int transferID = -1;
	public WaitingPointNode path;
	
	private WaypointRuntime _transfer;
	public WaypointRuntime Transfer
	{
		get 
		{
			if (_transfer == null && transferID < 0) return null;
			return _transfer;
		}
	}
	
	public seat_type seattype;
	public bool occupied;
	
	
	/// <summary>
	/// Only settings are copied. aiEnabled and the cached references are not copied, and path is
	/// shared rather than duplicated.
	/// </summary>
	public static void Copy(WaitingPointNode source, WaitingPointNode target)
	{
		target.isBuilt = source.isBuilt;
		target.position = source.position;
		target.rotation = source.rotation;
		target.path = source.path;
		target.transferID = source.transferID;
		target.seattype = source.seattype;
		target.occupied = source.occupied;
	}
	
}
