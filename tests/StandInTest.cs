using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Captures the log and runs the stand-in engine's frames without waiting for the clock.</summary>
public abstract class StandInTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();

    protected StandInTest()
    {
        Host.RealTime = false;
        Application.platform = RuntimePlatform.Android;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.logMessageReceived += OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        Log.Add(condition);
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    protected static void Frames(float seconds)
    {
        for (var time = 0f; time < seconds; time += 0.05f) StandIn.Frame(0.05f);
    }

    /// <summary>Runs frames until the condition holds, for downloads that take real time.</summary>
    protected static void RunUntil(Func<bool> condition)
    {
        for (var i = 0; i < 500 && !condition(); i++)
        {
            StandIn.Frame(0.02f);
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }
}
