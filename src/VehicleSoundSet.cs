/*
 * Gives each vehicle its own sound. Initialize copies the default clip table, overlays the
 * definition's named sounds, and adds one AudioSource per effect to the vehicle's GameObject.
 * Update runs only after Initialize, while the component is enabled and the vehicle has a driver.
 * It maps engine RPM to the pitch and volume of two engine loops, and starts or stops the brake,
 * reverse and skid sounds from the public flags. EngineStart enables the component and starts the
 * loops after the start clip. EngineStop halts the loops and disables the component once the stop
 * clips have played. Effect routes one-off clips to SoundManager's inside or outside player by
 * game mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Vehicle/Sound Set")]
public class VehicleSoundSet : MonoBehaviour
{
	public GameObject enginePosition;
	private AudioSource engine_base;
	private AudioSource engine_drive;
	private AudioSource wipers;
	private AudioSource blinker;
	private AudioSource skidding;
	private AudioSource backingup;
	private AudioSource brakes;
	private VehiclePhysics physics;
	private Vehicle vehicle;
	public bool driving;
	public bool braking;
	public bool reverse;
	public bool skid;
	public Dictionary<string, AudioClip> Clips;
	private bool isReady;
	
	[HideInInspector]
	public float rpmFactor;
	private float targetVol_base;
	private float targetVol_drive;
	private float targetPitch_drive;
	
	public void Initialize(Vehicle v)
	{
		// Copies the default table, so the overrides below change only this vehicle's clips.
		Clips = new Dictionary<string, AudioClip>(SoundManager.VehicleDefault);
		vehicle = v;

		// A definition sound with a default's name replaces that default; new names are added.
		foreach(var clip in v.definition.sounds) { Clips[clip.name] = clip; }

		// add sound sources to attached object
		enginePosition = this.gameObject;
		// Every clip name passed here must be in Clips, the default table or the definition's own
		// sounds; a missing key throws at this point.
		engine_base = SetupSource(engine_base, "engine_base", true);
		engine_drive = SetupSource(engine_drive, "engine_drive", true);
		wipers = SetupSource(wipers, "wipers", false);
		skidding = SetupSource(skidding, "skidding", true);
		backingup = SetupSource(backingup, "backingup", true);
		blinker = SetupSource(blinker, "blinker_loop", true);
		brakes = SetupSource(brakes, "brake", false);

		physics = this.GetComponent<VehiclePhysics>();

		// Stays disabled until EngineStart, so Update leaves the sources alone while the engine is
		// off.
		this.enabled = false;
		isReady = true;
	}

	private AudioSource SetupSource(AudioSource source, string clip, bool looped)
	{
		source = enginePosition.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = looped;
		source.clip = Clips[clip];
		source.Stop();
		return source;
	}
	
	public void Effect(string snd)
	{
		// An empty name plays nothing; any other name missing from Clips throws on the lookup
		// below.
		if(snd == "") return;
		
		if (StateMachine.GameMode == GameMode.Ego) { SoundManager.Player_Inside(Clips[snd]); } 
		else { SoundManager.Player_Outside(Clips[snd]); }
	}
	public void Effect(AudioClip snd)
	{
		if (StateMachine.GameMode == GameMode.Ego) { SoundManager.Player_Inside(snd); } 
		else { SoundManager.Player_Outside(snd); }
	}
	public void Effect(string snd, float vol)
	{
		if(snd == "") return;
		
		if (StateMachine.GameMode == GameMode.Ego) { SoundManager.Player_Inside(Clips[snd], vol); } 
		else { SoundManager.Player_Outside(Clips[snd], vol); }
	}
	public void Effect(AudioClip snd, float vol)
	{
		if (StateMachine.GameMode == GameMode.Ego) { SoundManager.Player_Inside(snd, vol); } 
		else { SoundManager.Player_Outside(snd, vol); }
	}
	
	public void Wipers(float p)
	{
		// Pitch also sets playback speed, and each call restarts the one-shot clip from the
		// beginning.
		wipers.pitch = p;
		wipers.Play();
	}
	public void Blinker(bool state)
	{
		if (state) { blinker.Play(); }
		else { blinker.Stop(); }
	}
	
	public void EngineStart()
	{
		Debug.Log("VehicleSoundSet.EngineStart()");
		this.enabled = true;

		// Cancels a pending stop sequence, whose last step would otherwise disable the component
		// again after this restart.
		StopAllCoroutines();
		StartCoroutine(_EngineStart());
	}
	IEnumerator _EngineStart()
	{
		SoundManager.Player_Outside(Clips["engine_start"], 1.5f);
		yield return new WaitForSeconds(Clips["engine_start"].length * 0.75f);
		
		// Starts the base loop at the volume Update last computed instead of easing up from its
		// previous value.
		engine_base.volume = targetVol_base;
		engine_base.Play();
		engine_drive.Play();
	}
	
	public void EngineStop()
	{
		Debug.Log("VehicleSoundSet.EngineStop()");
		engine_base.Stop();
		engine_drive.Stop();

		StopAllCoroutines();
		StartCoroutine(_EngineStop());
	}
	IEnumerator _EngineStop()
	{
		SoundManager.Player_Outside(Clips["engine_stop"], 1.0f);
		yield return new WaitForSeconds(Clips["engine_stop"].length * 0.5f);
		
		SoundManager.Player_Outside(Clips["engine_stop_air"], 1.0f);
		this.enabled = false;
	}
	
	void Update()
	{
		if(!isReady || !vehicle.HasDriver) { return; }
		
		// rpmFactor is not clamped. At 1750 RPM it is 0.5, giving a drive pitch target of 1.0 and
		// a base pitch of 1.275. Base volume is then 1.0 times the outside volume, halved while
		// driving.
		rpmFactor = physics.currentEngineRPM / 3500f;
		
		targetPitch_drive = 0.75f + (0.5f * rpmFactor);
		// Lerp by deltaTime*5 closes about 8% of the gap per frame at 60 fps, which smooths sudden
		// RPM jumps.
		engine_drive.pitch = Mathf.Lerp(engine_drive.pitch, targetPitch_drive, Time.deltaTime * 5.0f);

		// The 0.2 floor is not scaled by the outside volume setting.
		targetVol_drive = 0.2f + (1.8f * rpmFactor * SoundManager.VolumeSound_Outside);

		engine_base.pitch = 0.55f + (1.45f * rpmFactor);

		targetVol_base = (0.5f + (1.0f * rpmFactor)) * SoundManager.VolumeSound_Outside;
		targetVol_base *= (!driving) ? 1 : 0.5f;
		if(engine_base.isPlaying) { engine_base.volume = Mathf.Lerp(engine_base.volume, targetVol_base, Time.deltaTime * 5.0f);}
		
		engine_drive.volume = Mathf.Lerp(engine_drive.volume, targetVol_drive, Time.deltaTime * 5.0f);

		// Each sound starts only when its flag is set and it is silent, and stops when the flag
		// clears. The non-looping brake clip is therefore started again each time it ends while
		// braking holds.
		if(braking && !brakes.isPlaying) { brakes.Play(); }
		if(!braking && brakes.isPlaying) { brakes.Stop(); }

		if(reverse && !backingup.isPlaying) { backingup.Play(); }
		if(!reverse && backingup.isPlaying) { backingup.Stop(); }

		if(skid && !skidding.isPlaying) { skidding.Play(); }
		if(!skid && skidding.isPlaying) { skidding.Stop(); }

		// Volumes are reapplied every frame so changes to SoundManager's settings take effect at
		// once.
		blinker.volume = SoundManager.VolumeSound_Inside;
		wipers.volume = SoundManager.VolumeSound_Inside;
		skidding.volume = SoundManager.VolumeSound_Outside;
		backingup.volume = SoundManager.VolumeSound_Outside;
		brakes.volume = SoundManager.VolumeSound_Outside * .5f;
	}
}
