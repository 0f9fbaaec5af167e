// Stand-in for the Unity engine: static services (Debug, Application, Screen, SystemInfo, Input,
// PlayerPrefs), engine enums and the attributes the client uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    // Lines go to the console and to Engine.Log / Engine.Logged.
    public static class Debug
    {
        public static void Log(object message) { Engine.Write("", message); }
        public static void LogWarning(object message) { Engine.Write("[Warning] ", message); }
        public static void LogError(object message) { Engine.Write("[Error] ", message); }
        public static void LogException(Exception exception) { Engine.Write("[Exception] ", exception); }
    }

    public static class Application
    {
        public static string dataPath { get { return Engine.DataPath; } }
        public static string streamingAssetsPath { get { return Engine.StreamingAssetsPath; } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }
        public static bool isMobilePlatform { get { return false; } }
        public static SystemLanguage systemLanguage { get { return Engine.SystemLanguage; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }
        public static int height { get { return Engine.ScreenHeight; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.KeysHeld.Contains(key); }
        public static bool GetMouseButton(int button) { return Engine.MouseButtonsHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return Engine.MouseButtonsDown[button]; }
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }
        public static int touchCount { get { return Engine.TouchCount; } }
    }

    // Kept in memory; Save writes them to PlayerPrefs.json under Application.persistentDataPath,
    // from where a new process reads them back. A value is read only with the type it was set with.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, WriteIndented = true };
        static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json"); } }
        static Store S
        {
            get
            {
                if (store != null) return store;
                try { if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), opts); }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
                return store = store ?? new Store();
            }
        }
        internal static void Drop(bool save) { if (save && store != null) Save(); store = null; }

        public static void SetInt(string key, int value) { DeleteKey(key); S.Ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); S.Floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); S.Strings[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return S.Ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { float v; return S.Floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue) { string v; return S.Strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void DeleteKey(string key) { S.Ints.Remove(key); S.Floats.Remove(key); S.Strings.Remove(key); }
        public static void Save()
        {
            Directory.CreateDirectory(Engine.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S, opts));
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum KeyCode { None = 0, Escape = 27 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
