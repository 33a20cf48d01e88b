/*
 * Serializable record pairing a name with a byte array, with no behavior of its own.
 */
using UnityEngine;
using System;

[Serializable()]
public class SerializedMesh
{
    public string name;
    public byte[] data;
}
