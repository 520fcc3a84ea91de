// Resets the engine stand-in's static periphery state (input, screen, event system, settings) for PlayerHost.Reset.
namespace UnityEngine
{
    internal static class EngineResetHooks
    {
        public static void Run()
        {
            Input.ResetState();
            Screen.ResetState();
            UnityEngine.EventSystems.EventSystem.ResetState();
            QualitySettings.ResetState();
            RenderSettings.ResetState();
            GUI.ResetState();
        }
    }
}
