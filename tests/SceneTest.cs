using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs a scene of its own, with empty player prefs, the network up and the log captured.
public abstract class SceneTest : IDisposable
{
    private readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Log = new StringWriter();
        Console.SetOut(Log);
    }

    protected StringWriter Log { get; private set; }

    public void Dispose()
    {
        Application.Quit();
        Console.SetOut(console);
    }
}
