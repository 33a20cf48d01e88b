/*
 * Component on each control prefab, holding its context, its default and current binding, and menu
 * flags. It lazily caches the parsed KeyCode and the localised texts. Assigning keyMapping clears
 * the mapping caches so they are recomputed on the next read.
 */
using System;
using UnityEngine;

[AddComponentMenu("Framework/Input Manager Control")]
public class InputManagerControl : MonoBehaviour
{
    public ControlContext controlContext;

    public string defaultKeyMapping;
    
    private bool hasKeyCode = false;
    private KeyCode _keyCode = KeyCode.None;

    private string _localisedName = "";
    private string _localisedMapping = "";    

    public bool allowRemapping;
    public bool needsToBeMapped;

    public bool isAxis;

    public bool isActionScreen;
    public bool nonInteractiveAction;
    public bool hasActionKeyUpdate;

    public bool isVirtual;

    public int sortingID;

    public Texture2D icon;

    public bool followedBySeparator;

    public bool precededByTitle;

    public string LocalisedName
    {
        get {
            // Cached on first read and looked up by the lowercased object name.
            if (_localisedName == "")
                _localisedName = LocManager.loc[name.ToLower()];
            return _localisedName;
        }
    }

    public string LocalisedMapping
    {
        get {
            // The lookup key is "key_" plus the lowercased mapping, so "Space" reads "key_space".
            if (_localisedMapping == "")
                _localisedMapping = LocManager.loc[("key_" + keyMapping).ToLower()];
            return _localisedMapping;
        }
    }


    private string _keyMapping = "";
    [HideInInspector]
    public string keyMapping
    {
        get { return _keyMapping; }
        set { 
            _keyMapping = value;
            _localisedMapping = "";
            hasKeyCode = false;
        }
    }

    public KeyCode KeyCode
    {
        get
        {
            // Parsing happens once per mapping. A failure, including an empty mapping, logs and
            // still sets hasKeyCode, so _keyCode keeps its previous value until the mapping
            // changes.
            if (!hasKeyCode)
            {
                if (keyMapping == "")
                    Debug.LogWarning("InputManagerControl " + name + " has empty keyMapping, use GetExistingControl() instead");

                try
                {
                    // Enum.Parse is case-sensitive here: "Space" parses but "space" does not.
                    _keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), keyMapping);
                }
                catch (Exception e)
                {
                    Debug.LogError("InputManagerControl " + name + " has no valid keyMapping: " + keyMapping + " (ex=" + e.Message + ")");
                }
                hasKeyCode = true;
            }
            return _keyCode;
        }
    }

    public bool isMapped
    {
        get { 
			return keyMapping != "";
		}
		
	}

}
