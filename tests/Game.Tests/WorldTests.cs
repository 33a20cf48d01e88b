using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A free drive from the office, its HUD, pause menu, the day turning to night, level props and LOD.
/// </summary>
public class WorldTests
{
	/// <summary>From the start of a profile made by GameRun.CreateProfileWithFixedClock to play in a free drive.</summary>
	static readonly string[] FreeDrive = { "frames 300", "click Start", "click Hans", "click Continue", "frames 100",
		"click Depots", "click >", "click Free drive", "frames 600", "screen", "hold Space 5", "frames 100" };

	static string[] Then(params string[] commands)
	{
		return GameRun.Join(FreeDrive, commands);
	}

	[Fact]
	public void FreeDriveLoadsTheLevelAndStartsPlayOnSpace()
	{
		using (GameRun run = new GameRun())
		{
			run.CreateProfileWithFixedClock();
			string output = run.Play(Then("screen"));
			Assert.Contains("LevelSystem.CreateArea() area loaded: area000", output);
			Assert.Contains("VehicleSpawning.CreatePlayerInLevel() Area 000", output);
			Assert.Contains("label: Press Space to start", output);
			Assert.Contains("box: map_mini\nlabel: No mission\nlabel: 07:", output);
		}
	}

	[Fact]
	public void HudShowsMapsAndTakesAScreenshot()
	{
		using (GameRun run = new GameRun())
		{
			run.CreateProfileWithFixedClock();
			string output = run.Play(Then("screen", "key F4", "screen", "key F4", "key M", "frames 5", "screen", "key M", "key F12", "frames 5"));
			string[] screens = output.Split("label: Press Space to start")[1].Split("label: No mission");
			Assert.Contains("box: map_mini", screens[0]);
			Assert.DoesNotContain("box: map_mini", screens[1]);
			Assert.Contains("box: map_large", screens[2]);
			Assert.Single(Directory.GetFiles(run.DataFolder, "*.png"));
			// The large map turns the main camera off, which the level's LOD object outlives.
			Assert.DoesNotContain("Exception", output);
		}
	}

	[Fact]
	public void PauseMenuShowsControlsAndExitsTheMissionAndTheGame()
	{
		using (GameRun run = new GameRun())
		{
			run.CreateProfileWithFixedClock();
			string output = run.Play(Then("key Escape", "screen", "click Controls", "screen", "click Done", "click Back to game",
				"key Escape", "click Exit mission", "click Yes", "frames 300", "screen", "click Depots", "click >", "click Free drive", "frames 600",
				"hold Space 5", "frames 100", "key Escape", "click Exit game", "screen", "click Yes", "frames 100", "screen"));
			Assert.Contains("label: Game menu\nlabel: The game is paused.\nbutton: Controls\nbutton: Exit mission\nbutton: Exit game\nbutton: Back to game", output);
			Assert.Contains("label: Pause menu", output);
			Assert.Contains("label: Hans Refuse Ltd", output);
			// The program ended: the screen command after the exit prints nothing, so the exit
			// question's screen is the last one with the HUD on it.
			int exit = output.LastIndexOf("label: Do you really want to exit the game?");
			Assert.True(exit > 0, "no exit question");
			Assert.Single(Regex.Matches(output.Substring(exit), "box: map_mini"));
		}
	}

	[Fact]
	public void RadioSwitchesOnStepsAndSwitchesOffInTheTruck()
	{
		using (GameRun run = new GameRun())
		{
			string output = run.Play("frames 300", "click OK", "click Start", "click Empty slot", "type Hans", "click Create", "click Hans", "click Continue", "frames 100",
				"click Marketplace", "click Rear loader RL 20", "click Buy", "click Confirm purchase", "click Depots", "click >", "click Free drive", "frames 600",
				"key Space", "frames 60", "hold W 260", "hold A 612", "click Get in", "frames 150", "click No", "frames 200", "click Close menu",
				"key R", "frames 5", "key Period", "frames 5", "key R", "frames 5");
			int start = output.IndexOf("SoundManager.Radio_Start() track: Radio/");
			int next = output.IndexOf("SoundManager.Radio_Next() track: Radio/");
			int stop = output.IndexOf("SoundManager.Radio_Stop()");
			Assert.True(start > 0 && next > start && stop > next, "radio on, next, off");
		}
	}

	[Fact]
	public void FuelDisplayShowsThePricesGateOpensForTheTruckAndLodStageFollowsTheCamera()
	{
		using (GameRun run = new GameRun())
		{
			// The gas station, with its price display, is bought; the truck backs from its parking lot into the depot's
			// back gate, towards the house by the pond.
			run.OpenOffice("Rear loader RL 20", "click Depots", "click >", "click +#2", "click Yes");
			string output = run.Play(Then(GameRun.Join(TruckTests.WalkToTruck, TruckTests.GetIn, new string[] { "hold S 200", "frames 450", "hold W 60", "frames 20", "hold S 150", "frames 450" })));
			Assert.Matches(@"Prop_FuelDisplay.Start\(\) Petrol €1\.\d\d9, Diesel €1\.\d\d9, Gas €[01]\.\d\d9", output);
			// Driven out and back in while it closes, the gate opens again.
			Assert.Equal(2, Regex.Matches(output, "Prop_Gate.Open\\(\\) gate_back is open").Count);
			int far = output.IndexOf("LODManager.UpdateStages() house_pond stage 1");
			Assert.True(far > 0 && output.IndexOf("LODManager.UpdateStages() house_pond stage 0") > far, "LOD stages far, then near");
		}
	}

	[Fact]
	public void DayTurnsToNight()
	{
		using (GameRun run = new GameRun())
		{
			run.CreateProfileWithFixedClock();
			string output = run.Play(Then("frames 50000", "screen"));
			Assert.Contains("Environment.Sky_DoUpdate() change baseSky to night", output);
			Assert.Contains("ambient: RGBA(0.500, 0.500, 0.500, 1.000) to RGBA(0.100, 0.100, 0.200, 1.000)", output);
			Assert.Contains("label: 18:", output);
		}
	}
}
