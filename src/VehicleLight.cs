/*
 * Turns a vehicle light mesh into a spinning beacon, a light source, or both. At Start, any Light
 * or Projector is moved onto an "_effect" child clone while the original keeps the mesh. When the
 * object's x and y scales match, a coroutine spins it by camera time and holds the child at the
 * parent's rotation. OnEnable and OnDisable restart the spin and toggle the child, gated by
 * isReady because OnEnable first runs before Start.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Vehicle/Light (single Object)")]
public class VehicleLight : MonoBehaviour
{
	public bool doRotate;

	private Light myLight;

	private Projector myProjector;

	private Transform myParent;

	private Transform myTransform;

	private Transform myEffect;

	private GameObject myEffectGo;

	private bool createSubObject;

	private bool isReady;

	public static LayerMask lightCulling = LayerManager.CreateInclusiveMask(Layers.LvlBuildings, Layers.DetailedBuilding, Layers.LvlProps, Layers.LvlTraffic, Layers.LvlVegetation, Layers.SrfConcrete, Layers.SrfGras, Layers.SrfStreets, Layers.SrfStreetsOverlay, Layers.AIPeople, Layers.AIVehicles, Layers.PlayerAll, Layers.PlayerDriver);

	public static LayerMask shineIgnore = LayerManager.CreateExclusiveMask(Layers.LvlBuildings, Layers.DetailedBuilding, Layers.LvlProps, Layers.LvlTraffic, Layers.SrfConcrete, Layers.SrfGras, Layers.SrfStreets, Layers.SrfStreetsOverlay, Layers.AIPeople, Layers.AIVehicles, Layers.PlayerAll, Layers.PlayerDriver, Layers.PlayerShader);

	private void Start()
	{
		myProjector = GetComponent<Projector>();
		myTransform = base.transform;
		myParent = myTransform.parent;
		base.gameObject.layer = 14;
		if ((UnityEngine.Object)base.light != (UnityEngine.Object)null)
		{
			myLight = base.light;
			base.light.cullingMask = (int)lightCulling;
			createSubObject = true;
		}
		if ((UnityEngine.Object)myProjector != (UnityEngine.Object)null)
		{
			myProjector.ignoreLayers = (int)shineIgnore;
			createSubObject = true;
		}
		// Equal x and y scale selects rotation; any doRotate value set in the Inspector is
		// overwritten here.
		doRotate = myTransform.localScale.x == myTransform.localScale.y;
		if (createSubObject)
		{
			// Spawned with the parent's rotation, so the object must have a parent whenever it
			// carries a Light or Projector.
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)base.gameObject, myTransform.position, myTransform.parent.rotation);
			((UnityEngine.Object)gameObject).name = ((UnityEngine.Object)base.gameObject).name + "_effect";
			gameObject.transform.parent = myTransform;
			UnityEngine.Object.DestroyImmediate((UnityEngine.Object)gameObject.renderer);
			UnityEngine.Object.DestroyImmediate((UnityEngine.Object)gameObject.GetComponent<MeshFilter>());
			// The clone's copy of this script is destroyed immediately, so its Start never runs
			// and it never clones again.
			UnityEngine.Object.DestroyImmediate((UnityEngine.Object)gameObject.GetComponent<VehicleLight>());
			// Removing the source components leaves only the clone emitting.
			UnityEngine.Object.DestroyImmediate((UnityEngine.Object)GetComponent<Light>());
			UnityEngine.Object.DestroyImmediate((UnityEngine.Object)GetComponent<Projector>());
			myLight = gameObject.GetComponent<Light>();
			if ((UnityEngine.Object)myLight != (UnityEngine.Object)null)
			{
				myLight.enabled = true;
			}
			myProjector = gameObject.GetComponent<Projector>();
			if ((UnityEngine.Object)myProjector != (UnityEngine.Object)null)
			{
				myProjector.enabled = true;
			}
			myEffect = gameObject.transform;
			myEffectGo = gameObject;
		}
		if (doRotate)
		{
			StartCoroutine(UpdateMe());
		}
		isReady = true;
	}

	private void OnEnable()
	{
		if (!isReady)
		{
			return;
		}
		StopAllCoroutines();
		if (createSubObject)
		{
			myEffectGo.active = true;
		}
		if (doRotate)
		{
			StartCoroutine(UpdateMe());
		}
	}

	private void OnDisable()
	{
		if (isReady)
		{
			StopAllCoroutines();
			if (createSubObject)
			{
				myEffectGo.active = false;
			}
		}
	}

	private IEnumerator UpdateMe()
	{
		// Ends for good once the game stops running; only a later OnEnable starts it again.
		while (StateMachine.GameRunning)
		{
			if (CameraControl.delta > 0f)
			{
				myTransform.RotateAround(myTransform.forward, CameraControl.delta * 0.5f);
				if (createSubObject)
				{
					// The child would inherit the spin; resetting it to the parent's rotation
					// keeps the light or projection pointing steadily.
					myEffect.rotation = myParent.rotation;
				}
			}
			yield return null;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(base.transform.position, Vector3.one * 0.05f);
	}
}
