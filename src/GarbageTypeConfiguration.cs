/*
 * Holds one serializable pairing of a colour ID with a GarbageCanType.
 */
using System;

[Serializable]
public class GarbageTypeConfiguration
{
	public int ColorID;
	public GarbageCanType CanType;

	public GarbageTypeConfiguration()
	{
	}
}
