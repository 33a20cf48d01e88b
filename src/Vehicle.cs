/*
 * Base component holding the state shared by vehicle types: identity and type, links to lights,
 * physics, sounds and the hangar entry, the position markers, lists of mechanics and driving
 * locks, the entry marker and the current driver. TruckTow derives from it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Vehicle/Basic Vehicle")]
public class Vehicle : MonoBehaviour
{
    [HideInInspector]
    public int createdInArea;

    [HideInInspector]
    public bool isInitialized;

    public VehicleType vehicleType; 

    [HideInInspector]
    public bool isTow;

    [HideInInspector]
    public VehicleLights lights;

    [HideInInspector]
    public VehicleDetails detailLevel;

    [HideInInspector]
    public VehiclePhysics physics;

    public VehicleHangarEntry hangarVehicle;

    [HideInInspector]
    public VehicleDefinition definition;

    public Transform markerFront;
    public Transform markerFloor;
    public Transform markerBack;
    public Transform markerTow;

    public Projector shadow;

    [HideInInspector]
    public VehicleSoundSet sounds;

    public VehicleMechanic loadingMechanic;

    [HideInInspector]
    public ArrayList LockDriving;

    public ActionMark[] ActionMarks;

    [HideInInspector]
    public ArrayList Mechanics;

    /// <summary>
    /// hinzufügen ohne Vorhandensein  Überprüfung
    /// </summary>
    public void AddMechanics(VehicleMechanic mech)
    {
        if (Mechanics == null)
        {
            Mechanics = new ArrayList();
        }
        Mechanics.Add(mech);
    }



    public ActionMark_VehicleEntry EntryMarker;

    [HideInInspector]
    public ActorPlayer driver;

    /// <summary>
    /// True whenever a driver is assigned.
    /// </summary>
    public bool HasDriver
    {
        get
        {
            return driver != null;
        }
    }
}
