using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One clip zone of a level area: a group of instanced props (locations) that the instance
/// manager shows with pooled instances. A zone gets its instances when the player comes within
/// LevelManager.distance_LoadClip of it and gives them back beyond distance_UnloadClip; the
/// static and border zones of an area get theirs at once and keep them. When day turns to night
/// the night effects of its instances are switched.
/// </summary>
[AddComponentMenu("Level/Components/Clipzone")]
public class LevelArea_Clipzone : MonoBehaviour
{
	/// <summary>
	/// The props of the zone, written by the level tools.
	/// </summary>
	public InstanceLocation[] locations;

	/// <summary>
	/// Set by the area while it is shown; only activated zones are updated.
	/// </summary>
	public bool Activated = true;

	/// <summary>
	/// The instances the zone holds now, or null before it first got any.
	/// </summary>
	[HideInInspector]
	public Queue<Instance> instances;

	/// <summary>
	/// Set while the instance manager is handing out or taking back instances.
	/// </summary>
	[HideInInspector]
	public bool instancesChanging;

	/// <summary>
	/// Whether the instances show their night effects.
	/// </summary>
	[HideInInspector]
	public bool isNight;

	private bool isLoaded;
	private Vector2 center;

	/// <summary>
	/// Prepares a zone that follows the player's distance and gives it its instances if the player
	/// is near. Called again when an area is kept over a reload; a zone that holds its instances
	/// keeps them.
	/// </summary>
	public void Initialize()
	{
		SetCenter();
		UpdateState();
	}

	/// <summary>
	/// Gives an always-present zone (an area's static or border zone) all its instances at once.
	/// </summary>
	public void InitializeStatic()
	{
		SetCenter();
		if (!isLoaded && CanUseInstances())
		{
			isLoaded = true;
			isNight = Environment.Night;
			InstanceManager.CreateInstancesForClip(this);
		}
	}

	/// <summary>
	/// Loads or unloads the instances by the player's distance and switches their night effects.
	/// </summary>
	public void UpdateState()
	{
		if (instancesChanging || !CanUseInstances())
		{
			return;
		}

		Vector3 player = Actor.Position_2D;
		float distance = Vector2.Distance(center, new Vector2(player.x, player.z));

		if (!isLoaded && distance < LevelManager.distance_LoadClip)
		{
			isLoaded = true;
			isNight = Environment.Night;
			InstanceManager.CreateInstancesForClip(this);
		}
		else if (isLoaded && distance > LevelManager.distance_UnloadClip)
		{
			isLoaded = false;
			InstanceManager.RemoveInstancesForClip(this);
		}
		else if (isLoaded && isNight != Environment.Night && InstanceManager.useInstanceEffects)
		{
			isNight = Environment.Night;
			InstanceManager.SetEffectsForClipInstances(this);
		}
	}

	private bool CanUseInstances()
	{
		// The pool exists only after InstanceManager.Initialize has run.
		return InstanceManager.isUsed && InstanceManager.InstancesFree != null && locations != null && locations.Length > 0;
	}

	private void SetCenter()
	{
		// The middle of the zone's props, on the ground plane; the zone's own position when it has
		// none.
		if (locations == null || locations.Length < 1)
		{
			center = new Vector2(transform.position.x, transform.position.z);
			return;
		}
		Bounds b = new Bounds(locations[0].position, Vector3.zero);
		for (int i = 1; i < locations.Length; i++)
		{
			b.Encapsulate(locations[i].position);
		}
		center = new Vector2(b.center.x, b.center.z);
	}
}
