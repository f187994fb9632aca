using Xunit;

public class StartTests
{
    [Fact]
    public void StoryPageStartsAndRunsFrames()
    {
        using var run = new GameRun();
        run.Load("StoryPage").Do("wait 1");
        Assert.True(run.Printed("[scene] StoryPage"));
        Assert.Null(UnityEngine.Engine.lastException);
    }
}
