/*
 * Moves one container between a dock and this hold behind a black fade while gameplay is locked.
 * Each public call sets the lock, then starts a coroutine that fades out, moves the item, plays
 * the load sound, waits half a second, fades back in and clears the lock.
 */
using UnityEngine;
using System.Collections;



[AddComponentMenu("Vehicle/Container Cargo Hold")]
public class ContainerCargoHold : VehicleCargoHold{


	public bool occupied = false;
	public Transform CargoGroup;

	public GarbageItem loadedItem;
  
	/// <summary>
	/// The hold carries at most one container, so it is full exactly when occupied is set.
	/// </summary>
	public override bool isFull() {
		return occupied;
	}
	
	public override float loadingLevel(){
		return occupied ? 1 : 0;
	}

  /// <summary>
  /// An incompatible goodClass is only logged; base initialisation still runs.
  /// </summary>
  public override void Initialize() {
    if (goodClass != CargoGoodClass.TrashContainer) {
      Debug.LogError("ContainerCargoHold.Initialize() goodClass not compatible to VolumeCargoGood");
    }
    base.Initialize();
  }
	
	/// <summary>
	/// The lock is set here, before the coroutine's first frame, and only the coroutine's last step
	/// clears it.
	/// </summary>
	public void LoadContainer(Dock_Garbage dock){
	  Gameplay.LockGameplayByMechanic = true;
		StartCoroutine(_LoadContainer(dock));
	}
 
  /// <summary>
  /// The coroutine reads dock.mainItem at its start but sets it to null only after the fade-in, so
  /// the dock still refers to the item for the whole fade.
  /// </summary>
  IEnumerator _LoadContainer(Dock_Garbage dock){
    
  	// fade out
    loadedItem = dock.mainItem;
    UIManager.ShowBrick("fader_black");
    while (UIManager.GetBrickAlpha("fader_black")){
      yield return null;
    }
    
    loadedItem.DeactivateCollision();
    occupied = true;
    
    // Detaching first means the 0.95 scale is also the world scale, and assigning parent keeps
    // that world scale when the item moves under CargoGroup.
    loadedItem.transform.parent = null;
    // a little bit smaller, to avoid z-buffer artifacts
    loadedItem.transform.localScale = Vector3.one * 0.95f;
    loadedItem.transform.parent = CargoGroup;
    loadedItem.transform.localPosition = Vector3.zero;
    loadedItem.transform.localEulerAngles = Vector3.zero;

    yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd("container_load"));
    yield return new WaitForSeconds(0.5F);
  	// fade in
    UIManager.HideBrick("fader_black");
    while (UIManager.GetBrickState("fader_black")){
      yield return null;
    }
    Gameplay.LockGameplayByMechanic = false;
    dock.mainItem = null;
    
  }


  public void UnloadContainer(Dock_Garbage dock){
    Gameplay.LockGameplayByMechanic = true;
    StartCoroutine(_UnloadContainer(dock));
  }
  
  IEnumerator _UnloadContainer(Dock_Garbage dock){
    // fade out
    UIManager.ShowBrick("fader_black");
    while (UIManager.GetBrickAlpha("fader_black")){
      yield return null;
    }
    // The item goes back to the dock before PlaceItem and ActivateCollision run, because the
    // latter is reached through dock.mainItem; the hold then forgets it and becomes empty.
    dock.mainItem = loadedItem;
    dock.PlaceItem();
    dock.mainItem.ActivateCollision();
    loadedItem = null;
    occupied = false;
    
    yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd("container_load"));

    yield return new WaitForSeconds(0.5F);
    // fade in
    UIManager.HideBrick("fader_black");
    while (UIManager.GetBrickState("fader_black")){
      yield return null;
    }
    Gameplay.LockGameplayByMechanic = false;
    
  }  
	
}
