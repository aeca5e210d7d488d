// Stand-in for UnityEngine.Input, Time, Cursor, Debug, Application, PlayerPrefs and LayerMask: held keys with edges between frames, the loop's clock, settings in memory, the project's layer names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Numbered in sequence here, unlike Unity, whose KeyCode values follow character codes
        /// (Space is 32), so casts to or from int give other numbers.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, Period, Comma, Minus,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return EngineHost.s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && !EngineHost.s_HeldBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !GetKey(key) && EngineHost.s_HeldBefore.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
    }

    public static class Time
    {
        public static float time { get { return (float)EngineHost.s_Time; } }
        /// <summary>
        /// Always 0.02 s here, since every frame is one fixed step; Unity gives the measured length
        /// of the last frame outside FixedUpdate.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FixedStep; } }
        public static float fixedDeltaTime { get { return EngineHost.FixedStep; } }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        /// <summary>
        /// These print to standard error, not to Unity's console or player log.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
    }

    public static class Application
    {
        /// <summary>Set once Quit has been asked for; nothing quits.</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> s_Prefs = new Dictionary<string, string>();
        public static bool HasKey(string key) { return s_Prefs.ContainsKey(key); }
        public static string GetString(string key) { return s_Prefs.TryGetValue(key, out var v) ? v : ""; }
        public static void SetString(string key, string value) { s_Prefs[key] = value; }
    }

    public struct LayerMask
    {
        static string[] s_Layers;
        int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>The layer's index from the project's TagManager.asset (embedded in the game's assembly), or -1.</summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(Layers(), layerName); }
        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
        }

        static string[] Layers()
        {
            if (s_Layers != null) return s_Layers;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || !asm.GetManifestResourceNames().Contains("TagManager.asset")) continue;
                var lines = new StreamReader(asm.GetManifestResourceStream("TagManager.asset")).ReadToEnd().Split('\n');
                return s_Layers = lines.SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-"))
                    .Select(l => l.Trim().Substring(1).Trim()).ToArray();
            }
            return new string[0];
        }
    }
}
