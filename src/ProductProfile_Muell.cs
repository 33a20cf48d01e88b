/*
 * Holds a fixed set of four GarbageTypeConfiguration entries, which XML serialization writes under
 * GarbageTypeConfigurations. The constructor seeds them with defaults, and Load hands over to
 * GameplaySettings_Garbage.Config.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ProductProfile_Muell
{
	[XmlArray("GarbageTypeConfigurations")]
	[XmlArrayItem("GarbageTypeConfiguration")]
	public GarbageTypeConfiguration[] GarbageConfigs;

	public ProductProfile_Muell()
	{
		// Every slot is created before the assignments below. The assignments fill the slots out
		// of index order: slots 0 and 3 get SmallCan with colours 1 and 6, slot 1 gets LargeBag
		// with 4, and slot 2 gets LargeCan with 5.
		GarbageConfigs = new GarbageTypeConfiguration[4];
		for (int i = 0; i < 4; i++)
		{
			GarbageConfigs[i] = new GarbageTypeConfiguration();
		}
		GarbageConfigs[0].CanType = GarbageCanType.SmallCan;
		GarbageConfigs[0].ColorID = 1;
		GarbageConfigs[2].CanType = GarbageCanType.LargeCan;
		GarbageConfigs[2].ColorID = 5;
		GarbageConfigs[3].CanType = GarbageCanType.SmallCan;
		GarbageConfigs[3].ColorID = 6;
		GarbageConfigs[1].CanType = GarbageCanType.LargeBag;
		GarbageConfigs[1].ColorID = 4;
	}

	public void Load()
	{
		GameplaySettings_Garbage.Config();
	}
}
