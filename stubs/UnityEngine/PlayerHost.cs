// Stand-in for the native player host: lets a console program register scenes, run frames and read the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerHost
    {
        public static readonly List<string> Log = new List<string>();
        public static Action<string> LogHandler;
        public static Action<string, object[]> ExternalCallHandler;
        public static readonly List<string> OpenedURLs = new List<string>();
        // Application.persistentDataPath; the host sets one folder per player.
        public static string PersistentDataPath;
        public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
        public static string AbsoluteURL = "";
        // Unscaled length of one frame in seconds (Time.deltaTime is this times Time.timeScale).
        public static float DeltaTime = 1f / 60f;
        /// <summary>
        /// Frames a download takes before its WWW is done (0: done at once); Reset sets it back to 0.
        /// </summary>
        public static int DownloadFrames;

        public static void RegisterScene(int buildIndex, Action build) { Engine.scenes[buildIndex] = build; }
        // Deferred to the end of the next frame, as SceneManager.LoadScene.
        public static void LoadScene(int buildIndex) { SceneManagement.SceneManager.LoadScene(buildIndex); }

        public static void Frame() { Engine.Frame(); }
        public static void Run(float seconds)
        {
            int frames = DeltaTime > 0f ? Mathf.CeilToInt(seconds / DeltaTime - 1e-4f) : 1;
            for (int i = 0; i < frames; i++) Engine.Frame();
        }
        // Runs frames until the condition holds (checked before each frame); false if maxSeconds passed first.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = DeltaTime > 0f ? Mathf.CeilToInt(maxSeconds / DeltaTime - 1e-4f) : 1;
            for (int i = 0; i < frames && !condition(); i++) Engine.Frame();
            return condition();
        }

        // A prefab-like asset: a root that is not in the scene (no messages, not found by Find), ready to Instantiate.
        public static GameObject NewAsset(string name)
        {
            GameObject g = new GameObject(name);
            g.m_isAsset = true;
            return g;
        }
        public static void Reset()
        {
            Engine.Reset();
            Log.Clear();
            OpenedURLs.Clear();
            DownloadFrames = 0;
            EngineResetHooks.Run();
        }
    }
}
