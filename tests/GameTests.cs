using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs, played through the example's scenes as a player would: clicks, drops, keys
/// and frames, checking what the screen shows and that no script threw.
/// </summary>
public class GameTests
{
    static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands) Program.Run(command, output);
        return output.ToString();
    }

    [Fact]
    public void StartLeadsFromTheTitleIntoTheGameAfterTheDelay()
    {
        Program.Start(null);
        Host.Exceptions = 0;
        Do("Menu.StartGame");
        Assert.Contains("Loading: \"Loading...\"", Do("show"));
        Program.Wait(0.4f);
        Assert.DoesNotContain("Rooms", Do("show"));
        Program.Wait(0.5f);
        Assert.Contains("KidBear: animation", Do("wait 1", "show"));
        Assert.True(NeedsController.I.Needs[0].CurrentValue < 50);
        Assert.Equal(0, Host.Exceptions);
    }
}
