/*
 * A Unity component for a stop where passengers wait. It holds three arrays of seat nodes
 * (waiting, entering, exiting) and picks free or nearest nodes from them for passengers getting on
 * and off. It also links each exit node to the nearest path node, spawns waiting passengers when
 * the stop is activated, and hides its sign text once the player is farther away than
 * clipDistance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("Traffic System/Waiting Point")]
public class WaitingPoint 
:
	MonoBehaviour
{
	/// <summary>
	/// Shared by every stop; DoUpdate compares each stop's distance to the player against it.
	/// </summary>
	static public float clipDistance = 100f;

	public Vector3 markerPosition;
	public float markerRotation;
	public WaitingPointNode[ ] passantNodes;
	public WaitingPointNode[ ] enterNodes;
	public WaitingPointNode[ ] exitNodes;

	[System.NonSerialized]public Transform myTransform;

	public WaitingPointType waitingPointType;
	public string locID;
	public int stopID;
	public bool isBuilt;
	public bool isCounterpartChild;

	public WaitingPoint Counterpart;
	public int passantsReadyToExit;
	public int passantsWaiting;
	public GameObject attachedObject;
	public bool isReady;
	public float distance;


	private bool _clipped;
	private TextMesh text;
	/// <summary>
	/// The setter keeps the sign text in step, so setting clipped to true hides the TextMesh; with
	/// no TextMesh only the flag changes.
	/// </summary>
	public bool clipped 
	{
		set 
		{
			_clipped = value;
			if(text != null)
				text.active = !_clipped;
		}
		get { return _clipped; }
	}



	// Returns the first free node for the passant to go to.
	public WaitingPointNode FindFreeNode( )
	{
		// Skips occupied nodes and SpotExit nodes and returns the earliest one left in array
		// order, or null when all are taken.
		for( int i = 0; i < passantNodes.Length; i++)
		{
			if( passantNodes[i].occupied 
			   == true || 
			   passantNodes[i].seattype == WaitingPointNode.seat_type.SpotExit )
				continue;
			return passantNodes[i];
		}
		return null;
	}


	// Returns the closest free node.
	public WaitingPointNode FindFreeNodeToGetOut(Transform pos) 
	{
		WaitingPointNode returnvalue = null;

		for(int i = 0; i < passantNodes.Length; i++)
		{
			if( passantNodes[i].occupied 
			   == true || 
			   passantNodes[i].seattype == WaitingPointNode.seat_type.SpotExit ) 
				continue;
			
			if(returnvalue == null)
			{
				returnvalue = passantNodes[i];
			}else 
			if(Vector3.Distance(passantNodes[i].position, pos.position) < Vector3.Distance(pos.position, returnvalue.position)) 
			{
				returnvalue = passantNodes[i];
			}
		}
		if(returnvalue == null) 
		{
			Debug.LogError("Bus Node: Get in, no node found");
		}
		
		return returnvalue;
	}


	// Find an empty exit node
	public WaitingPointNode FindFreeNodeToExit(Transform pos) 
	{
		WaitingPointNode returnvalue = null;
		
		// Chooses among every exit node by distance alone, without checking occupied; it logs an
		// error only when exitNodes is empty.
		for(int i = 0; i < exitNodes.Length; i++)
		{
			if(returnvalue == null) 
			{
				returnvalue = exitNodes[i];
			}else if(Vector3.Distance(exitNodes[i].position, pos.position) < Vector3.Distance(pos.position, returnvalue.position)) 
			{
				returnvalue = exitNodes[i];
			}
		}
		
		if(returnvalue == null) 
		{
			Debug.LogError("Stop Node: exit, no node found",this.gameObject);
		}
		
		return returnvalue;
	}
	

	
	/// <summary>
	/// Same nearest-exit-node search as FindFreeNodeToExit, but returns null silently when
	/// exitNodes is empty.
	/// </summary>
	public WaitingPointNode FindClosestNode( Transform pos ) 
	{
		WaitingPointNode returnvalue = null;
		
		for(int i = 0; i < exitNodes.Length; i++)
		{
			if( returnvalue == null ) 
			{
				returnvalue = exitNodes[i];
			}else 
			if( Vector3.Distance( exitNodes[ i ].position, pos.position ) < Vector3.Distance( pos.position, returnvalue.position )) 
			{
				returnvalue = exitNodes[i];
			}
		}

		return returnvalue;
	}


	// True when there are free nodes
	public bool HasFreeNodes 
	{
		// Relies on the passantsWaiting counter, not on the nodes' occupied flags; SetActive
		// resets the counter to zero.
		get{ return passantsWaiting < passantNodes.Length; }
	}


	static int currentLocID = 1;
	string debugMessage = "";

	public void ConnectExitNodes()
	{
		// Find the bus node and connect it to the path
		Component[ ] components = GetComponents(typeof(WaitingPointNode));

		foreach( WaitingPointNode waitingPointNode in exitNodes) 
		{
			// An exit node's existing path is overwritten by the first SpotPath candidate closer
			// than 1000 units, then by any closer one.
			float closestNodeDistance = 1000f;
			WaitingPointNode tempNode = null;
			foreach(Component element in components) 
			{
				tempNode = (WaitingPointNode)element;
				
				if(tempNode == null)
				{
					Debug.LogError("Empty Node in Stop", this.gameObject );
					continue;
				}
				
				// Only SpotPath nodes on this same GameObject can become an exit node's path.
				if(tempNode.seattype != WaitingPointNode.seat_type.SpotPath )
					continue;
				
				float tempDistance = Vector3.Distance(waitingPointNode.position, tempNode.position);
				if(waitingPointNode.path == null) 
				{
					waitingPointNode.path = tempNode;
					closestNodeDistance = tempDistance;
				}else if(tempDistance < closestNodeDistance) 
				{
					waitingPointNode.path = tempNode;
					closestNodeDistance = tempDistance;
				}
			}
		}
	}
	

	public void SetPeople( int count )
	{
		// Caps the spawn count at the number of waiting nodes, so asking for 12 with 10 nodes
		// spawns 10.
		count = Mathf.Clamp( count, 0, passantNodes.Length );
		for( int i = 0; i < count; i++) 
		{
			GameObject newguy = (GameObject)Instantiate( TrafficManager.NewPassant, transform.position, transform.rotation );
			ActorPassant passant = (ActorPassant)(newguy.GetComponent( typeof( ActorPassant ) ) );
			newguy.name = "AI_Passant_waiting";
			if( passant == null ) 
			{
				DestroyImmediate( newguy );
				// Stops spawning at the first prefab lacking ActorPassant, although the log below
				// still reports the clamped count.
				return;
			}
		}
		Debug.Log("WaitingPoint.SetPeople() " + count + " people wait at " + name);
	}


	public void SetActive( bool createPeople) 
	{
		// Ends any running coroutines and resets the counters so a reused stop starts empty.
		StopAllCoroutines();
		gameObject.active = true;
		clipped = false;
		passantsWaiting = 0;
		passantsReadyToExit = 0;

		foreach( WaitingPointNode exitNode in exitNodes ) 
		{
			exitNode.aiEnabled = true;
		}
		
		if( createPeople)
		{
			if( Gameplay.IsNightTime )
				SetPeople( Random.Range( 1, 6 ) );
			else 
				SetPeople( Random.Range( 3, passantNodes.Length - 4 ) );
		}
	}


	// Set up the location translation
	private void Start()
	{
		text = GetComponentInChildren<TextMesh>();

		if( text != null) 
		{
			text.gameObject.layer = 26;

			// The static counter gives each stop the next sign key in the order their Start
			// methods run, wrapping from 170 back to 1.
			text.text = LocManager.loc["busstop_" + currentLocID.ToString() ];
			Debug.Log("WaitingPoint.Start() the sign of " + name + " reads " + text.text);
			currentLocID++;
			if(currentLocID > 170) 
			{
				currentLocID = 1;
			}
		}

		DestroyImmediate(this);
		return;
	}
	

	IEnumerator DoUpdate() 
	{
		while(StateMachine.GameRunning ) 
		{
			while(StateMachine.GamePaused ) 
			{
				yield return null;
			}
			
			// The loop updates distance and clipped once per frame and skips both while the game
			// is paused.
			distance = Vector3.Distance(myTransform.position, Actor.Position_2D);
			clipped = distance > clipDistance;

			yield return null;
		}
	}


	// Save the transform once
	private void Awake() 
	{
		myTransform = transform;
	}
	

}
