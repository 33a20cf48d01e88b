using Xunit;

public class StartTests
{
	[Fact]
	public void HostStartsTheBootSceneAndRunsFrames()
	{
		using (GameRun run = new GameRun())
		{
			string output = run.Play("frames 5");
			Assert.Contains("StateMachine.Start()", output);
		}
	}
}
