using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests : GameTest
{
	// The start job: splash and letter (each skipped with a tap), LoadingScreen, then the castle.
	[Fact]
	public void StartRunsIntroThenLoadingScreenThenTheCastle()
	{
		string log = PlayerRun.Run(DataDir, null, null, "show", "wait 1", "touch 500 300", "wait 1", "touch 500 300", "wait 0.7", "show", "wait 8", "show");
		string[] shows = log.Split("scene: ");
		Assert.StartsWith("Intro", shows[1]);
		Assert.StartsWith("LoadingScreen", shows[2]);
		Assert.StartsWith("MainMenu", shows[3]);
		Assert.DoesNotContain("Exception", log);
	}
}
