/*
 * Tests the truck and the driver on foot by playing scripted input commands through GameRun and
 * searching the returned text for log lines and for the "label:" lines that each "screen" command
 * prints. The shared arrays form a chain that tests join in order: Office makes a profile and buys
 * a truck, FreeDrive starts a free drive, WalkToTruck brings the driver to the truck's door and
 * GetIn boards it. Each test then appends its own steps. One test rewrites the saved profile
 * between two plays so that the truck starts with almost no fuel.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

/// <summary>
/// The truck's controls, driving, offences and failure, and the driver on foot.
/// </summary>
public class TruckTests
{
	/// <summary>
	/// The first two commands wait for and dismiss the opening dialog; a test that opens the game
	/// through another menu first drops them.
	/// </summary>
	static readonly string[] Office = { "frames 300", "click OK", "click Start", "click Empty slot", "type Hans", "click Create", "click Hans", "click Continue", "frames 100",
		"click Marketplace", "click Rear loader RL 20", "click Buy", "click Confirm purchase" };
	internal static readonly string[] FreeDrive = { "click Depots", "click >", "click Free drive", "frames 600", "key Space", "frames 60" };
	/// <summary>
	/// WalkToTruck and GetIn are internal so that WorldTests can reuse them after its own free
	/// drive start.
	/// </summary>
	internal static readonly string[] WalkToTruck = { "hold W 260", "hold A 612" };
	/// <summary>Gets in with the automatic gearbox and closes the action menu.</summary>
	internal static readonly string[] GetIn = { "click Get in", "frames 150", "click No", "frames 200", "click Close menu" };

	[Fact]
	public void TruckControlsSwitchEngineLightsWipersCruiseAndGears()
	{
		using (GameRun run = new GameRun())
		{
			// A wait follows each key, so its action is logged before the next key is pressed; the
			// two screens capture the cruise control and gear labels.
			string output = run.Play(Join(Office, FreeDrive, WalkToTruck, GetIn, new string[] { "key F", "frames 90", "key F", "frames 150", "key Space", "frames 40",
				"key Space", "frames 40", "key L", "frames 30", "key Q", "frames 30", "key X", "frames 30", "key H", "frames 30", "hold W 150", "key C", "frames 40",
				"key C", "frames 150", "screen", "key PageUp", "frames 40", "screen" }));
			Assert.Contains("ActionManager.ExecuteAction() truck.drive.ignition", output);
			Assert.Contains("ActionManager.ExecuteAction() truck.drive.manualbrake", output);
			Assert.Contains("ActionManager.ExecuteAction() truck.lights.main", output);
			Assert.Contains("ActionManager.ExecuteAction() truck.lights.leftblinker", output);
			Assert.Contains("ActionManager.ExecuteAction() truck.cockpit.wipers", output);
			Assert.Contains("ActionManager.ExecuteAction() truck.cockpit.honk", output);
			Assert.Contains("label: Cruise control on", output);
			Assert.Contains("label: Gear up", output);
		}
	}

	[Fact]
	public void TruckAcceleratesSteersBrakesAndRecovers()
	{
		using (GameRun run = new GameRun())
		{
			string[] realismOff = { "frames 300", "click OK", "click Settings", "click Advanced", "click Realism mode", "click Back", "click Save" };
			// Office has 13 commands, so this copy keeps the 11 commands from "click Start" on,
			// after the settings script has already dismissed the dialog.
			string[] office = new string[Office.Length - 2];
			Array.Copy(Office, 2, office, 0, office.Length);
			string output = run.Play(Join(realismOff, office, FreeDrive, WalkToTruck, GetIn, new string[] { "hold W 150", "screen", "hold D 40", "hold W 60", "screen",
				"hold S 160", "screen", "key Backspace", "frames 5" }));
			// Captures the number on the label line directly above each "km/h" label, giving one
			// speed per screen; three screens are taken, hence at least three matches.
			MatchCollection speeds = Regex.Matches(output, @"label: (\d+)\nlabel: km/h");
			Assert.True(speeds.Count >= 3, "no speed shown");
			// The second to last speed is read after accelerating and steering, and the last after
			// holding S; braking must leave it lower.
			int fast = int.Parse(speeds[speeds.Count - 2].Groups[1].Value);
			int slow = int.Parse(speeds[speeds.Count - 1].Groups[1].Value);
			Assert.True(fast > 20 && slow < fast, "speed " + fast + " then " + slow);
			// Only the text after the last speed readout is searched, so the Recover call must
			// come from the Backspace key pressed after braking.
			Assert.Contains("Recover()", output.Substring(output.LastIndexOf("km/h")));
		}
	}

	[Fact]
	public void OffencesAreFinedAndCrashesDamageTheTruck()
	{
		using (GameRun run = new GameRun())
		{
			string[] script = Script("offences.txt");
			string output = run.Play(script);
			Assert.Contains("addMissionStats() Redlight: fines +50", output);
			Assert.Contains("addMissionStats() Speeding: fines", output);
			Assert.Contains("addMissionStats() Damage: damages +", output);
			Assert.Contains("label: Damage: 20%", output);
			Assert.Contains("label: Value: €15,878", output);
			// The drive runs into a pedestrian, who screams with one of its hit sounds.
			Assert.Contains("addMissionStats() PassantHit: fines +100", output);
			Assert.DoesNotContain("Exception", output);
		}
	}

	[Fact]
	public void SpeedLimitHoldsOnTheStreetsOnly()
	{
		using (GameRun run = new GameRun())
		{
			// From the depot straight down the grass, then across the town street in front of it.
			string output = run.Play(Join(Office, FreeDrive, WalkToTruck, GetIn, new string[] { "axis joy_ax_2 1", "frames 340", "screen", "frames 100", "screen" }));
			// The first speed readout is the screen taken on the grass, and everything before it
			// belongs to that stretch.
			int grass = output.IndexOf("label: km/h");
			Assert.True(grass > 0, "no speed shown");
			// The "\n$" anchor matches only the number label that ends the text, which is the one
			// right before the first "km/h".
			int speed = int.Parse(Regex.Match(output.Substring(0, grass), @"label: (\d+)\n$").Groups[1].Value);
			Assert.True(speed > 55, "speed " + speed);
			Assert.DoesNotContain("Speeding", output.Substring(0, grass));
			// The later text covers the crossing of the town street, where exceeding the limit is
			// reported.
			Assert.Contains("km/h over the 50 km/h limit", output.Substring(grass));
		}
	}

	static void EmptyTank(GameRun run)
	{
		string path = Path.Combine(run.DataFolder, "profiles.xml");
		// The profile file is read and written as UTF-16, and every fuel element is set to 0.01 so
		// the next drive runs dry quickly.
		File.WriteAllText(path, Regex.Replace(File.ReadAllText(path, Encoding.Unicode), "<fuel>[^<]*</fuel>", "<fuel>0.01</fuel>"), Encoding.Unicode);
	}

	[Fact]
	public void RunningOutOfFuelFailsAndContinuesOrResets()
	{
		using (GameRun run = new GameRun())
		{
			// This first play creates the profile and truck and saves them, so that profiles.xml
			// exists for EmptyTank to edit.
			run.Play(Join(Office, FreeDrive));
			string[] driveDry = Join(Continue, FreeDrive, WalkToTruck, GetIn,
				new string[] { "hold W 90", "frames 30", "screen" });
			EmptyTank(run);
			// The first ">" button on the fuel failure screen continues the drive.
			string output = run.Play(Join(driveDry, new string[] { "click >", "frames 200" }));
			Assert.Contains("Fail() mode=Fuel", output);
			Assert.Contains("label: Out of fuel", output);
			Assert.Contains("label: Costs: €180", output);
			Assert.Contains("GamePlay.ContinueFail()", output);
			// The tank is emptied again so the second drive fails the same way; there ">#2", the
			// second ">" button, resets instead.
			EmptyTank(run);
			output = run.Play(Join(driveDry, new string[] { "click >#2", "frames 200" }));
			Assert.Contains("GamePlay.ResetFail()", output);
		}
	}

	[Fact]
	public void DrivingIntoThePondFailsWithWaterAndResetBringsThePlayerBack()
	{
		using (GameRun run = new GameRun())
		{
			// Backwards from the parking lot through the depot's back gate into the pond behind it.
			string output = run.Play(Join(Office, FreeDrive, WalkToTruck, GetIn, new string[] { "hold S 300", "frames 150", "screen", "click >", "frames 200", "screen" }));
			Assert.Contains("Fail() mode=Water", output);
			Assert.Contains("label: In the water\nlabel: Your vehicle has driven into the water.\nlabel: Continue (disabled)", output);
			// Only the text after the reset is checked, so the water failure screen must not come
			// back.
			int reset = output.IndexOf("GamePlay.ResetFail() stuff has been moved");
			Assert.True(reset > 0, "no reset");
			Assert.DoesNotContain("label: In the water", output.Substring(reset));
		}
	}

	[Fact]
	public void DriverWalksGetsInParksOutAndSwitchesCameras()
	{
		using (GameRun run = new GameRun())
		{
			// Along the parked truck's side and back to its door first: walking by leaves the truck on its lot.
			string output = run.Play(Join(Office, FreeDrive, WalkToTruck, new string[] { "click Close menu", "hold A 90", "hold S 90", "hold D 8", "screen", "click Get in", "frames 150", "screen", "click Yes", "frames 200",
				"click Park", "frames 100", "click Close menu", "hold S 60", "key Alpha1", "frames 10", "hold S 30", "key Alpha2", "frames 10" }));
			// The first screen, taken at the door after walking around the truck, must offer
			// getting in.
			Assert.Contains("button: Get in", output);
			Assert.Contains("label: You got into Vehicle 01.", output);
			Assert.Contains("ActorPlayer.ExitTruck()", output);
			Assert.Contains("CameraControl.SetState() set state to Walking1st", output);
		}
	}
}
