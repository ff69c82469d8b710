using Xunit;

public class StartUpTests
{
	[Fact]
	public void InitializeLoadsTheNextLevelThroughLevelLoader()
	{
		GameHost.Start("Initialize");
		GameHost.Run(3f);
		Assert.Contains("== Level License ==", GameHost.Output);
	}
}
