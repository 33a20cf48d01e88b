using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Job G10: the garbage round with the collector, and the hold's fit check it rests on.
/// </summary>
public class GarbageTests
{
	[Fact]
	public void CollectorEmptiesACanWithTheHookAndTheStopCountAdvances()
	{
		using (GameRun run = new GameRun())
		{
			run.Play("frames 300", "click OK", "click Start", "click Empty slot", "type Hans", "click Create", "click Hans", "click Continue", "frames 100",
				"click Marketplace", "click Rear loader RL 20", "click Buy", "click Confirm purchase");
			// The rounds of the stop by the depot collect residual waste, which comes in small cans.
			string path = Path.Combine(run.DataFolder, "profiles.xml");
			string profiles = Regex.Replace(File.ReadAllText(path, Encoding.Unicode), "<MissionListEntry>.*?</MissionListEntry>", delegate (Match entry)
			{
				return entry.Value.Contains("loc_newtown.dock_garbagecluster_out_00") ? Regex.Replace(entry.Value, "<GoodID>trash_[a-z]+</GoodID>", "<GoodID>trash_residual</GoodID>") : entry.Value;
			}, RegexOptions.Singleline);
			File.WriteAllText(path, profiles, Encoding.Unicode);
			string output = run.Play(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Scripts", "garbage_round.txt")));
			Assert.Contains("Actor.Driver.SetCarryMode() Trashcan", output);
			Assert.Contains("label: Can emptied", output);
			Assert.Contains("Dock_Cluster.Next()", output);
		}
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
