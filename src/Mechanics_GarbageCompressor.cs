/*
 * Reduces the trash in a garbage truck's hold and shows how full the hold is. Start caches the
 * truck's TrashCargoHold from the Vehicle on the same GameObject. Each frame, Update recomputes
 * the fill fraction and whether compression may run. Compress locks gameplay and runs a coroutine
 * that drains cargo volume down to 80 percent, then records that level so the compressor stays
 * unavailable until more trash arrives. OnGUI draws the HUD bar, but only for the player's
 * vehicle.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// GarbageTruck SpaceCompressor
/// </summary>
[AddComponentMenu("Vehicle/Mechanic Garbage Compressor")]
public class Mechanics_GarbageCompressor : VehicleMechanic
{
	private const bool log = false;
	private Vehicle _vehicle;
	public bool canDisplayMessage = true;
	public bool AllowActivation = false;
	public static bool DidShowTutorial = false;
	private AudioSource Audio;

	void Start()
	{
		this.type = MechanicType.GarbageCompressor;
		this._vehicle = base.GetComponent<Vehicle>();
		// The Vehicle must be a Truck whose hold is a TrashCargoHold, or the cast throws.
		this.cargoHold = (TrashCargoHold)((Truck)this._vehicle).hold;
		this.Audio = base.gameObject.AddComponent<AudioSource>();
	}

	TrashCargoHold cargoHold;
	/// <summary>
	/// This is the hold volume right after the last compression. Update compares against it to
	/// decide whether new garbage has come in.
	/// </summary>
	float compressedVolume;

	void Update()
	{
		// The bar shows how full the hold is; the compressor can run again once garbage came in
		// after its last run or after the hold was emptied.
		compressedVolume = Mathf.Min(compressedVolume, this.cargoHold.cargoVolume);
		loading = this.cargoHold.cargoVolume / this.cargoHold.capacityVolume;
		AllowActivation = !this.isWorking && this.cargoHold.cargoVolume > compressedVolume;
	}

	public void Compress()
	{
		this.isWorking = true;
		this.AllowActivation = false;
		Gameplay.LockGameplayByMechanic = true;
		base.StartCoroutine(this._Compress());
	}

	IEnumerator _Compress()
	{
		// For example, with 1000 in the hold the target is 800. The loop removes 500 per second of
		// frame time, so it takes about 0.4 s.
		float compressTo = this.cargoHold.cargoVolume * 0.8f;
		SoundUtil.Play(ref this.Audio, "mullpresse", 0.75f);
		SoundUtil.Play(ref this.Audio, "mullpresse_mull", 2.5f);
		while (this.cargoHold.cargoVolume > compressTo)
		{
			this.cargoHold.cargoVolume -= Time.deltaTime * 500f;
			yield return null;
		}
		// The last frame can step below the target, so the volume is set to the exact value.
		this.cargoHold.cargoVolume = compressTo;
		compressedVolume = compressTo;
		Gameplay.LockGameplayByMechanic = false;
		canDisplayMessage = true;
		this.isWorking = false;
		yield break;
	}

	public float loading;
	/// <summary>
	/// These statics are computed once, when the class is first used, from the screen size at that
	/// moment.
	/// </summary>
	static Rect window = new Rect(250.0f, Screen.height - 70.0f - 50.0f, Screen.width - 500.0f, 90);
	static Rect bar = new Rect(-8, 38, 80, 5);
	static string content = MainFrame.Language["lt_hold_muell_title"];
	void OnGUI()
	{
		if (this._vehicle != ActorPlayer.Vehicle) return;
		
		GUILayout.BeginArea(window, "", UIStyles.Styles["HUD_Cargohold"]);
		GUILayout.Label(content, UIStyles.Styles["HUD_Cargohold_Text"]);
		// The bar takes the label's rectangle every frame, so its initial values are overwritten.
		bar = GUILayoutUtility.GetLastRect();
		GUI.color = AllowActivation ? Color.red : Color.white;
		if (AllowActivation) {
			GUILayout.Label("Müllpresse aktivieren!", UIStyles.Styles["HUD_Cargohold_Text"]);
		}
		bar.y += 38f;
		bar.height -= 4f;
		GUI.color = Color.white * 0.5f;
		GUI.DrawTexture(bar, UIStyles.Icons["white_50"], ScaleMode.StretchToFill);
		// With loading 0.5 the bright bar covers half the dimmed full-width background drawn just
		// before.
		bar.width *= loading;
		GUI.color = AllowActivation ? Color.red : Color.white;
		GUI.DrawTexture(bar, UIStyles.Icons["white_50"], ScaleMode.StretchToFill);
		GUI.color = Color.white;
		GUILayout.EndArea();
	}
}
