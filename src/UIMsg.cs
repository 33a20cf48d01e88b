/*
 * Holds a message's text together with its lifetime and fade values.
 */
using UnityEngine;

public class UIMsg {
    public string text;
    public float lifetime = 10;
    public float fading = 1;

    public UIMsg(string pStr) { text = pStr; }

    
}
