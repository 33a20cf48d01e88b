/*
 * Holds one placed prefab's index and transform and writes them to a binary stream as one int
 * followed by nine floats.
 */
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class InstanceLocation {
	public int prefabID;
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale;
	
	public void Write(BinaryWriter bw) {
		bw.Write(prefabID);
		bw.Write(position.x);
		bw.Write(position.y);
		bw.Write(position.z);
		bw.Write(rotation.x);
		bw.Write(rotation.y);
		bw.Write(rotation.z);
		bw.Write(scale.x);
		bw.Write(scale.y);
		bw.Write(scale.z);
	}
}
