// Shared start for the tests: the listing server stand-in in-process on a free loopback port,
// http_proxy pointed at it, and the player's own builds and commands.
using System;
using System.IO;
using System.Reflection;
using ListingStub;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    public static ListingServer Server;
    public static string Data = Path.Combine(AppContext.BaseDirectory, "data");
    public static string PlayerDir = Path.Combine(Data, "viewer", "bin");
    /// <summary>
    /// The player's settings file, in its persistent folder beside the working folder.
    /// </summary>
    public static string Settings = Path.Combine(PlayerDir + "_persistentData", "Settings.cfg");

    // The run starts from no saved settings.
    static Harness()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Settings));
        File.Delete(Settings);
    }

    /// <summary>
    /// The listing server stand-in on a free loopback port, http_proxy pointed at it before the
    /// first download; started once for the whole run.
    /// </summary>
    public static void Serve()
    {
        if (Server != null)
            return;
        Server = new ListingServer(Data);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Start(0));
    }

    /// <summary>
    /// Fresh player of that build, with the server up. The desktop builds read ../../_data from
    /// their working folder, so it sits two below the data. A command line, when given, is what
    /// the scripts read from Environment.GetCommandLineArgs while the player starts.
    /// </summary>
    public static void Start(string build, string commandLine = null)
    {
        Serve();
        Directory.SetCurrentDirectory(Directory.CreateDirectory(PlayerDir).FullName);
        Player.Output = null;
        if (commandLine == null)
        {
            Player.Start(build);
            return;
        }
        FieldInfo args = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
        object own = args.GetValue(null);
        args.SetValue(null, new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), build, commandLine });
        try
        {
            Player.Start(build);
        }
        finally
        {
            args.SetValue(null, own);
        }
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    public static void Wait(float seconds)
    {
        PlayerHost.Run(seconds);
    }

    public static void WaitFor(Func<bool> condition, float seconds = 10)
    {
        Assert.True(PlayerHost.RunUntil(condition, seconds), "condition not met in " + seconds + " s");
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static GameObject Go(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>
    /// A left click at that screen point: move, press, release, a frame each.
    /// </summary>
    public static void ClickAt(Vector3 screen)
    {
        Run("mouse " + F(screen.x) + " " + F(screen.y), "press", "release");
    }

    public static void ClickOn(Vector3 world)
    {
        ClickAt(Camera.main.WorldToScreenPoint(world));
    }

    public static string F(float v)
    {
        return v.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string Listing(int list, int plan, string ext)
    {
        return "http://welvonia.com/_data/Data/Plans/LIST_" + list + "/PLSE_" + plan + "/PLSE_" + plan + "." + ext;
    }
}
