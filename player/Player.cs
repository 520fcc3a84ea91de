// Does Unity's part for the four builds: build settings (scene 0 the intro, scene 1 the main scene), platform, page address.
using System;
using System.Collections.Generic;
using System.IO;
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
    /// loads, the intro brings in scene 1, and its first frame has run on return.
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
            // The standalone viewer's scene with AutoLoadPropertyTest in place of ArgumentReceiver.
            case "autoLoad": Mode = ApplicationMode.standaloneViewer; platform = RuntimePlatform.WindowsPlayer; break;
            default: throw new ArgumentException("unknown build '" + build + "': webViewer, standaloneViewer, fullApp or autoLoad");
        }
        Build = build;
        PlayerHost.Reset();
        ResetStatics();
        PlayerHost.Platform = platform;
        // Relative addresses resolve against the page, or a desktop player's working folder.
        PlayerHost.AbsoluteURL = Mode == ApplicationMode.webViewer ? Server.TrimEnd('/') + PagePath
            : new Uri(Directory.GetCurrentDirectory().TrimEnd('/') + "/").AbsoluteUri;
        // Each player keeps its own persistent data, in a folder beside its working folder.
        PlayerHost.PersistentDataPath = Directory.GetCurrentDirectory().TrimEnd('/') + "_persistentData";
        ExternalCalls.Clear();
        PlayerHost.LogHandler = Print;
        // Only the WebGL build has a page to call; elsewhere ExternalCall does nothing.
        PlayerHost.ExternalCallHandler = (function, arguments) =>
        {
            if (Mode != ApplicationMode.webViewer)
                return;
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
        // The main scene's first frame (its Start calls) has run before the page can call.
        PlayerHost.Frame();
    }

    public static void Print(string line)
    {
        if (Output != null)
            Output(line);
    }

    /// <summary>
    /// A new process starts the scripts' static state afresh; a second start in one process
    /// (tests) puts back what the scripts do not set again themselves.
    /// </summary>
    static void ResetStatics()
    {
        EventsController.Instance = null;
        PathNode.allNodes.Clear();
        World.Selectable.selected = null;
        Stairs.textureScale = 1f;
        LoadSaveManager.planLoaded = false;
        LoadSaveManager.loadedPlanName = LoadSaveManager.loadedREID2File = "/_data/Data/Plans/LIST_0/PLSE_0/PLSE_0.reid2";
        LoadSaveManager.loadedPLNFile = LoadSaveManager.alternatePLN = LoadSaveManager.alternateREID = string.Empty;
    }
}
