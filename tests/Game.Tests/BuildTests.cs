using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BuildTests
{
	[Fact]
	public void PlayerStarts()
	{
		Assert.Equal(0, Program.Main(new string[0]));
	}
}
