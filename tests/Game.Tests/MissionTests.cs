using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

/// <summary>
/// Action marks and a depot gate by hand, a mission run with pallets, pallets loaded by hand, one ending
/// at the vehicle dock, a mission with a trailer, in the Tanker edition fluid pumped by hand, grain through the silo and
/// household tanks stop by stop, gas, repair and modification (parking: TruckTests).
/// </summary>
public class MissionTests
{
	static readonly string[] IntoTheTruck = { "frames 600", "key Space", "frames 60", "hold W 260", "hold A 612", "click Get in", "frames 200", "click Yes", "frames 10",
		"key F", "frames 200", "key Space", "frames 10", "hold W 60" };

	/// <summary>Short pushes on the throttle down the line of docks; a mark's menu stops the truck on it.</summary>
	static string[] Pulses()
	{
		List<string> pulses = new List<string>();
		for (int i = 0; i < 40; i++)
		{ pulses.Add("hold W 12"); pulses.Add("frames 20"); }
		return pulses.ToArray();
	}

	[Fact]
	public void PalletMissionIsLoadedDeliveredAndPaid()
	{
		using (GameRun run = new GameRun())
		{
			run.OpenOffice("Cargo CT 12");
			run.SetMission("pallet_food", "loc_shop.dock_cargo_out_00", "loc_shop.dock_cargo_in_00");
			string output = run.Play(Join(Continue, new string[] { "click Missions", "click >", "click iconStartWhite" }, IntoTheTruck, Pulses(),
				new string[] { "screen", "click Load automatically", "frames 300" }, Pulses(), new string[] { "click Unload automatically", "frames 300", "screen",
				"click Back to office", "frames 300", "click Company", "screen" }));
			Assert.Contains("button: Load automatically", output);
			Assert.Contains("Mission.DoTask_Auto()", output);
			Assert.Contains("label: Mission complete", output);
			Assert.Contains("label: Money earned:\nlabel: €62", output);
		}
	}

	[Fact]
	public void PalletsAreLoadedByHandThroughTheHatch()
	{
		using (GameRun run = new GameRun())
		{
			run.OpenOffice("Cargo CT 12");
			run.SetMission("pallet_food", "loc_shop.dock_cargo_out_00", "loc_shop.dock_cargo_in_00");
			// The driver gets out by the cab and walks round the truck's right side to the hatch behind it: each key walks
			// diagonally, two keys in turn walk straight.
			List<string> toTheHatch = new List<string> { "click Load by hand", "frames 300", "click Close menu", "hold S 30" };
			for (int i = 0; i < 32; i++)
			{ toTheHatch.Add("hold S 10"); toTheHatch.Add("hold D 10"); }
			for (int i = 0; i < 9; i++)
			{ toTheHatch.Add("hold W 10"); toTheHatch.Add("hold D 10"); }
			for (int i = 0; i < 6; i++)
			{ toTheHatch.Add("hold W 10"); toTheHatch.Add("hold A 10"); }
			string output = run.Play(Join(Continue, new string[] { "click Missions", "click >", "click iconStartWhite" }, IntoTheTruck, Pulses(), toTheHatch.ToArray(),
				new string[] { "click Open", "frames 300", "key Tab", "click Lower", "frames 600", "key Tab", "click Close", "frames 600" }));
			Assert.Contains("Mission.DoTask_Manual()", output);
			Assert.Contains("setup part of mission loc_shop.dock_cargo_in_00", output);
		}
	}

	[Fact]
	public void MissionEndsWithTheTruckParkedAtTheVehicleDock()
	{
		using (GameRun run = new GameRun())
		{
			run.OpenOffice("Cargo CT 12");
			run.SetMission("pallet_food", "loc_shop.dock_cargo_out_00", "depot_01.dock_vehicle_in_00");
			string output = run.Play(Join(Continue, new string[] { "click Missions", "click >", "click iconStartWhite" }, IntoTheTruck, Pulses(),
				new string[] { "click Load automatically", "frames 300" }, Pulses(), new string[] { "click Park vehicle", "frames 600", "screen" }));
			Assert.Contains("ActorPlayer.ExitTruck()", output);
			Assert.Contains("label: Mission complete", output);
		}
	}

	[Fact]
	public void TrailerIsCoupledLoadedAndUncoupledOnAMissionWithTow()
	{
		using (GameRun run = new GameRun())
		{
			run.OpenOffice("Cargo CT 12", "click Marketplace", "click Pallet trailer", "click Buy", "click Confirm purchase");
			run.SetMission("pallet_food", "loc_shop.dock_cargo_out_00", "loc_market.dock_cargo_in_00", "Double");
			string[] automatic = (string[])IntoTheTruck.Clone();
			automatic[Array.IndexOf(automatic, "click Yes")] = "click No";
			// The trailer waits behind the depot's parking lot; the parking lot's menu stops the truck on the way back.
			string[] backToTheTrailer = { "hold S 600", "click Close menu", "hold S 30", "frames 10", "hold S 30", "frames 10", "hold S 30", "frames 10", "hold S 30", "frames 10" };
			string[] load = { "click Load automatically", "frames 300" };
			string[] unload = { "click Unload automatically", "frames 300" };
			string output = run.Play(Join(Continue, new string[] { "click Missions", "click >", "click iconStartWhite" }, automatic, Pulses(), load, backToTheTrailer,
				new string[] { "click Couple tow", "frames 300", "hold W 30", "frames 30", "click Close menu" }, Pulses(), load, Pulses(), unload,
				new string[] { "hold S 600", "click Uncouple tow", "frames 300" }, Pulses(), unload, new string[] { "frames 300", "screen" }));
			Assert.Contains("ConnectToCarrier()", output);
			Assert.Contains("label: Mission complete", output);
			Assert.DoesNotContain("Exception", output);
		}
	}

	[Theory]
	[InlineData("depot_01")]
	[InlineData("depot_02")]
	public void DepotsHaveTheTowDockThatMissionsWithTowUse(string depot)
	{
		// The office may start or end a mission with tow at a depot (MissionEntry.Create does not ask hasTowDock there);
		// the trailer is picked up and dropped at the location's tow dock.
		LocationDepotInfo info = ((UnityEngine.GameObject)UnityEngine.Resources.Load("Mission/Depots/" + depot)).GetComponent<LocationDepotInfo>();
		Assert.Equal(depot + ".dock_tow_in_00", info.TowDock.PathID);
	}

	[Fact]
	public void FluidIsPumpedByHandAndDeliveredInTheTankerEdition()
	{
		using (GameRun run = new GameRun("-build", "Tanker"))
		{
			run.OpenOffice("Tanker TK 12");
			run.SetMission("fluid_heatingoil", "loc_tankfarm.dock_pump_out_00", "loc_farm.dock_pump_in_00");
			// By hand at the tank farm: open the truck's pump box, take the hose to the dock's pump, pump, put the hose back.
			string output = run.Play(Script("tanker_fluid.txt"));
			Assert.Contains("Mechanics_Pump.StartPump()", output);
			Assert.Contains("TransferVolume() dock -> hold", output);
			Assert.Contains("label: Mission complete", output);
		}
	}

	[Fact]
	public void GrainIsLoadedAndUnloadedThroughTheSiloInTheTankerEdition()
	{
		using (GameRun run = new GameRun("-build", "Tanker"))
		{
			run.OpenOffice("Silo SL 25");
			run.SetMission("silo_grain", "loc_farm.dock_silo_out_00", "loc_mill.dock_silo_in_00");
			string output = run.Play(Script("tanker_silo.txt"));
			Assert.Contains("TransferGrain() dock -> hold", output);
			Assert.Contains("TransferGrain() hold -> dock", output);
			Assert.Contains("label: Mission complete", output);
		}
	}

	[Fact]
	public void HouseholdTanksAreFilledStopByStopInTheTankerEdition()
	{
		using (GameRun run = new GameRun("-build", "Tanker"))
		{
			run.OpenOffice("Tanker TK 12");
			run.SetMission("fluid_heatingoil", "loc_tankfarm.dock_pump_out_00", "loc_households.dock_tankcluster_in_00");
			// The first of the three stops is done by hand with the hose, the others automatically.
			string output = run.Play(Script("tanker_households.txt"));
			Assert.Contains("label: Stop 1 of 3 done. Drive to the next stop.", output);
			Assert.Contains("Dock_Cluster.Complete()", output);
			Assert.Contains("label: Mission complete", output);
		}
	}

	[Fact]
	public void DepotDockGateIsOpenedAndClosedByHand()
	{
		using (GameRun run = new GameRun())
		{
			run.OpenOffice("Cargo CT 12");
			run.SetMission("pallet_food", "depot_01.dock_depot_out_00", "loc_shop.dock_cargo_in_00");
			string output = run.Play(Join(Continue, new string[] { "click Missions", "click >", "click iconStartWhite", "frames 600", "key Space", "frames 60",
				"hold W 443", "hold D 503", "frames 10", "click Open dock", "frames 300", "key Tab", "screen", "click Close dock", "frames 300" }));
			Assert.Contains("CargoDock.SetOpenState() state=True", output);
			Assert.Contains("button: Open dock (disabled)\nbutton: Close dock\n", output);
			Assert.Contains("CargoDock.SetOpenState() state=False", output);
		}
	}

	[Fact]
	public void DangerousCargoFailsOnACrashAndAnAbandonedMissionKeepsItsFines()
	{
		using (GameRun run = new GameRun())
		{
			run.OpenOffice("Cargo CT 12");
			run.SetMission("pallet_cleaners", "loc_shop.dock_cargo_out_00", "loc_shop.dock_cargo_in_00");
			string[] start = Join(Continue, new string[] { "click Missions", "click >", "click iconStartWhite" });
			string[] intoTheTruck = new string[IntoTheTruck.Length - 1];
			System.Array.Copy(IntoTheTruck, intoTheTruck, intoTheTruck.Length);
			List<string> crash = new List<string> { "hold W 20", "hold A 10" };
			for (int i = 0; i < 40; i++)
			{
				crash.Add("click Close menu");
				// Beside the street lamp the truck turns into it: its side meets the lamp.
				if (i == 29)
				{ crash.Add("hold A 6"); }
				crash.Add("hold W 10");
				crash.Add("frames 5");
			}
			string output = run.Play(Join(start, intoTheTruck, crash.ToArray(), new string[] { "screen" }));
			Assert.Contains("Fail() mode=MissionCargoCondition", output);
			Assert.Contains("label: Mission failed", output);
			Assert.Contains("label: The cargo was damaged too much.", output);
			// Part throttle down from the depot and across the town street, just over its limit there.
			output = run.Play(Join(start, IntoTheTruck, new string[] { "axis joy_ax_2 0.38", "frames 520", "axis joy_ax_2 0", "key Escape", "frames 10", "click Exit mission", "frames 10",
				"click Yes", "frames 300", "click Company", "screen" }));
			Assert.Contains("addMissionStats() Speeding: fines +25", output);
			Assert.Contains("label: Missions failed:\nlabel: 1", output);
		}
	}

	[Fact]
	public void TruckIsRefuelledRepairedAndModifiedAtTheDepot()
	{
		using (GameRun run = new GameRun())
		{
			run.OpenOffice("Cargo CT 12", "click Depots", "click >", "click +#2", "click Yes", "click +#2", "click Yes");
			string path = Path.Combine(run.DataFolder, "profiles.xml");
			string profiles = File.ReadAllText(path, Encoding.Unicode);
			profiles = Regex.Replace(profiles, "<fuel>[^<]*</fuel>", "<fuel>50</fuel>");
			File.WriteAllText(path, Regex.Replace(profiles, "<damage>[^<]*</damage>", "<damage>30</damage>"), Encoding.Unicode);
			string output = run.Play(Join(Continue, new string[] { "click Depots", "click >", "click Free drive" }, IntoTheTruck, Pulses(),
				new string[] { "click Refuel", "click Fill up", "screen", "click Close" }, Pulses(), new string[] { "click Repair", "click Repair now", "frames 900",
				"key Tab", "click Modify", "click Diesel, automatic (€2,000)", "click Change engine", "frames 600", "screen" }));
			Assert.Contains("label: The tank is full.", output);
			Assert.Contains("<damage>0</damage>", File.ReadAllText(path, Encoding.Unicode));
			// The new engine has the automatic gearbox, which the dashboard shows.
			Assert.Contains("label: Auto", output);
		}
	}
}
