using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The game as the Player starts it: the server stand-in, fresh PlayerPrefs, the scene table, frames.
public static class Game
{
    public static readonly List<string> Log = new List<string>();

    /// A fresh start at scene "loading", run until the main scene is up.
    public static void Start()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "jh-tests-" + Guid.NewGuid().ToString("N") + ".json");
        Log.Clear();
        Host.Print = Log.Add;
        Host.Start();
        Assert.True(Engine.RunUntil(() => LoginInit.serversJd != null && GameObject.Find("Window") != null && AppGlobal.UM != null, 20), "main scene not loaded");
        Engine.Run(0.2f);
    }

    public static bool Until(Func<bool> cond, float seconds = 15) { return Engine.RunUntil(cond, seconds); }

    public static string Message { get { return AppGlobal.UM.messageRect.txt.text; } }
}
