/*
 * Switches groups of light GameObjects on a truck, or on a vehicle towed by one, and keeps one
 * bool per group recording what RuntimeUtil.ToggleGroup returned. Start switches the groups off
 * and looks up the Truck and VehiclePhysics on the same object, while SetParent and UnsetParent
 * attach and detach a towed vehicle. While the parent truck has a driver, Update either copies
 * blinker, brake, reverse and head-light state from the truck's own lights (tow mode) or runs the
 * blinker timer with self-cancelling after a turn. The input coroutines first wait for the truck's
 * switch coroutine to finish, then flip the state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Vehicle/Lights")]
public class VehicleLights : MonoBehaviour
{
	// Settings
	public Truck parentTruck = null;
	public VehiclePhysics parentPhysics = null;
	public bool forTow = false;
	public GameObject[] frontLights;
	public GameObject[] fogLights;
	public GameObject[] farLights;
	public GameObject[] backLights;
	public GameObject[] leftBlinkers;
	public GameObject[] rightBlinkers;
	public GameObject[] brakeLights;
	public GameObject[] reverseLights;
	public GameObject[] positionLights;
	public GameObject[] warningLights;
	public GameObject[] interiorLights;
	[HideInInspector]
	public AudioSource soundSpeaker = null;
	
	// Internal
	[HideInInspector]
	public Side blinkerActiveSide = Side.None;
	[HideInInspector]
	public Side blinkerLockedToSide = Side.None;
	[HideInInspector]
	public float blinkerTimer = 0;
	[HideInInspector]
	public bool stateFront = false;
	[HideInInspector]
	public bool stateFog = false;
	[HideInInspector]
	public bool stateFar = false;
	[HideInInspector]
	public bool stateReverse = false;
	[HideInInspector]
	public bool stateBrake = false;
	[HideInInspector]
	public bool stateInterior = false;
	[HideInInspector]
	public bool stateBlinkerLeft = false;
	[HideInInspector]
	public bool stateBlinkerRight = false;
	bool lastBlinkerLeft = false;
	bool lastBlinkerRight = false;
	bool stateFrontBeforeFar = false;
	bool farIsHonk = false;
	[HideInInspector]
	public bool stateDashboard{ get { return stateFront || stateFar&&stateFrontBeforeFar || stateFar&&!farIsHonk; } }


	public bool BrakeLights
	{
		get { return stateBrake; }
		set
		{
			// The group is toggled only when the requested value differs, and the state takes
			// whatever ToggleGroup returns.
			if(stateBrake != value) stateBrake = RuntimeUtil.ToggleGroup(brakeLights, value);
		}
	}
	public bool ReverseLights
	{
		get { return stateReverse; }
		set
		{
			if(stateReverse != value) stateReverse = RuntimeUtil.ToggleGroup(reverseLights, value);
		}
	}

	void Start()
	{
		parentTruck = GetComponent<Truck>();
		// VehiclePhysics is looked up only when a Truck sits on the same object; without it Update
		// returns early until SetParent supplies both.
		if(parentTruck)
		{
			parentPhysics = GetComponent<VehiclePhysics>();
		}
		stateFront = RuntimeUtil.ToggleGroup(frontLights, false);
		stateFog = RuntimeUtil.ToggleGroup(fogLights, false);
		stateFar = RuntimeUtil.ToggleGroup(farLights, false);
		stateReverse = RuntimeUtil.ToggleGroup(reverseLights, false);
		stateBrake = RuntimeUtil.ToggleGroup(brakeLights, false);
		// Back, position and blinker groups have no state field of their own, so their result is
		// dropped.
		RuntimeUtil.ToggleGroup(backLights, false);
		stateInterior = RuntimeUtil.ToggleGroup(interiorLights, false);
		RuntimeUtil.ToggleGroup(positionLights, false);
		RuntimeUtil.ToggleGroup(leftBlinkers, false);
		RuntimeUtil.ToggleGroup(rightBlinkers, false);
		blinkerActiveSide = Side.None;
	}

	public void SetParent(Truck truck, bool tow)
	{
		parentTruck = truck;
		parentPhysics = truck.physics;
		forTow = tow;
	}
	
	public void UnsetParent()
	{
		parentTruck = null;
		parentPhysics = null;
		forTow = false;
		// Back, position and blinker groups are switched off so a detached vehicle does not keep
		// showing the last copied state.
		RuntimeUtil.ToggleGroup(positionLights, false);
		RuntimeUtil.ToggleGroup(backLights, false);
		RuntimeUtil.ToggleGroup(leftBlinkers, false);
		RuntimeUtil.ToggleGroup(rightBlinkers, false);
	}
	
	public void Remove()
	{
		if(frontLights != null) RuntimeUtil.DeleteGameobjects(frontLights);
		if(fogLights != null) RuntimeUtil.DeleteGameobjects(fogLights);
		if(farLights != null) RuntimeUtil.DeleteGameobjects(farLights);
		if(backLights != null) RuntimeUtil.DeleteGameobjects(backLights);
		if(brakeLights != null) RuntimeUtil.DeleteGameobjects(brakeLights);
		if(reverseLights != null) RuntimeUtil.DeleteGameobjects(reverseLights);
		if(interiorLights != null) RuntimeUtil.DeleteGameobjects(interiorLights);
		if(positionLights != null) RuntimeUtil.DeleteGameobjects(positionLights);
		if(leftBlinkers != null) RuntimeUtil.DeleteGameobjects(leftBlinkers);
		if(rightBlinkers != null) RuntimeUtil.DeleteGameobjects(rightBlinkers);
		// Each assigned group's objects are deleted first, then this component is destroyed at
		// once rather than at the end of the frame.
		DestroyImmediate(this);
	}
	
	void Update()
	{
		if(parentPhysics == null || parentTruck == null) return;
		if(!parentTruck.HasDriver) return;
		
		// The previous blinker states are recorded so the groups at the end of Update are toggled
		// only when a flash phase changes.
		lastBlinkerLeft = stateBlinkerLeft;
		lastBlinkerRight = stateBlinkerRight;
		
		if(forTow)
		{
			// Copying the truck's timer as well as its side keeps the towed vehicle's blinkers
			// flashing in step with the truck's.
			blinkerActiveSide = parentTruck.lights.blinkerActiveSide;
			blinkerTimer = parentTruck.lights.blinkerTimer;
			BrakeLights = parentTruck.lights.BrakeLights;
			ReverseLights = parentTruck.lights.ReverseLights;
			
			// Position and back lights follow the truck's dipped-or-far state and are toggled only
			// when that combined value changes.
			if((parentTruck.lights.stateFront || parentTruck.lights.stateFar) != stateFront)
			{
				stateFront = parentTruck.lights.stateFront || parentTruck.lights.stateFar;
				RuntimeUtil.ToggleGroup(positionLights, stateFront);
				RuntimeUtil.ToggleGroup(backLights, stateFront);
			}
		}
		else if(blinkerActiveSide != Side.None)
		{
			// Setup blinker initial time
			if(blinkerTimer < -0.4f) blinkerTimer = 0.4f;
			
			// Disable blinkers depending on the vehicle rotation
			if(blinkerActiveSide == Side.Left)
			{
				// The lock gives hysteresis: the turning power must first pass -0.5 to arm the
				// blinker, and only a later return above -0.2 cancels it, so a small steering
				// wobble neither arms nor cancels it.
				if(blinkerLockedToSide == Side.None)
				{
					if(parentPhysics.currentTurningPower < -0.5f)
					{
						blinkerLockedToSide = Side.Left;
					}
				}
				else if(blinkerLockedToSide == Side.Left)
				{
					if(parentPhysics.currentTurningPower > -0.2f)
					{
						blinkerActiveSide = Side.None;
						blinkerLockedToSide = Side.None;
						parentTruck.sounds.Blinker(false);
					}
				}
			}
			else if(blinkerActiveSide == Side.Right)
			{
				// Mirror of the left case with positive turning power; Side.Both is handled by
				// neither branch, so hazard blinkers never cancel themselves.
				if(blinkerLockedToSide == Side.None)
				{
					if(parentPhysics.currentTurningPower > 0.5f)
					{
						blinkerLockedToSide = Side.Right;
					}
				}
				else if(blinkerLockedToSide == Side.Right)
				{
					if(parentPhysics.currentTurningPower < 0.2f)
					{
						blinkerActiveSide = Side.None;
						blinkerLockedToSide = Side.None;
						parentTruck.sounds.Blinker(false);
					}
				}
			}
			
			// Timer
			blinkerTimer -= Time.deltaTime;
			
			// Sound
			if(soundSpeaker != null && !soundSpeaker.isPlaying) soundSpeaker.Play();
		}
		else if(soundSpeaker != null) soundSpeaker.Stop();
		
		// Side.Both lights both groups together during the lit phase of the timer.
		stateBlinkerLeft = blinkerTimer>0  &&  (blinkerActiveSide==Side.Left || blinkerActiveSide==Side.Both);
		stateBlinkerRight = blinkerTimer>0  &&  (blinkerActiveSide==Side.Right || blinkerActiveSide==Side.Both);
		if(lastBlinkerLeft!=stateBlinkerLeft) stateBlinkerLeft = RuntimeUtil.ToggleGroup(leftBlinkers, stateBlinkerLeft);
		if(lastBlinkerRight!=stateBlinkerRight) stateBlinkerRight = RuntimeUtil.ToggleGroup(rightBlinkers, stateBlinkerRight);
	}
	
	
	// -----------------------------------------------------------------------------------
	// Input
	// -----------------------------------------------------------------------------------
	
	public IEnumerator LightsToggle()
	{
		// The toggle waits for the truck's switch coroutine before the lights change.
		yield return StartCoroutine(parentTruck.SwitchLightRight());
		if(stateFront) LightsOff();
		else LightsOn();
	}
	
	public void LightsOn()
	{
		stateFront = RuntimeUtil.ToggleGroup(frontLights, true);
		stateFar = RuntimeUtil.ToggleGroup(farLights, false);
		RuntimeUtil.ToggleGroup(positionLights, true);
		RuntimeUtil.ToggleGroup(backLights, true);
	}
	
	public void LightsOff()
	{
		stateFront = RuntimeUtil.ToggleGroup(frontLights, false);
		stateFar = RuntimeUtil.ToggleGroup(farLights, false);
		RuntimeUtil.ToggleGroup(positionLights, false);
		RuntimeUtil.ToggleGroup(backLights, false);
		// Fog lights are switched off together with the main lights.
		if(stateFog) FoglightsOff();
	}
	
	
	public IEnumerator FarlightsToggle()
	{
		yield return StartCoroutine(parentTruck.SwitchLightLeft());
		if(stateFar) FarlightsOff(false);
		else FarlightsOn(false);
	}
	
	public IEnumerator FarlightsHonk()
	{
		// The flag keeps the brief honk flash from setting stateDashboard.
		farIsHonk = true;
		if(!stateFar) FarlightsOn(true);
		else yield break;
		// The far lights stay on for as long as the far-honk control is held, checked once per
		// frame.
		while(InputManager.GetExistingControlPressed("truck.lights.farhonk"))
			yield return null;
		if(stateFar) FarlightsOff(true);
		farIsHonk = false;
		yield break;
	}
	
	public void FarlightsOn(bool honk)
	{
		stateFar = RuntimeUtil.ToggleGroup(farLights, true);
		// The dipped-light state is saved so FarlightsOff can switch the dipped lights back on.
		stateFrontBeforeFar = stateFront;
		if(stateFront) stateFront = RuntimeUtil.ToggleGroup(frontLights, false);
		// A honk leaves the back lights alone, so a flash does not change the rear.
		if(!honk) RuntimeUtil.ToggleGroup(backLights, true);
	}
	
	public void FarlightsOff(bool honk)
	{
		stateFar = RuntimeUtil.ToggleGroup(farLights, false);
		if(stateFrontBeforeFar) stateFront = RuntimeUtil.ToggleGroup(frontLights, stateFrontBeforeFar);
		// Back lights follow the restored dipped-light state, off if the dipped lights were off
		// before the far lights came on.
		if(!honk) RuntimeUtil.ToggleGroup(backLights, stateFront);
	}
	
	
	public IEnumerator FoglightsToggle()
	{
		// Fog lights can only be switched on while dipped or far lights are on, but can always be
		// switched off.
		if(!stateFront && !stateFar && !stateFog) yield break;
		
		yield return StartCoroutine(parentTruck.SwitchLightRight());
		if(stateFog) FoglightsOff();
		else FoglightsOn();
	}
	
	public void FoglightsOn()
	{
		stateFog = RuntimeUtil.ToggleGroup(fogLights, true);
	}
	
	public void FoglightsOff()
	{
		stateFog = RuntimeUtil.ToggleGroup(fogLights, false);
	}
	
	
	public IEnumerator InteriorLightsToggle()
	{
		yield return StartCoroutine(parentTruck.SwitchLightRight());
		if(stateInterior) InteriorLightsOff();
		else InteriorLightsOn();
	}
	
	public void InteriorLightsOn()
	{
		stateInterior = RuntimeUtil.ToggleGroup(interiorLights, true);
	}
	
	public void InteriorLightsOff()
	{
		stateInterior = RuntimeUtil.ToggleGroup(interiorLights, false);
	}
	
	
	IEnumerator BlinkerToggle(Side side)
	{
		yield return StartCoroutine(parentTruck.SwitchBlinker(side));
		Debug.Log("BlinkerToggle() side " + side);
		
		// Choosing a different side replaces the current one and restarts the timer at 0.4 so the
		// new side lights at once; choosing the active side again cancels it.
		if(blinkerActiveSide != side)
		{
			blinkerActiveSide = side;
			blinkerTimer = 0.4f;
		}
		else
		{
			blinkerActiveSide = Side.None;
		}
		// Clearing the lock rearms the turn-based self-cancel for the new side.
		blinkerLockedToSide = Side.None;
		parentTruck.sounds.Blinker((blinkerActiveSide != Side.None));
	}
	
	public void BlinkerLeftToggle()
	{
		StartCoroutine(BlinkerToggle(Side.Left));
	}
	
	public void BlinkerRightToggle()
	{
		StartCoroutine(BlinkerToggle(Side.Right));
	}
	
	public void WarnBlinkerToggle()
	{
		StartCoroutine(BlinkerToggle(Side.Both));
	}
}
