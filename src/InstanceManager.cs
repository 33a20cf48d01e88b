/*
 * Pools a fixed number of Instance objects, hands them out to clip zones as the zones load and
 * takes them back as they unload. Initialize fills the free queue and must run before any clip
 * method, since all of them use InstancesFree. Creating and removing run as coroutines on the
 * scene's manager and keep clip.instancesChanging true while they work. All the coroutines share
 * one static LoadBalancer counter, so together they yield once per 50 instances handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[AddComponentMenu("Level/Instancing/Instance Manager")]
public class InstanceManager : MonoBehaviour {
	/// <summary>
	/// Initialize creates exactly this many instances, and no code here adds more later.
	/// </summary>
	public const int MaxInstanceCount = 1000;
	
	public static bool isUsed = true;
	public static bool useInstanceEffects = true;
	
	private static InstanceManager _current;
	/// <summary>
	/// Finds the scene's manager on first use and caches it; if none exists it logs an error and
	/// returns null.
	/// </summary>
	public static InstanceManager Current {
		get {	
			if (_current == null) {
				_current = (InstanceManager) FindObjectOfType(typeof(InstanceManager));
			}
			if (_current == null) {
				Debug.LogError("InstanceManager not in Scene, created one!");
			}
			return _current;
		}
	}
	
	/// <summary>
	/// Instances assigned to no clip: taken when a clip loads and put back when it is removed.
	/// </summary>
	public static Queue<Instance> InstancesFree;
	
	public static int currentActiveClips;
	/// <summary>
	/// Highest value currentActiveClips has reached since Initialize.
	/// </summary>
	public static int maxActiveClips;
	
	public bool debug;
	public List<InstancePrefab> Prefabs;
	public GameObject InstancesPrototypeLights;
	public GameObject InstancesPrototypeSimple;
	
	public IEnumerator Initialize() {
		InstancesFree = new Queue<Instance>();
		currentActiveClips = 0;
		maxActiveClips = 0;
		
		// The prototype is chosen once here, so changing useInstanceEffects later only affects the
		// next Initialize.
		GameObject proto = useInstanceEffects ? InstancesPrototypeLights : InstancesPrototypeSimple;
		for (int i = 0; i < MaxInstanceCount; ++i) {
			Instance instance = (Instance) RuntimeUtil.InstantiateGameObjectWithComponent(proto, typeof(Instance));
			instance.Initialize();
			InstancesFree.Enqueue(instance);
			// True at i = 0, 250, 500 and 750, so with the final yield the 1000 instances are
			// created over five frames.
			if (i % 250 < 1) {
				yield return null;
			}
		}
		
		yield return null;
	}
	
	public static void CreateInstancesForClip(LevelArea_Clipzone clip) {
		// Set before the coroutine starts, so callers see the clip as busy at once.
		clip.instancesChanging = true;
		Current.StartCoroutine(_CreateInstancesForClips(clip));
	}
	
	private static IEnumerator _CreateInstancesForClips(LevelArea_Clipzone clip) {
		if (clip.instances == null) {
			clip.instances = new Queue<Instance>();
		}
		
		InstanceLocation[] locs = clip.locations;
		int max = locs.Length;
		for (int i = 0; i < max; ++i) {
			InstanceLocation l = locs[i];
			// On an empty pool the loop stops; instances already taken stay in the clip's queue,
			// and the clip is neither counted nor cleared of instancesChanging.
			if (InstancesFree.Count < 1) {
				Debug.LogError("InstanceManager.CreateInstancesForClips() no free instances");
				if (BuildManager.IsBetaMode) {
					UIDialog.ShowDialog("Beta Mode Error", "InstanceManager.CreateInstancesForClips() no free instances, please report this as a bug!");
				}
				yield break;
			}
			
			Instance instance = InstancesFree.Dequeue();
			// prefabID is an index into Prefabs, so it must lie within that list.
			instance.Activate(l, InstanceManager.Current.Prefabs[l.prefabID]);
			clip.instances.Enqueue(instance);
			
			LoadBalancer++;
			// Because the counter is shared, this yields after every 50th instance across all
			// running coroutines, not per clip.
			if (LoadBalancer % 50 < 1) {
				yield return null;
			}
		}
		
		// Counted only after every location has received an instance.
		currentActiveClips++;
		maxActiveClips = Math.Max(maxActiveClips, currentActiveClips);
		
		clip.instancesChanging = false;
		yield break;
	}
	
	public static void RemoveInstancesForClip(LevelArea_Clipzone clip) {
		clip.instancesChanging = true;
		Current.StartCoroutine(_RemoveInstancesForClip(clip));
	}
	
	private static IEnumerator _RemoveInstancesForClip(LevelArea_Clipzone clip) {
		while (clip.instances.Count > 0) {
			Instance instance = clip.instances.Dequeue();
			instance.Deactivate();
			InstancesFree.Enqueue(instance);
			
			LoadBalancer++;
			if (LoadBalancer % 50 < 1) {
				yield return null;
			}
		}
		
		currentActiveClips--;
		clip.instancesChanging = false;
		yield break;
	}
	
	/// <summary>
	/// Returns every instance of the area's clips to the pool in one call without yielding; clips
	/// with no instances are skipped and not counted down.
	/// </summary>
	public static void RemoveInstancesForAreaClips(LevelArea area) {
		foreach (LevelArea_Clipzone clip in area.clips) {
			if (clip.instances == null || clip.instances.Count < 1) {
				continue;
			}
			while (clip.instances.Count > 0) {
				Instance instance = clip.instances.Dequeue();
				instance.Deactivate();
				InstancesFree.Enqueue(instance);
			}
			currentActiveClips--;
		}
	}
	
	private static int LoadBalancer = 0;
	
	public static void SetEffectsForClipInstances(LevelArea_Clipzone clip) {
		Current.StartCoroutine(_SetEffectsForClipInstances(clip));
	}
	private static IEnumerator _SetEffectsForClipInstances(LevelArea_Clipzone clip) {
		// Iterates a snapshot taken at the start, so instances added or removed during the yields
		// are not visited.
		Instance[] instances = clip.instances.ToArray();
		int max = instances.Length;
		for (int i = 0; i < max; ++i) {
			Instance instance = instances[i];
			if (clip.isNight) {
				instance.ActivateEffects();
			} else {
				instance.DeactivateEffects();
			}
			
			LoadBalancer++;
			if (LoadBalancer % 50 < 1) {
				yield return null;
			}
		}

		yield break;
	}
}
