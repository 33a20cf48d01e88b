/*
 * Component that stores an inspector-editable array of material pairs, each naming an original
 * material and its replacement.
 */
using System;
using UnityEngine;

[Serializable()]
public class MaterialExchangeEntry
{
	public Material original;
	public Material replacement;
}

[AddComponentMenu("Miscellaneous/Material Exchange Map")]
public class MaterialExchangeMap : MonoBehaviour
{
	public MaterialExchangeEntry[] exchanges;
}
