using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh start of the example's game scene, with what the tests use to play it as a player
/// would: clicks, drops, keys and frames. Each test ends with no exception thrown by a script.
/// </summary>
public abstract class GameScene : IDisposable
{
    protected RewardedVideoController Shop => RewardedVideoController.Instance;

    // A fresh start of the game scene: no saved game, no handlers left on the ad events.
    protected GameScene()
    {
        foreach (string name in new[] { "OnRewardedVideoShown", "OnRewardedVideoNotShown" })
            typeof(AdMob).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Program.Start(null);
        Restart();
        Host.Exceptions = 0;
    }

    public void Dispose() => Assert.Equal(0, Host.Exceptions);

    protected static void Restart()
    {
        Host.LoadScene(1);
        Host.Step(Program.Frame);
    }

    protected static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands) Program.Run(command, output);
        Assert.DoesNotContain("error: ", output.ToString());
        return output.ToString();
    }

    protected static GameObject Find(string name) => Program.Find(name);
    protected static Need Need(int index) => NeedsController.I.Needs[index];
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static string Heard() => Do("show").Split('\n').Single(l => l.StartsWith("heard: "));
}
