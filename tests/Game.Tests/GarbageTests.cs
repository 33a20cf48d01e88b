using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The garbage round with the collector, bags thrown in by hand, containers, and the hold's fit check it rests on.
/// </summary>
public class GarbageTests
{
	/// <summary>
	/// A profile with the rear loader whose rounds of the stop south of the depot collect residual waste for the depot's
	/// own garbage dump, as the office offers rounds to the depot; the office commands run before the profile is left
	/// (e.g. a garbage rule).
	/// </summary>
	static void PrepareRound(GameRun run, params string[] office)
	{
		run.OpenOffice("Rear loader RL 20", office);
		string path = Path.Combine(run.DataFolder, "profiles.xml");
		string profiles = Regex.Replace(File.ReadAllText(path, Encoding.Unicode), "<MissionListEntry>.*?</MissionListEntry>", delegate (Match entry)
		{
			if (!entry.Value.Contains("<SourceDockPathID>loc_newtown.dock_garbagecluster_out_00</SourceDockPathID>"))
			{ return entry.Value; }
			string mission = Regex.Replace(entry.Value, "<GoodID>.*?</GoodID>", "<GoodID>trash_residual</GoodID>");
			mission = Regex.Replace(mission, "<TargetDockPathID>.*?</TargetDockPathID>", "<TargetDockPathID>depot_01.dock_garbagedump_in_00</TargetDockPathID>");
			return Regex.Replace(mission, "<DeadlineHour>.*?</DeadlineHour>", "<DeadlineHour>1000</DeadlineHour>");
		}, RegexOptions.Singleline);
		File.WriteAllText(path, profiles, Encoding.Unicode);
	}

	[Fact]
	public void GarbageRoundIsCollectedDumpedAndPaid()
	{
		using (GameRun run = new GameRun())
		{
			PrepareRound(run);
			string output = run.Play(Script("garbage_round.txt"));
			Assert.Contains("label: Residual waste, garbage round From New town to Depot 1", output);
			Assert.Contains("label: Can emptied", output);
			Assert.Contains("label: Collect garbage: stop 3 of 3", output);
			Assert.Contains("Dock_Cluster.Complete()", output);
			Assert.Contains("button: Compress", output);
			Assert.Contains("Dock_Garbage.DisableForMission()", output);
			Assert.Contains("label: Mission complete", output);
			Assert.Contains("label: Payment\nlabel: €60", output);
		}
	}

	[Fact]
	public void BagsAreCarriedToTheTruckAndThrownIn()
	{
		using (GameRun run = new GameRun())
		{
			// The garbage rule puts residual waste in large bags.
			PrepareRound(run, "click Garbage rules", "click Large bag", "click Main menu", "click Yes", "frames 100");
			string output = run.Play(Script("garbage_bags.txt"));
			Assert.Contains("button: Pick up bag", output);
			Assert.Contains("button: Throw in bag", output);
			Assert.Contains("Dock_Cluster.Complete()", output);
		}
	}

	[Fact]
	public void ContainerIsPickedUpAndSetDownAtTheLandfill()
	{
		using (GameRun run = new GameRun())
		{
			run.CreateProfileWithFixedClock();
			// The skip loader is sold once three missions have been done.
			string path = Path.Combine(run.DataFolder, "profiles.xml");
			Regex successful = new Regex("<missionsSuccessful>0</missionsSuccessful>");
			File.WriteAllText(path, successful.Replace(File.ReadAllText(path, Encoding.Unicode), "<missionsSuccessful>3</missionsSuccessful>", 1), Encoding.Unicode);
			run.Play(Join(Continue, new string[] { "click Marketplace", "click Skip loader SL 30", "click Buy", "click Confirm purchase" }));
			// The cheapest container mission (the first one offered) runs from the container by the depot to the landfill's.
			run.SetMission("container_rubble", "loc_newtown.dock_garbagecontainer_out_00", "loc_landfill.dock_garbagecontainer_in_00");
			string output = run.Play(Script("garbage_container.txt"));
			Assert.Contains("button: Pick up container", output);
			Assert.Contains("button: Put down container", output);
			Assert.Contains("label: Mission complete", output);
		}
	}

	[Fact]
	public void GarbageGoesToDumpsAndVehicleDocksButNotToTheDepotsCargoDocks()
	{
		// A Depot dock moves pallets only (Dock_Cargo); a round to the depot ends at its garbage dump or vehicle dock.
		Assert.DoesNotContain(CargoGoodClass.Trash, DockInfo.GetCompatibleGoodClasses(new DockInfo { type = DockType.Depot }));
		Assert.Contains(CargoGoodClass.Pallet, DockInfo.GetCompatibleGoodClasses(new DockInfo { type = DockType.Depot }));
		Assert.Contains(CargoGoodClass.Trash, DockInfo.GetCompatibleGoodClasses(new DockInfo { type = DockType.GarbageDump }));
		Assert.Contains(CargoGoodClass.Trash, DockInfo.GetCompatibleGoodClasses(new DockInfo { type = DockType.Vehicle }));
	}

	[Fact]
	public void EveryGarbageRoundBringsTheCollector()
	{
		// Cans and bags answer the collector only (ActionMark_GarbageItem), and a mission brings him only for the goods
		// GameplaySettings_Garbage lists as needing him: a round of any other garbage could not be collected.
		GameplaySettings_Garbage settings = ((GameObject)Resources.Load("GameplaySettings/Muell")).GetComponent<GameplaySettings_Garbage>();
		foreach (UnityEngine.Object good in Resources.LoadAll("Mission/Goods/Trash"))
		{ Assert.Contains(settings.NeedCollectorGoods, needed => needed.name == good.name); }
	}

	[Fact]
	public void HoldRefusesWhatDoesNotFit()
	{
		TrashCargoHold hold = new GameObject("hold").AddComponent<TrashCargoHold>();
		hold.capacityVolume = 2000;
		hold.cargoVolume = 1950;
		Assert.True(hold.CheckFit(50));
		Assert.False(hold.CheckFit(80));
		UnityEngine.Object.DestroyImmediate(hold.gameObject);
	}
}
