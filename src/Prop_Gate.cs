/*
 * Slides a gate along local x between its starting position and open.x as the player's truck, tow
 * truck or actor enters or leaves the trigger. A counter turns pairs of enter and exit events into
 * needsToOpen, and the Open and Close coroutines move the gate each frame while playing a sound.
 * UpdateMe stores the start position, enlarges the box and, while the game runs, spins an optional
 * light whenever the gate is away from its closed x. Open only moves while current.x is greater
 * than open.x, so the gate opens toward smaller x.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Level/Props/Gate")]
public class Prop_Gate : MonoBehaviour
{
	private Vector3 original;

	public Vector3 open;

	/// <summary>
	/// Set to triggerCount &gt; 0; Close checks it every frame so it can switch to Open partway
	/// through.
	/// </summary>
	private bool needsToOpen;

	private bool isOpen;

	private Transform my;

	public Transform gate;

	public Transform light;

	private GameObject lightGO;

	private Vector3 originalLight;

	private BoxCollider box;

	private AudioSource audio;

	private Vector3 current;

	private Vector3 check1;

	private Vector3 check2;

	/// <summary>
	/// Static, so every gate shares it; UpdateMe sets it to 0.085 units per second.
	/// </summary>
	private static float speed;

	private float distance;

	private bool action;

	private int triggerCount;

	private void Start()
	{
		audio = base.gameObject.AddComponent<AudioSource>();
		audio.rolloffFactor = 0.25f;
		if (Application.isEditor)
		{
			speed *= 20f;
		}
		StartCoroutine(UpdateMe());
	}

	private void OnEnable()
	{
		// audio is null until Start runs, so enabling the gate earlier does nothing here, and
		// Start launches the coroutine instead.
		if (audio == null)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine(UpdateMe());
	}

	private IEnumerator UpdateMe()
	{
		my = base.transform;
		original = gate.localPosition;
		current = original;
		box = GetComponent<BoxCollider>();
		// Enlarges the trigger, doubling y and multiplying z by 1.5; for example, 4x2x6 becomes
		// 4x4x9.
		box.size = new Vector3(box.size.x, box.size.y * 2f, box.size.z * 1.5f);
		speed = 0.085f;
		if ((bool)light)
		{
			lightGO = light.gameObject;
			lightGO.active = false;
			originalLight = light.eulerAngles;
		}
		while (!StateMachine.GameRunning)
		{
			yield return null;
		}
		while (StateMachine.GameRunning)
		{
			if (Vector3.Distance(current, Actor.Position_2D) > 50f)
			{
				yield return null;
			}
			if ((bool)light)
			{
				// While the gate is away from its closed x, the light turns at 350 degrees per
				// second.
				if (current.x != original.x)
				{
					lightGO.active = true;
					originalLight.y += Time.deltaTime * 350f;
					light.eulerAngles = originalLight;
				}
				else
				{
					lightGO.active = false;
				}
			}
			yield return null;
		}
	}

	private IEnumerator Open()
	{
		audio.enabled = true;
		audio.volume = SoundManager.VolumeSound;
		audio.PlayOneShot(SoundManager.Sounds["gate_open"]);
		action = true;
		while (current.x > open.x)
		{
			// Moves toward open.x by speed per second, clamped so it never overshoots; at 0.085
			// and a 0.5 s frame, x 1.0 becomes 0.9575.
			current.x = Mathf.Max(current.x - Time.deltaTime * Prop_Gate.speed, open.x);
			gate.localPosition = current;
			yield return null;
		}
		action = false;
		isOpen = true;
		Debug.Log("Prop_Gate.Open() " + name + " is open");
		audio.Stop();
		audio.enabled = false;
	}

	private IEnumerator Close()
	{
		audio.enabled = true;
		audio.volume = SoundManager.VolumeSound;
		audio.PlayOneShot(SoundManager.Sounds["gate_close"]);
		action = true;
		// Stops as soon as a new entry sets needsToOpen, then starts Open again from the current
		// position.
		while (current.x < original.x && !needsToOpen)
		{
			current.x = Mathf.Min(current.x + Time.deltaTime * Prop_Gate.speed, original.x);
			gate.localPosition = current;
			yield return null;
		}
		action = false;
		isOpen = false;
		audio.Stop();
		audio.enabled = false;
		if (needsToOpen)
		{
			StartCoroutine(Open());
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == ActorPlayer.TruckGO || other.gameObject == ActorPlayer.TruckTowGO || other.gameObject == ActorPlayer.ActorGO)
		{
			// Counting entries lets several qualifying colliders overlap, so the gate closes only
			// after the last one leaves.
			triggerCount++;
			needsToOpen = triggerCount > 0;
			if (needsToOpen && !isOpen)
			{
				StartCoroutine(Open());
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject == ActorPlayer.TruckGO || other.gameObject == ActorPlayer.TruckTowGO || other.gameObject == ActorPlayer.ActorGO)
		{
			triggerCount--;
			needsToOpen = triggerCount > 0;
			if (!needsToOpen && isOpen)
			{
				StartCoroutine(Close());
			}
		}
	}
}
