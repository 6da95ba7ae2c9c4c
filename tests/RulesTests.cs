using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    [Fact]
    public void SecondsToTimeDropsSecondsOnlyAboveAnHour()
    {
        Assert.Equal("1h:02m", RewardedVideoController.SecondsToTime(3725));
        Assert.Equal("2m:05s", RewardedVideoController.SecondsToTime(125));
        Assert.Equal("60m:00s", RewardedVideoController.SecondsToTime(3600));
    }
}
