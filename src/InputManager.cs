/*
 * Holds the game's control bindings in static tables and answers input queries against them
 * through UnityEngine.Input. Initialize must run before anything else. It loads every
 * InputControls prefab, indexes them by name and context, and builds ordered configurable lists.
 * It then either reads saved mappings from controlsPath or applies the defaults and writes them
 * out, and finally caches the direct action keys. The query methods look controls up by name in
 * AllControls, so an unknown name throws KeyNotFoundException. SaveControls and LoadControls share
 * one binary layout: a count, then name and mapping string pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

public static class InputManager
{
    public static string controlsPath;
    public static bool isReady;
    public static Dictionary<string, InputManagerControl> AllControls;
    public static Dictionary<ControlContext, Dictionary<string, InputManagerControl>> ControlsByContext;

    public static Dictionary<ControlContext, List<InputManagerControl>> ConfigurableControlsByContext;
    /// <summary>
    /// Mappings per context, filled while loading or while applying defaults; this class only ever
    /// appends to these lists.
    /// </summary>
    public static Dictionary<ControlContext, List<string>> KeysOccupied;
    public static Dictionary<ControlContext, List<InputManagerControl>> DirectActionKeys;

    public static ControlContext ActiveControlContext = ControlContext.Base;

    /// <summary>
    /// Unity axis names scanned in this order by GetActiveAxis; the first non-zero axis is the one
    /// reported.
    /// </summary>
    private static readonly string[] inputAxis = new[] { "joy_ax_1", "joy_ax_2", "joy_ax_3", "joy_ax_4", "joy_ax_5", "joy_ax_6", "joy_ax_7", "joy_ax_8" };
    private static KeyCode[] inputKeys;

    public static bool[] InputAxisReset = new bool[4];
    public static bool[] InputDirectionsPressed = new bool[4];
    public static KeyCode lastKeyDown;
    public static string lastAxis;
    public static float lastAxisValue;

    /// <summary>
    /// Only controls in these contexts get configurable lists and sortingID ordering in Initialize.
    /// </summary>
    private static readonly ControlContext[] enableContexts = new[] { ControlContext.Base, ControlContext.Ego, ControlContext.Truck };
    public static List<ControlContext> EnabledControlContexts;

    public static bool log = false;

    public static void SaveControls()
    {
        // Writes an Int32 count, then each control name and its current mapping as length-prefixed
        // UTF-16 strings; LoadControls must read with the same encoding.
        BinaryWriter bw = new BinaryWriter(File.OpenWrite(controlsPath), Encoding.Unicode);
        bw.Write(AllControls.Keys.Count);
        foreach (string s in AllControls.Keys)
        {
            bw.Write(s);
            bw.Write(AllControls[s].keyMapping);
        }
        bw.Close();
    }

    public static void LoadControls()
    {
        BinaryReader br = new BinaryReader(File.OpenRead(controlsPath), Encoding.Unicode);
        int numControls = br.ReadInt32();
        for (int i = 0; i < numControls; i++)
        {
            string controlName = br.ReadString();
            string keyMapping = br.ReadString();

            // Saved names that no longer match a loaded control are warned about and skipped, so
            // the rest of the file still loads.
            if (AllControls.ContainsKey(controlName))
            {
                AllControls[controlName].keyMapping = keyMapping;

                // The per-context list is created the first time that context appears.
                if (!KeysOccupied.ContainsKey(AllControls[controlName].controlContext))
                {
                    KeysOccupied.Add(AllControls[controlName].controlContext, new List<string>());
                }
                KeysOccupied[AllControls[controlName].controlContext].Add(AllControls[controlName].keyMapping);
            }
            else
            {
                Debug.LogWarning("InputManager.LoadControls() could not map loaded key " + controlName);
            }
        }
        br.Close();
    }

    /// <summary>
    /// Restores every default and persists it at once; KeysOccupied is left as it was.
    /// </summary>
    public static void ResetControls()
    {
        foreach (InputManagerControl imc in AllControls.Values)
        {
            imc.keyMapping = imc.defaultKeyMapping;
        }
        InputManager.SaveControls();

        Debug.Log("InputManager.ResetControls() done!");
    }

    /// <summary>
    /// Rebuilds the cache from scratch on every call. A context with no qualifying control gets no
    /// key, so readers need ContainsKey before indexing.
    /// </summary>
    public static void CacheDirectActionKeys()
    {
        DirectActionKeys = new Dictionary<ControlContext, List<InputManagerControl>>();

        int count = 0;

        foreach (InputManagerControl control in AllControls.Values)
        {
            // Virtual controls are never cached, even when flagged for action key updates.
            if (!control.hasActionKeyUpdate || control.isVirtual)
                continue;

            if (!DirectActionKeys.ContainsKey(control.controlContext))
                DirectActionKeys.Add(control.controlContext, new List<InputManagerControl>());

            DirectActionKeys[control.controlContext].Add(control);
            count++;
        }
        if (log)
            Debug.Log("InputManager.CacheDirectActionKeys() cached " + count + " direct action keys");
    }

    public static void Initialize()
    {
        InputManager.controlsPath = BuildManager.SettingsPath + "controls.xml";

        ControlsByContext = new Dictionary<ControlContext, Dictionary<string, InputManagerControl>>();
        ConfigurableControlsByContext = new Dictionary<ControlContext, List<InputManagerControl>>();
        AllControls = new Dictionary<string, InputManagerControl>();
        KeysOccupied = new Dictionary<ControlContext, List<string>>();

        // Control container
        Dictionary<ControlContext, InputManagerControl[]> triggerLists = new Dictionary<ControlContext, InputManagerControl[]>(8);

        // The triggerLists dictionary above gives each enabled context a 64-slot array indexed by
        // sortingID, so sortingID must lie in 0..63.
        List<UnityEngine.Object> ioo = new List<UnityEngine.Object>();
        ioo.AddRange(Resources.LoadAll("InputControls", typeof(GameObject)));
        // Sorting by name fixes the processing order, so a later name replaces an earlier one that
        // shares the same sortingID slot.
        ioo.Sort((a, b) => a.name.CompareTo(b.name));
        EnabledControlContexts = new List<ControlContext>(enableContexts);

        for (int i = 0; i < ioo.Count; i++)
        {
            GameObject controlObject = (GameObject)ioo[i];
            // Every prefab under InputControls is expected to carry an InputManagerControl.
            InputManagerControl controlComponent = controlObject.GetComponent<InputManagerControl>();

            // Axes get their default straight away. Other controls receive a mapping later, from
            // the file or from defaults.
            if (controlComponent.isAxis && controlComponent.keyMapping == "")
                controlComponent.keyMapping = controlComponent.defaultKeyMapping;

            if (!ConfigurableControlsByContext.ContainsKey(controlComponent.controlContext) && EnabledControlContexts.Contains(controlComponent.controlContext))
            {
                ConfigurableControlsByContext.Add(controlComponent.controlContext, new List<InputManagerControl>());
                triggerLists.Add(controlComponent.controlContext, new InputManagerControl[64]);
            }

            if (!ControlsByContext.ContainsKey(controlComponent.controlContext))
                ControlsByContext.Add(controlComponent.controlContext, new Dictionary<string, InputManagerControl>());

            // Virtual controls are indexed only when they are action-screen controls.
            if (!controlComponent.isVirtual || controlComponent.isActionScreen)
            {
                // Only names containing a dot are registered, although ioo.Count in the final log
                // counts every prefab. Duplicate names make Add throw.
                if (controlComponent.name.Contains("."))
                {
                    ControlsByContext[controlComponent.controlContext].Add(controlObject.name, controlComponent);
                    // Axes never enter the configurable lists.
                    if (!controlComponent.isAxis && EnabledControlContexts.Contains(controlComponent.controlContext))
                        triggerLists[controlComponent.controlContext][controlComponent.sortingID] = controlComponent;
                    AllControls.Add(controlObject.name, controlComponent);
                }
            }
        }

        // Walking the slots in ascending order, skipping empties, orders each list by sortingID.
        // For example, IDs 5, 2 and 9 come out as 2, 5, 9.
        foreach (ControlContext cc in triggerLists.Keys)
        {
            for (int j = 0; j < triggerLists[cc].Length; j++)
            {
                if (triggerLists[cc][j] == null)
                    continue;
                ConfigurableControlsByContext[cc].Add(triggerLists[cc][j]);
            }
        }

        // Load Controls from File or apply default
        if (File.Exists(controlsPath))
            LoadControls();
        else
        {
            // With no saved file, each control takes its default, which is recorded in
            // KeysOccupied. The result is saved so the next start takes the LoadControls path.
            foreach (InputManagerControl imc in AllControls.Values)
            {
                imc.keyMapping = imc.defaultKeyMapping;
                if (log)
                    Debug.Log("InputManager.Initialize() KeyCode: " + imc.KeyCode);

                if (!KeysOccupied.ContainsKey(imc.controlContext))
                    KeysOccupied.Add(imc.controlContext, new List<string>());
                KeysOccupied[imc.controlContext].Add(imc.keyMapping);
            }
            SaveControls();
        }

        // Needs AllControls to be complete, so it runs after registration.
        CacheDirectActionKeys();

        // Cache common control run-time variables
        inputKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

        isReady = true;
        Debug.Log("InputManager.Initialize() loaded " + ioo.Count + " control objects");
    }

    /// <summary>
    /// Checks every KeyCode value in enum order and records the first one held; inputKeys is only
    /// set by Initialize.
    /// </summary>
    public static bool GetActiveControl()
    {
        foreach (KeyCode key in inputKeys)
            if (Input.GetKey(key))
            {
                lastKeyDown = key;
                return true;
            }

        return false;
    }

    /// <summary>
    /// lastAxis is cleared when no axis moves, but lastAxisValue keeps its previous reading.
    /// </summary>
    public static bool GetActiveAxis()
    {
        foreach (string axis in inputAxis)
            if (Input.GetAxis(axis) != 0)
            {
                lastAxisValue = Input.GetAxis(axis);
                lastAxis = axis;
                return true;
            }

        lastAxis = "";
        return false;
    }

    public static bool GetControlPressed(string key)
    {
        return Input.GetKey(AllControls[key].KeyCode);
    }

    public static int GetControlValue(string key)
    {
        if (Input.GetKey(AllControls[key].KeyCode)) { return 1; }
        return 0;
    }

    /// <summary>
    /// The two axes are summed without clamping: 0.8 and 0.5 give 1.3.
    /// </summary>
    public static float GetAxis(string prim, string sec)
    {
        return Input.GetAxis(AllControls[prim].keyMapping) + Input.GetAxis(AllControls[sec].keyMapping);
    }

    public static float GetAxis(string prim, string sec, float secFac)
    {
        return Input.GetAxis(AllControls[prim].keyMapping) + (Input.GetAxis(AllControls[sec].keyMapping) * secFac);
    }

    /// <summary>
    /// A held key1 adds 1 and a held key2 subtracts 1, so both together cancel. Axis 0.3 with key1
    /// held gives 1.3.
    /// </summary>
    public static float GetAxis(string axis, string key1, string key2)
    {
        return Input.GetAxis(AllControls[axis].keyMapping) + (Convert.ToInt16(Input.GetKey(AllControls[key1].KeyCode)) - Convert.ToInt16(Input.GetKey(AllControls[key2].KeyCode)));
    }

    /// <summary>
    /// primRaw is a Unity axis name used directly, not a control name.
    /// </summary>
    public static float GetAxisRaw(string primRaw, string sec)
    {
        return Input.GetAxis(primRaw) + Input.GetAxis(AllControls[sec].keyMapping);
    }

    public static float GetAxisRaw(string primRaw, string sec, float secFac)
    {
        return Input.GetAxis(primRaw) + (Input.GetAxis(AllControls[sec].keyMapping) * secFac);
    }

    /// <summary>
    /// Each key contributes only ±1/50. With axis 0 and key1 held the result is 0.02.
    /// </summary>
    public static float GetAxisRaw(string axis, string key1, string key2)
    {
        return Input.GetAxis(axis) + ((Convert.ToSingle(Input.GetKey(AllControls[key1].KeyCode)) - Convert.ToSingle(Input.GetKey(AllControls[key2].KeyCode))) / 50);
    }

    /// <summary>
    /// fac scales the key part: fac 5 with key2 held adds -0.1.
    /// </summary>
    public static float GetAxisRaw(string axis, string key1, string key2, float fac)
    {
        return Input.GetAxis(axis) + (fac * ((Convert.ToSingle(Input.GetKey(AllControls[key1].KeyCode)) - Convert.ToSingle(Input.GetKey(AllControls[key2].KeyCode))) / 50));
    }

    /// <summary>
    /// Returns -1, 0 or 1.
    /// </summary>
    public static int GetControlDifference(string key1, string key2)
    {
        return Convert.ToInt16(Input.GetKey(AllControls[key1].KeyCode)) - Convert.ToInt16(Input.GetKey(AllControls[key2].KeyCode));
    }

    /// <summary>
    /// An unmapped control returns false without touching KeyCode, which would otherwise log a
    /// warning and an error.
    /// </summary>
    public static bool GetExistingControlDown(string key)
    {
        if(!AllControls[key].isMapped) { return false; }
        return Input.GetKeyDown(AllControls[key].KeyCode);
    }

    public static bool GetExistingControlPressed(string key)
    {
        if(!AllControls[key].isMapped) { return false; }
        return Input.GetKey(AllControls[key].KeyCode);
    }

    /// <summary>
    /// Use GetExistingControlDown instead of this or check isMapped before.
    /// </summary>
    public static bool GetControlDown(string key)
    {
        return Input.GetKeyDown(AllControls[key].KeyCode);
    }

    public static bool GetControlUp(string key)
    {
        return Input.GetKeyUp(AllControls[key].KeyCode);
    }

    public static bool IsControl(string key)
    {
        return AllControls.ContainsKey(key);
    }
}
