/*
 * Prepares an NPC bus at start: its layer, its shadow and ads by settings and chance, a random
 * route number and a localized line name on its signs, then the update coroutine.
 */
using UnityEngine;

[AddComponentMenu("Vehicle/NPC Bus")]
public class VehicleBus_NPC : VehicleCar_NPC

{
	public bool 					Bus_HasAds;
	public int 						Bus_Model = 1;
	private bool 					started;

	public GameObject[]				Bus_Ads;
	public GameObject[]				Bus_MatricesName;
	public GameObject[]				Bus_MatricesNumber;
	public Transform				Bus_FrontMarker;

	void OnEnable()
	{
		// DoUpdate restarts on re-enable only after Start has initialised the bus; the first run
		// is launched from Start.
		StopAllCoroutines();

		if(started)
			StartCoroutine(DoUpdate());
	}
	void Awake()
	{

		myTransform = transform;
	}
	void Start ()

	{
		gameObject.layer = (int)Layers.AIVehicles; // Layer NPC для этого юнита


		floor_offset = markerFloor.transform.localPosition.y;
		parked = false;

		myLightStep = Random.value * 0.5f;

		if (Shadow != null)
		{
			if ((int)SettingsManager.Settings.shadows < 3)
				DestroyImmediate(Shadow.gameObject);
			else
				Shadow.gameObject.layer = 14;
		}

		// && binds first, so ads go when the bus has none, or on a coin flip when the array is
		// non-empty.
		if(!Bus_HasAds || Random.value < 0.5f && Bus_Ads.Length > 0)
		{
			foreach(var a in Bus_Ads)

			{
				DestroyImmediate(a);
			}

		}

		// Integer Random.Range excludes its top value, so the route number is 1 to 4.
		int number = Random.Range(1,5);

		if(Bus_MatricesNumber.Length > 0)
		{
			foreach(var t in Bus_MatricesNumber)
			{

				((TextMesh)t.GetComponent(typeof(TextMesh))).text = number.ToString();

			}
		}

		if(Bus_MatricesName.Length > 0)
		{
			foreach(var t in Bus_MatricesName)
			{

				((TextMesh)t.GetComponent(typeof(TextMesh))).text = LocManager.loc["bus_matrix_line"];

			}
		}

		IniLights();
		aiControl = (AI_Utility_Control)GetComponent(typeof(AI_Utility_Control));

		started = true;
		StartCoroutine(DoUpdate());
	}

}
