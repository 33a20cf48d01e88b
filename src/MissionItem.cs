/*
 * MissionItem models one step of a mission at a dock. It holds the dock path ID, the source and
 * target cargo counts, a colour taken from a shared rotating palette, and an optional follow-up
 * step. Its properties look up dock and location data through static tables keyed by dockPathID,
 * and build localized task text from three things: completion, whether the player is at this dock,
 * and the dock type. The transfer coroutines move pallets, fluid or grain between the dock and the
 * active truck's hold, or the attached tow's hold when Mission.TowIsTarget is set, while driving
 * UIDialog's progress bar. ActivateUI starts UpdateUI on UIMap.Current, which rescales the map
 * marker every frame until DeactivateUI clears hasACtiveUI.
 */
using UnityEngine;
using System.Collections;

public class MissionItem
{
    /// <summary>
    /// Smallest marker scale, reached when the player is at the marker; UpdateUI adds up to
    /// k_UIMarkerSize_Offset on top, so the scale ranges from 6 to 18.
    /// </summary>
    public const float k_UIMarkerSize_Base = 6f;
    public const float k_UIMarkerSize_Offset = 12f;

    /// <summary>
    /// Palette shared by all instances and handed out in turn by GetColor; it has ten entries, so
    /// the eleventh item created gets red again.
    /// </summary>
    private static Color[] Colors = {
        Color.red,
        Color.green,
        Color.blue,
        Color.magenta,
        Color.cyan,
        Color.yellow,
        new Color(1f, 0.7f, 0f, 1f),    // orange
        new Color(0.5f, 0f, 0f, 1f),    // dark red
        new Color(0f, 0.5f, 0f, 1f),    // dark green
        new Color(0f, 0f, 0.5f, 1f)     // dark blue
    };

    /// <summary>
    /// Index of the next palette entry; it is static, so consecutive items get different colours no
    /// matter which constructor runs.
    /// </summary>
    private static int LastColorID = 0;

    public MissionItemType type;
    public int ID;

    /// <summary>
    /// Returned by Active once this item is Completed.
    /// </summary>
    public MissionItem followUp;        // next task

    public string dockPathID;
    /// <summary>
    /// Progress through cluster stops, compared with CountStops in DisplayTask. It is shown as
    /// CurrentStop + 1 while the player is at the dock and as CurrentStop elsewhere.
    /// </summary>
    public int CurrentStop;
    public bool Completed;
    public Color Color;

    public MissionEntry Entry;

    // UI
    public MeshRenderer UIMarker;
    public GameObject UIIcon;
    /// <summary>
    /// Together with TargetContentCount, decides isPickup for types ordered before TowTruck.
    /// </summary>
    public float SourceContentCount;
    public float TargetContentCount;
    /// <summary>
    /// Built lazily by UIImage and kept afterwards.
    /// </summary>
    private Texture2D _UIImage = null;

    /// <summary>
    /// Static, so one value is shared by every MissionItem; it is set at the start of each
    /// TransferItems run.
    /// </summary>
    private static string taskTitle;

    /// <summary>
    /// Volume moved per second, scaled by Time.deltaTime each frame. At 60 fps that is 25 units per
    /// frame, so 3000 units take about 2 seconds.
    /// </summary>
    private static readonly float k_VolumeTransferSpeed = 1500f;

    /// <summary>
    /// Loop condition for UpdateUI; DeactivateUI clears it to end the loop.
    /// </summary>
    public bool hasACtiveUI;

    /// <summary>
    /// Defaults the type to MainCargo; the pickup or delivery direction then follows from the two
    /// counts.
    /// </summary>
    public MissionItem(string dockPath, float sourceCount, float targetCount)
    {
        SourceContentCount = sourceCount;
        TargetContentCount = targetCount;

        this.type = MissionItemType.MainCargo;
        this.dockPathID = dockPath;
        this.Completed = false;

        this.Color = GetColor();
    }

    public MissionItem(MissionItemType t, string dockPath, float sourceCount, float targetCount)
    {
        SourceContentCount = sourceCount;
        TargetContentCount = targetCount;

        this.type = t;
        this.dockPathID = dockPath;
        this.Completed = false;

        this.Color = GetColor();
    }

    /// <summary>
    /// Both counts are zero, so isPickup depends only on whether the type is ordered at or after
    /// TowTruck.
    /// </summary>
    public MissionItem(MissionItemType t, string dockPath)
    {
        SourceContentCount = 0f;
        TargetContentCount = 0f;

        this.type = t;
        this.dockPathID = dockPath;
        this.Completed = false;

        this.Color = GetColor();
    }

    /// <summary>
    /// Returns the current palette entry and then advances the shared index modulo the palette
    /// length. Each constructor calls it once, so creating an item always consumes one colour.
    /// </summary>
    public static Color GetColor()
    {
        Color res = Colors[LastColorID];

        LastColorID += 1;
        LastColorID %= Colors.Length;

        return res;
    }

    /// <summary>
    /// Only one level deep: a completed item returns its followUp even when that follow-up is
    /// itself completed. Without a follow-up, the item returns itself.
    /// </summary>
    public MissionItem Active
    {
        get
        {
            if (Completed && followUp != null)
                return followUp;
            else
                return this;
        }
    }

    public DockInfo dockInfo
    {
        get
        {
            // Looked up again on every access and never cached; most members below go through
            // this, so dockPathID must be a key of DockInfo.ByPathID.
            return DockInfo.ByPathID[dockPathID];
        }
    }

    public LocationInfo Location
    {
        get
        {
            // Two lookups: first the dock by path ID, then its LocationID in LocationInfo.ByName.
            return LocationInfo.ByName[DockInfo.ByPathID[dockPathID].LocationID];
        }
    }

    public int CountStops
    {
        get
        {
            // Total number of stops, taken from the dock's metaParam; it serves as the denominator
            // in the cluster texts.
            return dockInfo.metaParam;
        }
    }

    public Texture2D UIImage
    {
        get
        {
            if (_UIImage == null)
            {
                // The texture is built once from the colour at first access, so a later change to
                // Color does not show in UIImage.
                _UIImage = UIStyles.GetColorTexture(Color, 24);
            }
            return _UIImage;
        }
    }

    public float DistanceToPlayer
    {
        get
        {
            // Distance from the player's 2D position to the dock marker.
            return Vector3.Distance(Actor.Position_2D, dockInfo.markerPosition);
        }
    }

    public string DisplayTask
    {
        get
        {
            // Three branches: completed, player at this dock, and player elsewhere. In each, the
            // cargo and service types choose the text by direction and dock type, while the tow
            // types and any other type get tow pickup or dropoff text.
            if (Completed)
            {
                switch (type)
                {
                    case MissionItemType.MainCargo:
                    case MissionItemType.Service:
                    case MissionItemType.OptionalCargo:
                        {
                            // A garbage cluster never gets the pickup text, even when isPickup is
                            // true; it falls through to the cluster and deliver texts below.
                            if (isPickup && dockInfo.type != DockType.GarbageCluster)
                            {
                                return dockInfo.type == DockType.Virtual ? LocManager.loc["mission.done.virtual.pickup"] : LocManager.loc["mission.done.pickup"];
                            }
                            else
                            {
                                if (dockInfo.type == DockType.TankCluster)
                                    return LocManager.loc["mission.done.cluster"];
                                if (dockInfo.type == DockType.GarbageCluster)
                                    return LocManager.loc["mission.garbage.done"];
                                else
                                    return dockInfo.type == DockType.Virtual ? LocManager.loc["mission.done.virtual.deliver"] : LocManager.loc["mission.done.deliver"];
                            }
                        }
                    case MissionItemType.TowTruck:
                    case MissionItemType.TowTrailer:
                    default:
                        {
                            return isPickup ? LocManager.loc["mission.done.towpickup"] : LocManager.loc["mission.done.towdropoff"];
                        }
                }
            }
            else
            {
                // The player is docked at this item's own dock.
                if (Dock.ActivePathID == dockPathID)
                {
                    switch (type)
                    {
                        case MissionItemType.MainCargo:
                        case MissionItemType.Service:
                        case MissionItemType.OptionalCargo:
                            {
                                if (isPickup && dockInfo.type != DockType.GarbageCluster)
                                {
                                    return dockInfo.type == DockType.Virtual ? LocManager.loc["mission.do.virtual.pickup"] : LocManager.loc["mission.do.pickup"];
                                }
                                else
                                {
                                    if (dockInfo.type == DockType.TankCluster)
                                        return string.Format(LocManager.loc["mission.do.cluster"], CurrentStop + 1, CountStops);
                                    if (dockInfo.type == DockType.GarbageCluster)
                                        return string.Format(LocManager.loc["mission.garbage.collect"], CurrentStop + 1, CountStops);
                                    else
                                        return dockInfo.type == DockType.Virtual ? LocManager.loc["mission.do.virtual.deliver"] : LocManager.loc["mission.do.deliver"];
                                }
                            }
                        case MissionItemType.TowTruck:
                        case MissionItemType.TowTrailer:
                        default:
                            {
                                return isPickup ? LocManager.loc["mission.do.towpickup"] : LocManager.loc["mission.do.towdropoff"];
                            }
                    }
                }
                else
                {
                    switch (type)
                    {
                        case MissionItemType.MainCargo:
                        case MissionItemType.Service:
                        case MissionItemType.OptionalCargo:
                            {
                                if (isPickup && dockInfo.type != DockType.GarbageCluster)
                                {
                                    return LocManager.loc["mission.goto.pickup"];
                                }
                                else
                                {
                                    if (dockInfo.type == DockType.TankCluster)
                                        return string.Format(LocManager.loc["mission.do.cluster"], CurrentStop, CountStops);
                                    if (dockInfo.type == DockType.GarbageCluster)
                                        return string.Format(LocManager.loc["mission.garbage.target"], CurrentStop, CountStops);
                                    else
                                        return LocManager.loc["mission.goto.deliver"];
                                }
                            }
                        case MissionItemType.TowTruck:
                        case MissionItemType.TowTrailer:
                        // Away from the dock, tow items show the same "do" texts as when docked.
                        default:
                            {
                                return isPickup ? LocManager.loc["mission.do.towpickup"] : LocManager.loc["mission.do.towdropoff"];
                            }
                    }
                }
            }
        }
    }

    public string DisplayLocation
    {
        get
        {
            return Location.LocalisedName;
        }
    }

    public bool isPickup
    {
        get
        {
            // Any type ordered at or after TowTruck counts as a pickup. Otherwise it is a pickup
            // only when the source count is below the target: source 0 and target 10 is a pickup,
            // while 10 and 0, or equal counts, is a delivery.
            return type >= MissionItemType.TowTruck || SourceContentCount < TargetContentCount;
        }
    }

    /// <summary>
    /// Coroutine for pallet cargo; the caller must start it through a MonoBehaviour. It waits 0.5
    /// s, opens a dialog, then moves pallets one at a time, 0.5 s apart, between dock and hold.
    /// </summary>
    public IEnumerator TransferItems()
    {
        yield return new WaitForSeconds(0.5f);

        if (Entry.GoodClass == CargoGoodClass.Fluid)
        {
            taskTitle = LocManager.loc["mission.do.fluid"];
        }
        else
        {
            // Non-fluid goods get a fixed placeholder subtitle.
            taskTitle = "...";
        }

        if (isPickup)
        {
            if (dockInfo.dock.type == DockType.Virtual)
            {
                UIDialog.ShowProgressBar(LocManager.loc["mission.do.virtual.pickup"], taskTitle, 0);
            }
            else
            {
                UIDialog.ShowProgressBar(LocManager.loc["mission.do.pickup"], taskTitle, 0);
            }
        }
        else
        {
            if (dockInfo.dock.type == DockType.Virtual)
            {
                // A virtual delivery shows a status window instead of a progress bar, although
                // waitWindowProgress is still set at the end.
                UIDialog.ShowStatus(LocManager.loc["mission.do.virtual.deliver"], taskTitle);
            }
            else
            {
                UIDialog.ShowProgressBar(LocManager.loc["mission.do.deliver"], taskTitle, 0);
            }
        }

        yield return new WaitForSeconds(0.5f);

        // collect a certain amount of cargopallets from dock or truck hold
        PalletCargoHold hold = (PalletCargoHold)(Mission.TowIsTarget ? Mission.ActiveTruck.attachedTow.hold : Mission.ActiveTruck.hold);
        int initialState;

        if (isPickup)
        {
            // The number of pallets at the start is the denominator for progress. For example, 4
            // pallets at the dock and an empty hold give 0.25 after the first move.
            initialState = dockInfo.dockCargo.cargoItems.Count;
            hold.goodInHold = Entry.Good;
            // Always takes index 0 and then removes it, so pallets keep their order. If the dock
            // starts empty, the loop is skipped without waiting.
            while (dockInfo.dockCargo.cargoItems.Count > 0)
            {
                hold.AddCargoItem(dockInfo.dockCargo.cargoItems[0]);
                dockInfo.dockCargo.cargoItems.RemoveAt(0);
                UIDialog.waitWindowProgress = (float)(hold.cargoItems.Count) / (float)(initialState);
                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            if (dockInfo.dock.type != DockType.Virtual)
            {
                // Mirror of the pickup loop, moving pallets from the hold to the dock and
                // measuring progress by the dock's count.
                initialState = hold.cargoItems.Count;
                while (hold.cargoItems.Count > 0)
                {
                    dockInfo.dockCargo.AddCargoItem(hold.cargoItems[0]);
                    hold.cargoItems.RemoveAt(0);
                    UIDialog.waitWindowProgress = (float)(dockInfo.dockCargo.cargoItems.Count) / (float)(initialState);
                    yield return new WaitForSeconds(0.5f);
                }
            }
            else
            {
                // A virtual dock receives nothing: the hold is emptied in one step, followed by a
                // 1 s pause.
                hold.ClearCargo();
                yield return new WaitForSeconds(1f);
            }
            hold.goodInHold = Entry.Good;
        }

        // Forces the bar to full whatever the loops reached, so an empty transfer still ends at
        // 100%.
        UIDialog.waitWindowProgress = 1f;

        yield return new WaitForSeconds(0.5f);
        UIDialog.Clear();
    }

    /// <summary>
    /// Coroutine for fluid. It starts the pump, opens the bar, moves volume frame by frame, writes
    /// exact final values, closes the dialog, and then stops the pump.
    /// </summary>
    public IEnumerator TransferVolume()
    {
        Mechanics_Pump pump = (Mechanics_Pump)(Mission.TowIsTarget ? Mission.ActiveTruck.attachedTow.loadingMechanic : Mission.ActiveTruck.loadingMechanic);

        VolumeCargoHold hold = (VolumeCargoHold)(Mission.TowIsTarget ? Mission.ActiveTruck.attachedTow.hold : Mission.ActiveTruck.hold);
        float cachedSourceVolume;

        yield return new WaitForSeconds(0.25f);

        pump.StartTransfer(isPickup);

        yield return new WaitForSeconds(0.25f);
        UIDialog.ShowProgressBar(LocManager.loc["mission.do.fluid"], LocManager.loc["mission.do.fluid.status"], 0);

        // grab a certain amount of fluid
        if (isPickup)
        {
            Debug.LogWarning("TransferVolume() dock -> hold");

            // The pickup amount is capped by the hold's capacity. For example, a dock with 8000
            // and a capacity of 5000 loads 5000; the dock volume is still set to zero afterwards.
            cachedSourceVolume = Mathf.Min(dockInfo.dockFluid.volume, hold.capacityVolume);
            hold.goodInHold = Entry.Good;

            // Adds a step each frame; the last step can overshoot, which the assignment after the
            // loop corrects.
            while (hold.cargoVolume < cachedSourceVolume)
            {
                float loadingStep = Time.deltaTime * k_VolumeTransferSpeed;

                hold.cargoVolume += loadingStep;
                UIDialog.waitWindowProgress = hold.cargoVolume / cachedSourceVolume;
                yield return null;
            }

            dockInfo.dockFluid.volume = 0f;
            dockInfo.dockFluid.completed = true;
            hold.cargoVolume = cachedSourceVolume;
        }
        else
        {
            Debug.LogWarning("TransferVolume() hold -> dock");

            // The hold's starting volume is the total; each frame moves the same step out of the
            // hold and into the dock.
            cachedSourceVolume = hold.cargoVolume;

            while (hold.cargoVolume > 0f)
            {
                float loadingStep = Time.deltaTime * k_VolumeTransferSpeed;
                
                hold.cargoVolume -= loadingStep;
                dockInfo.dockFluid.volume += loadingStep;
                
                UIDialog.waitWindowProgress = dockInfo.dockFluid.volume / cachedSourceVolume;
                yield return null;
            }

            // Replaces the accumulated steps, which may include overshoot, with the exact amount
            // delivered.
            dockInfo.dockFluid.volume = cachedSourceVolume;
            dockInfo.dockFluid.completed = true;
            hold.cargoVolume = 0f;
            hold.goodInHold = null;
        }

        UIDialog.waitWindowProgress = 1f;

        yield return new WaitForSeconds(0.25f);
        UIDialog.Clear();

        yield return new WaitForSeconds(0.25f);

        // If the pump is null, this logs an error instead of stopping it.
        if (pump != null)
        {
            pump.StopTransfer();
        }
        else
        {
            Debug.LogError("Pump == null");
        }
    }

    /// <summary>
    /// Household variant: it always removes a fixed 2500 units from the hold, whatever isPickup
    /// says; isPickup only reaches the pump. It runs at one fifth of the normal speed, 300 units
    /// per second, so it takes about 8.3 s.
    /// </summary>
    public IEnumerator TransferVolume_Household()
    {
        Mechanics_Pump pump = (Mechanics_Pump)(Mission.TowIsTarget ? Mission.ActiveTruck.attachedTow.loadingMechanic : Mission.ActiveTruck.loadingMechanic);

        VolumeCargoHold hold = (VolumeCargoHold)(Mission.TowIsTarget ? Mission.ActiveTruck.attachedTow.hold : Mission.ActiveTruck.hold);
        float totalAmount, step;

        yield return new WaitForSeconds(0.25f);

        pump.StartTransfer(isPickup);

        yield return new WaitForSeconds(0.25f);
        UIDialog.ShowProgressBar(LocManager.loc["mission.do.fluid"], LocManager.loc["mission.do.fluid.status"], 0);

            Debug.LogWarning("TransferVolume() hold -> dock");

            totalAmount = 0f;
            step = 2500f;
            while (totalAmount < step)
            {
                float loadingStep = Time.deltaTime * k_VolumeTransferSpeed / 5f;
                totalAmount += loadingStep;
                UIDialog.waitWindowProgress = totalAmount / (step);
                yield return null;
            }
            hold.cargoVolume -= step;
            // Below 1 unit, the hold is treated as empty and its good is cleared.
            if (hold.cargoVolume < 1f)
                hold.goodInHold = null;

        UIDialog.waitWindowProgress = 1f;

        yield return new WaitForSeconds(0.25f);
        UIDialog.Clear();

        yield return new WaitForSeconds(0.25f);

        pump.StopTransfer();
    }

    /// <summary>
    /// Coroutine for grain at a silo. It extends the pipe system, if the silo has one, and the
    /// fallpipe, waiting for each to report extended. It then opens the drop, runs the transfer
    /// loop, and undoes these steps in reverse order.
    /// </summary>
    public IEnumerator TransferGrain()
    {
        Debug.LogWarning("TransferGrain()");

        yield return new WaitForSeconds(0.5f);

        // workaround :'(
        if (dockInfo.dockSilo.hasPipesystem)
        {
            dockInfo.dockSilo.extendPipeSystem = true;
            // Waits one frame at a time until the silo reports the pipe system extended.
            while (!dockInfo.dockSilo.isPipesystemExtended)
            {
                yield return null;
            }
        }

        dockInfo.dockSilo.extendFallpipe = true;
        while (!dockInfo.dockSilo.isFallpipeExtended)
        {
            yield return null;
        }

        // The drop is switched on only after both pipes are out.
        dockInfo.dockSilo.drop.active = true;

        Mechanics_Silo pump = (Mechanics_Silo)(Mission.TowIsTarget ? Mission.ActiveTruck.attachedTow.loadingMechanic : Mission.ActiveTruck.loadingMechanic);
        VolumeCargoHold hold = (VolumeCargoHold)(Mission.TowIsTarget ? Mission.ActiveTruck.attachedTow.hold : Mission.ActiveTruck.hold);
        float cachedSourceVolume;

        pump.StartTransfer(isPickup);
        yield return new WaitForSeconds(0.25f);

        if (isPickup)
        {
            UIDialog.ShowProgressBar(LocManager.loc["mission.do.grain"], LocManager.loc["mission.do.grain.status"], 0);

            // Capped by hold capacity in the same way as fluid pickup.
            cachedSourceVolume = Mathf.Min(dockInfo.dockSilo.volume, hold.capacityVolume);
            hold.goodInHold = Entry.Good;

            Debug.LogWarning("TransferGrain() dock -> hold, volume: " + cachedSourceVolume);

            while (hold.cargoVolume < cachedSourceVolume)
            {
                float loadingStep = Time.deltaTime * k_VolumeTransferSpeed;

                hold.cargoVolume += loadingStep;
                UIDialog.waitWindowProgress = hold.cargoVolume / cachedSourceVolume;
                yield return null;
            }

            dockInfo.dockSilo.volume = 0f;
            dockInfo.dockSilo.completed = true;
            hold.cargoVolume = cachedSourceVolume;
        }
        else
        {
            UIDialog.ShowProgressBar(LocManager.loc["mission.do.grain"], LocManager.loc["mission.undo.grain.status"], 0);

            cachedSourceVolume = hold.cargoVolume;
            // The silo is zeroed first, so progress is its refilled volume over the hold's
            // starting volume. For example, 4000 in the hold reads 1500/4000 = 0.375 after one
            // second.
            dockInfo.dockSilo.volume = 0f;

            Debug.LogWarning("TransferGrain() hold -> dock, volume: " + cachedSourceVolume);

            while (hold.cargoVolume > 0f)
            {
                float loadingStep = Time.deltaTime * k_VolumeTransferSpeed;

                hold.cargoVolume -= loadingStep;
                dockInfo.dockSilo.volume += loadingStep;

                UIDialog.waitWindowProgress = dockInfo.dockSilo.volume / cachedSourceVolume;
                yield return null;
            }

            dockInfo.dockSilo.volume = cachedSourceVolume;
            dockInfo.dockSilo.completed = true;
            hold.cargoVolume = 0f;
            hold.goodInHold = null;
        }

        yield return new WaitForSeconds(0.25f);

        dockInfo.dockSilo.drop.active = false;

        pump.StopTransfer();

        dockInfo.dockSilo.extendFallpipe = false;

        // workaround :'(
        if (dockInfo.dockSilo.hasPipesystem)
        {
            // The pipe system retracts 0.5 s after the fallpipe retraction is requested.
            yield return new WaitForSeconds(0.5f);
            dockInfo.dockSilo.extendPipeSystem = false;
        }

        // The bar is set to full only after the equipment is put away, so the dialog stays open
        // through that phase.
        UIDialog.waitWindowProgress = 1f;

        yield return new WaitForSeconds(0.25f);
        UIDialog.Clear();
    }

    /// <summary>
    /// Picks a HUD message from two things: whether the player is at this dock and the transfer
    /// direction. Tank cluster deliveries show the stop count and use the same text at and away
    /// from the dock; garbage dump or container deliveries use the garbage receiver text.
    /// </summary>
    public void ShowMessage()
    {
        if (Dock.ActivePathID != dockPathID)
        {
            if (isPickup)
            {
                UIMessage.Display(LocManager.loc["mission.msg.goto.source"]);
            }
            else
            {
                if (dockInfo.type == DockType.TankCluster)
                    UIMessage.Display(string.Format(LocManager.loc["mission.msg.goto.cluster"], CountStops));
                else if (dockInfo.type == DockType.GarbageDump || dockInfo.type == DockType.GarbageContainer)
                    UIMessage.Display(LocManager.loc["hud.garbage.receiver"]);
                else
                    UIMessage.Display(LocManager.loc["mission.msg.goto.target"]);
            }
        }
        else
        {
            if (isPickup)
            {
                UIMessage.Display(LocManager.loc["mission.msg.do.source"]);
            }
            else
            {
                if (dockInfo.type == DockType.TankCluster)
                    UIMessage.Display(string.Format(LocManager.loc["mission.msg.goto.cluster"], CountStops));
                else if (dockInfo.type == DockType.GarbageDump || dockInfo.type == DockType.GarbageContainer)
                    UIMessage.Display(LocManager.loc["hud.garbage.receiver"]);
                else
                    UIMessage.Display(LocManager.loc["mission.msg.do.target"]);
            }
        }
    }

    /// <summary>
    /// Enlarges and colours the marker, points the mission's dock marker at this dock, and then
    /// starts the per-frame marker scaling.
    /// </summary>
    public void ActivateUI()
    {
        if (UIMarker)
        {
            UIMarker.transform.localScale = Vector3.one * 20f;
            UIMarker.material.SetColor("_Color", Color);
        }
        Mission.SetDockUIMarker(dockInfo.markerPosition);

        hasACtiveUI = true;

        // MissionItem has no base class, so it cannot start coroutines itself; UIMap.Current hosts
        // UpdateUI.
        UIMap.Current.StartCoroutine(UpdateUI());
    }

    public void DeactivateUI()
    {
        // Clearing the flag ends UpdateUI on its next frame, which then resets the marker to base
        // size.
        hasACtiveUI = false;

        if (UIMarker)
        {
            UIMarker.material.SetColor("_Color", Color.grey);
        }
    }

    public IEnumerator UpdateUI()
    {
        while (hasACtiveUI && UIMarker)
        {
            float dist = Vector3.Distance(UIMarker.transform.position, Actor.Position_2D);

            // The scale grows with distance and is capped at 25 units. For example, a distance of
            // 10 gives 6 + 0.4 * 12 = 10.8, and a distance of 25 or more gives 18.
            UIMarker.transform.localScale = Vector3.one * (k_UIMarkerSize_Base + Mathf.Min(dist / 25f, 1f) * k_UIMarkerSize_Offset);

            yield return null;
        }

        // Runs when the loop ends, whether through deactivation or the marker being destroyed; in
        // the latter case the null check skips it.
        if (UIMarker)
            UIMarker.transform.localScale = Vector3.one * k_UIMarkerSize_Base;
    }

    /// <summary>
    /// UIMarker must be assigned, since it is used without a check. The marker moves only in x and
    /// z, keeping its height; the icon sits 45 units toward negative z from it. The 3D line is
    /// moved and redrawn afterwards.
    /// </summary>
    public void SetUIMarker(Vector3 pos)
    {
        UIMarker.transform.position = new Vector3(pos.x, UIMarker.transform.position.y, pos.z);
        if (UIIcon)
            UIIcon.transform.position = new Vector3(pos.x, UIMarker.transform.position.y, pos.z) + Vector3.forward * -45f;
        Mission.Set3DLinePosition(this, pos);

        UILine3D.Update(true, true);
    }
}
