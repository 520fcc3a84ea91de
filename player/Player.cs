// Does Unity's part for the three builds: build settings (scene 0 the intro, scene 1 the main scene), platform, page address.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Player
{
    /// <summary>
    /// The listing server's root (LISTING_SERVER), by default the code's own host, so that
    /// http_proxy routes it to the server stand-in.
    /// </summary>
    public static string Server = Environment.GetEnvironmentVariable("LISTING_SERVER") ?? "http://welvonia.com";

    /// <summary>
    /// Where the web viewer's page sits: two folders below the server root, so ../../_data is the
    /// server's _data folder.
    /// </summary>
    public const string PagePath = "/viewer/web/index.html";

    public static string Build;
    public static ApplicationMode Mode;

    /// <summary>
    /// Every Application.ExternalCall as "ExternalCall function arguments", the page's side.
    /// </summary>
    public static readonly List<string> ExternalCalls = new List<string>();

    /// <summary>
    /// Where log lines, page calls and dumps are printed; null prints nothing.
    /// </summary>
    public static Action<string> Output;

    /// <summary>
    /// Starts a fresh player of that build: everything left by a previous start is gone, scene 0
    /// loads and the intro brings in scene 1, whose objects are built (Awake run) on return.
    /// The scripts read the command line from Environment.GetCommandLineArgs.
    /// </summary>
    public static void Start(string build)
    {
        RuntimePlatform platform;
        switch (build)
        {
            case "webViewer": Mode = ApplicationMode.webViewer; platform = RuntimePlatform.WebGLPlayer; break;
            case "standaloneViewer": Mode = ApplicationMode.standaloneViewer; platform = RuntimePlatform.WindowsPlayer; break;
            case "fullApp": Mode = ApplicationMode.fullApp; platform = RuntimePlatform.WindowsEditor; break;
            default: throw new ArgumentException("unknown build '" + build + "': webViewer, standaloneViewer or fullApp");
        }
        Build = build;
        PlayerHost.Reset();
        ResetStatics();
        PlayerHost.Platform = platform;
        PlayerHost.AbsoluteURL = Mode == ApplicationMode.webViewer ? Server.TrimEnd('/') + PagePath : string.Empty;
        ExternalCalls.Clear();
        PlayerHost.LogHandler = Print;
        PlayerHost.ExternalCallHandler = (function, arguments) =>
        {
            string call = "ExternalCall " + function;
            foreach (object a in arguments)
                call += " " + a;
            ExternalCalls.Add(call);
            Print(call);
        };
        PlayerHost.RegisterScene(0, () => new GameObject("IntroScene").AddComponent<IntroScene>());
        PlayerHost.RegisterScene(1, MainScene.Build);
        PlayerHost.LoadScene(0);
        for (int i = 0; i < 5 && UnityEngine.Object.FindObjectOfType<SystemManager>() == null; i++)
            PlayerHost.Frame();
    }

    public static void Print(string line)
    {
        if (Output != null)
            Output(line);
    }

    /// <summary>
    /// A new process starts the scripts' static fields afresh; a second start in one process
    /// (tests) does the same by clearing them and running their initialisers again.
    /// </summary>
    static void ResetStatics()
    {
        foreach (Type t in typeof(SystemManager).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters || t.IsDefined(typeof(CompilerGeneratedAttribute), false))
                continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly)
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null)
                t.TypeInitializer.Invoke(null, null);
        }
    }
}
