/*
 * Streams level areas in and out as coroutines on LevelManager.Current, driven by the player's 2D
 * position. Initialize builds every area in processList_Areas, initializes the collected clip
 * zones, connects traffic across areas and turns the loaders on. CallRefresh is the entry point
 * for switching to another loader: it checks its guards, freezes the player and disables every
 * loader, then starts Refresh. Refresh swaps the loaded areas for that loader's zones and restarts
 * the Update loops. Those loops toggle shadow maps, light maps, area visibility and clip zones
 * each frame, and they stand idle while isProcessing is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LevelSystem
{
  /// <summary>
  /// Player position at the moment Initialize, Refresh or StartDriveRange last began loading.
  /// </summary>
  public static Vector3 lastLoadingPoint;
  /// <summary>
  /// True while a load runs; CallRefresh rejects requests and the Update loops wait while it is
  /// set.
  /// </summary>
  public static bool isProcessing;
  /// <summary>
  /// Stays false until a first load finishes, so CallRefresh ignores every earlier request.
  /// </summary>
  public static bool allowRefresh;
  public static float loadingDistance = 900f;
  /// <summary>
  /// Index into LevelManager.loaders of the loaded zone set; it defaults to 0, so CallRefresh(0) is
  /// ignored until another loader has run.
  /// </summary>
  public static int currentLoader;

  /// <summary>
  /// Scratch value reused by Update for each area's distance to the player.
  /// </summary>
  private static float distance;

  public static IEnumerator Initialize()
  {
    LevelManager.processList_Clips = new List<LevelArea_Clipzone>();
    LevelSystem.lastLoadingPoint = Actor.Position_2D;
    LevelSystem.isProcessing = true;
    // Builds one area per frame and advances loadingProgress by one step per area.
    foreach (int loadZone in LevelManager.processList_Areas)
    {
      LevelSystem.CreateArea(loadZone);
      ++LevelManager.loadingProgress;
      yield return (object) null;
    }
    // Waits for the clip zones that CreateArea collected before traffic is connected.
    yield return (object) LevelManager.Current.StartCoroutine(LevelSystem.Initialize_Clips());
    if (!DebugManager.disableAISeamMatching)
    {
      for (int index = 0; index < LevelManager.areaCount; ++index)
      {
        if (!((Object) LevelManager.LevelAreas[index] == (Object) null))
          TrafficManager.ConnectArea(index);
      }
    }
    Debug.Log((object) "LevelSystem.Initialize() ini complete, activating loaders");
    // Loaders stay inactive in the debug load-all mode and on the drive range.
    if (!DebugManager.loadAllAreas && !LevelManager.isDriveRange)
      LevelSystem.Update_Loaders();
    LevelSystem.isProcessing = false;
    LevelSystem.allowRefresh = true;
  }

  /// <summary>
  /// Yields after every six zones, because count must exceed 5 before it resets: with 13 zones it
  /// yields after the 6th and the 12th. When dontLoadClipzones is set, zones are skipped but still
  /// counted.
  /// </summary>
  public static IEnumerator Initialize_Clips()
  {
    int count = 0;
    foreach (LevelArea_Clipzone clipZone in LevelManager.processList_Clips)
    {
      if (!DebugManager.dontLoadClipzones)
        clipZone.Initialize();
      ++count;
      if (count > 5)
      {
        count = 0;
        yield return (object) null;
      }
    }
  }

  public static void CallRefresh(int loaderID)
  {
    Debug.Log((object) "LevelSystem.Refresh() called");
    if (LevelSystem.currentLoader == loaderID || LevelSystem.isProcessing || (!LevelSystem.allowRefresh || !LevelManager.isReady))
      return;
    LevelManager.loadingProgress = 0;
    LevelManager.loadingDone = false;
    // Sized for Refresh's two passes: one step per LevelAreas slot for unloading, plus one per
    // zone of the new loader.
    LevelManager.loadingMaximum = LevelManager.LevelAreas.Length + LevelManager.loaders[loaderID].loadZones.Length;
    LevelSystem.isProcessing = true;
    LevelSystem.currentLoader = loaderID;
    if ((Object) ActorPlayer.Vehicle != (Object) null)
      ActorPlayer.Vehicle.physics.Freeze();
    // Every loader is stopped and deactivated here; only Update_Loaders near the end of Refresh
    // turns them back on.
    for (int index1 = 0; index1 < LevelManager.loaders.Length; ++index1)
    {
      LevelManager.loaders[index1].StopAllCoroutines();
      LevelManager.loaders[index1].enabled = false;
      LevelManager.loaders[index1].gameObject.SetActiveRecursively(false);
    }
    // Sets AreaID to the area holding the player so that Refresh does not destroy it; if several
    // bounds contain the player, the highest index wins.
    for (int index = 0; index < LevelManager.areaCount; ++index)
    {
      if (LevelManager.areaBounds[index].Contains(Actor.Position_2D) && ActorPlayer.AreaID != index)
        ActorPlayer.AreaID = index;
    }
    UILoading.Reset();
    UIManager.ShowBrick("loading_overlay");
    // Also stops any running Update and Update_Clips loops; Refresh starts a new Update loop after
    // loading.
    LevelManager.Current.StopAllCoroutines();
    LevelManager.Current.StartCoroutine(LevelSystem.Refresh());
  }

  public static IEnumerator Refresh()
  {
    // Pauses scripts and waits while GetBrickAlpha reports true for the overlay.
    StateMachine.GamePause_Script = true;
    while (UIManager.GetBrickAlpha("loading_overlay"))
      yield return (object) null;
    LevelManager.processList_Areas.Clear();
    LevelManager.processList_Areas.AddRange((IEnumerable<int>) LevelManager.loaders[LevelSystem.currentLoader].loadZones);
    LevelManager.processList_Clips = new List<LevelArea_Clipzone>();
    LevelSystem.lastLoadingPoint = Actor.Position_2D;
    LevelSystem.isProcessing = true;
    // Destroys each loaded area that is neither the player's area nor in the new zone list, one
    // area per frame.
    for (int index = 0; index < LevelManager.areaCount; ++index)
    {
      if ((Object) LevelManager.LevelAreas[index] != (Object) null && index != ActorPlayer.AreaID && !LevelManager.processList_Areas.Contains(index))
      {
        LevelManager.LevelAreas[index].Unregister();
        Object.DestroyImmediate((Object) LevelManager.LevelAreas[index].gameObject);
      }
      ++LevelManager.loadingProgress;
      yield return (object) null;
    }
    // Frees assets and runs a full collection after destruction, before new areas are loaded.
    yield return (object) Resources.UnloadUnusedAssets();
    System.GC.Collect(2);
    // Missing areas are created. Areas that are already loaded and have content add their clips
    // again, because processList_Clips was just replaced.
    foreach (int loadZone in LevelManager.processList_Areas)
    {
      if ((Object) LevelManager.LevelAreas[loadZone] == (Object) null)
        LevelSystem.CreateArea(loadZone);
      else if (LevelManager.LevelAreas[loadZone].hasContent)
        LevelManager.processList_Clips.AddRange((IEnumerable<LevelArea_Clipzone>) LevelManager.LevelAreas[loadZone].clips);
      ++LevelManager.loadingProgress;
      yield return (object) null;
    }
    yield return (object) LevelManager.Current.StartCoroutine(LevelSystem.Initialize_Clips());
    if (!DebugManager.disableAISeamMatching)
    {
      for (int index = 0; index < LevelManager.areaCount; ++index)
      {
        if (!((Object) LevelManager.LevelAreas[index] == (Object) null))
          TrafficManager.ConnectArea(index);
      }
    }
    // Runs one pass of Update so that area states are set before the game resumes.
    yield return (object) LevelManager.Current.StartCoroutine(LevelSystem.Update(true));
    LevelSystem.isProcessing = false;
    yield return (object) new WaitForSeconds(0.25f);
    LevelSystem.allowRefresh = true;
    LevelSystem.Update_Loaders();
    AsyncOperation unloader = Resources.UnloadUnusedAssets();
    while (!unloader.isDone)
      yield return (object) null;
    // Restarts the continuous loop, which waits for GameRunning and for isProcessing to clear.
    LevelManager.Current.StartCoroutine(LevelSystem.Update(false));
    if (TrafficManager.isInitialized)
      TrafficManager.Restart();
    LevelManager.CheckAndCreateTow();
    yield return (object) new WaitForSeconds(1f);
    // Keeps the game paused until the loading display finishes, then hides the overlay.
    while (!UILoading.displayIsCompleted)
      yield return (object) null;
    StateMachine.GamePause_Script = false;
    Debug.Log((object) "LevelSystem.Refresh() complete");
    UIManager.HideBrick("loading_overlay");
  }

  /// <summary>
  /// Activates every loader except the current one.
  /// </summary>
  public static void Update_Loaders()
  {
    for (int index = 0; index < LevelManager.loaders.Length; ++index)
    {
      if (index == LevelSystem.currentLoader)
        LevelManager.loaders[index].gameObject.SetActiveRecursively(false);
      else
        LevelManager.loaders[index].gameObject.SetActiveRecursively(true);
    }
  }

  /// <summary>
  /// With once set, it makes a single pass over processList_Areas and returns; otherwise it loops
  /// while the game runs and waits during pauses and loads. It yields after each area, so one area
  /// is handled per frame.
  /// </summary>
  public static IEnumerator Update(bool once)
  {
    if (!once)
    {
      while (!StateMachine.GameRunning)
        yield return (object) new WaitForSeconds(0.5f);
    }
    Debug.Log((object) "LevelSystem.Update()");
    // Started but not awaited, so clip updates run alongside this loop in the same mode.
    LevelManager.Current.StartCoroutine(LevelSystem.Update_Clips(once));
    while (once || StateMachine.GameRunning)
    {
      if (!once)
      {
        while (StateMachine.GamePaused || LevelSystem.isProcessing)
          yield return (object) null;
      }
      foreach (int area in LevelManager.processList_Areas)
      {
        if (LevelManager.areaBounds[area].Contains(Actor.Position_2D) && ActorPlayer.AreaID != area)
          ActorPlayer.AreaID = area;
        // Inside the load bounds the shadow map is on if enabled and the light map is on only at
        // night; outside, both are off.
        if (LevelManager.areaLoadBounds[area].Contains(Actor.Position_2D))
        {
          if (LevelManager.useShadowMaps)
            LevelManager.LevelAreas[area].shadowMap.active = true;
          LevelManager.LevelAreas[area].lightMap.active = Environment.Night;
        }
        else
        {
          if (LevelManager.useShadowMaps)
            LevelManager.LevelAreas[area].shadowMap.active = false;
          LevelManager.LevelAreas[area].lightMap.active = false;
        }
        // An area is shown while the distance from its bounds center to the player is below
        // distance_showAreas.
        LevelSystem.distance = Vector3.Distance(LevelManager.areaBounds[area].center, Actor.Position_2D);
        LevelManager.LevelAreas[area].SetState((double) LevelSystem.distance < (double) LevelManager.distance_showAreas);
        yield return (object) null;
      }
      if (!once)
        yield return (object) null;
      else
        break;
    }
  }

  /// <summary>
  /// Updates only activated zones and yields on every 100th update, when updateID wraps to 0; the
  /// counter carries over between passes.
  /// </summary>
  public static IEnumerator Update_Clips(bool once)
  {
    int updateID = 0;
    while (once || StateMachine.GameRunning)
    {
      if (!once)
      {
        while (StateMachine.GamePaused || LevelSystem.isProcessing)
          yield return (object) null;
      }
      foreach (LevelArea_Clipzone clipZone in LevelManager.processList_Clips)
      {
        if (clipZone.Activated)
        {
          clipZone.UpdateState();
          ++updateID;
          updateID %= 100;
          if (updateID < 1)
            yield return (object) null;
        }
      }
      if (!once)
        yield return (object) null;
      else
        break;
    }
  }

  /// <summary>
  /// Loads a single area prefab from path into slot 0 with both maps off, collecting no clips and
  /// connecting no traffic.
  /// </summary>
  public static IEnumerator StartDriveRange(string path)
  {
    LevelManager.processList_Clips = new List<LevelArea_Clipzone>();
    LevelSystem.lastLoadingPoint = Actor.Position_2D;
    LevelSystem.isProcessing = true;
    GameObject _area = (GameObject) Resources.Load(path, typeof (GameObject));
    _area = (GameObject) Object.Instantiate((Object) _area);
    LevelArea component = (LevelArea) _area.GetComponent(typeof (LevelArea));
    // Removes the suffix that Instantiate adds to the name.
    _area.name = _area.name.Replace("(Clone)", "");
    component.Initialize();
    LevelManager.LevelAreas[0] = component;
    Debug.Log((object) ("LevelSystem.StartDriveRange() area loaded: " + _area.name));
    yield return (object) null;
    component.lightMap.active = false;
    component.shadowMap.active = false;
    ++LevelManager.loadingProgress;
    yield return (object) null;
    LevelSystem.isProcessing = false;
    LevelSystem.allowRefresh = true;
  }

  public static void CreateArea(int id)
  {
    // The path ends in the id padded to three digits, so id 7 gives areaBasePath + "007".
    GameObject gameObject1 = (GameObject) Resources.Load(LevelManager.areaBasePath + id.ToString("D3"), typeof (GameObject));
    GameObject gameObject2 = (GameObject) Object.Instantiate((Object) gameObject1);
    LevelArea component1 = (LevelArea) gameObject2.GetComponent(typeof (LevelArea));
    gameObject2.name = "area" + component1.areaID.ToString("D3");
    // Stored under the prefab's own areaID, but the following lines index by id, so the two must
    // match.
    LevelManager.LevelAreas[component1.areaID] = component1;
    component1.Initialize();
    Projector component2 = (Projector) LevelManager.LevelAreas[id].shadowMap.GetComponent(typeof (Projector));
    // Drops the shadow projector when shadow maps are off in settings; otherwise it gives it the
    // material shadow_ plus the padded id.
    if (!SettingsManager.Settings.useShadowMaps)
      Object.DestroyImmediate((Object) component2.gameObject);
    else
      component2.material = (Material) Resources.Load("Levels/Shadowmaps/shadow_" + id.ToString("D3"), typeof (Material));
    LevelManager.LevelAreas[id].lightMap.active = false;
    // Clips are collected only for areas with content; the static clip and the optional border
    // clip are initialized here and not in Initialize_Clips.
    if (LevelManager.LevelAreas[id].hasContent)
    {
      LevelManager.processList_Clips.AddRange((IEnumerable<LevelArea_Clipzone>) LevelManager.LevelAreas[id].clips);
      LevelManager.LevelAreas[id].staticClip.InitializeStatic();
      if ((bool) (Object) LevelManager.LevelAreas[id].borderClip)
        LevelManager.LevelAreas[id].borderClip.InitializeStatic();
    }
    Debug.Log((object) ("LevelSystem.CreateArea() area loaded: " + gameObject2.name));
  }
}
