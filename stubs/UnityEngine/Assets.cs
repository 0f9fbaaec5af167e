// Stand-in for the Unity engine: assets and loading (Sprite, Texture, Material, Shader, TextAsset,
// AudioClip, Resources, WWW, AssetBundle). Text assets are read from files under
// Engine.ResourcesPath; art, sound and prefabs are blank placeholders (or host-registered
// prefabs); asset bundles load nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Rect rect { get; internal set; } = new Rect(0, 0, 100, 100);
        public Vector2 pivot { get; internal set; } = new Vector2(50, 50);
    }

    public class Texture : Object { internal Texture() { } }
    public sealed class Texture2D : Texture { internal Texture2D() { } }
    public sealed class Shader : Object { internal Shader() { } }
    public sealed class AudioClip : Object { internal AudioClip() { } }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Material() { }
        public Shader shader { get; set; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExts = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Type[] blanks = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Material) };

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // A text file under the Resources folder gives a TextAsset; a Sprite, Texture, AudioClip,
        // Material or prefab GameObject is a blank placeholder named by its path, unless the host
        // registered a prefab for the path (Engine.RegisterPrefab).
        static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var o) && o) return o;
            o = null;
            if (type == typeof(Object) || type == typeof(TextAsset))
                foreach (var ext in textExts)
                {
                    string f = Path.Combine(Engine.ResourcesPath, path + ext);
                    if (File.Exists(f)) { o = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(f)); break; }
                }
            if (o == null && (type == typeof(Object) || type == typeof(GameObject))) o = Engine.RegisteredPrefab(path) ?? new GameObject(path, true, true, true);
            if (o == null && Array.IndexOf(blanks, type) >= 0) o = Engine.BlankAsset(type, path);
            if (o != null) cache[key] = o;
            return o;
        }

        // Sprites: one blank per image file found under the folder, named by the file name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(Engine.ResourcesPath, path);
            if (typeof(T).IsAssignableFrom(typeof(Sprite)) && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    if (Array.IndexOf(new[] { ".png", ".jpg", ".jpeg", ".psd", ".tga" }, Path.GetExtension(f).ToLowerInvariant()) >= 0)
                        list.Add((T)Engine.BlankAsset(typeof(Sprite), Path.GetFileNameWithoutExtension(f)));
            return list.ToArray();
        }
    }

    // Reads a local file (a plain path or file:// URL) at once. There is no network: an http(s)
    // URL completes at once with an error and no bytes.
    public sealed class WWW : IDisposable
    {
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    throw new IOException("no network in the headless stand-in: " + url);
                bytes = File.ReadAllBytes(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url);
            }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
        }
        public byte[] bytes { get; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public string error { get; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public void Dispose() { }
    }

    // Asset bundles are not available: every load completes at once with no bundle.
    public sealed class AssetBundle : Object
    {
        AssetBundle() { }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Fail(path); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return Fail("memory"); }
        static AssetBundleCreateRequest Fail(string what)
        {
            Debug.LogWarning("AssetBundle not loaded (" + what + "): asset bundles are not available in the headless stand-in");
            return new AssetBundleCreateRequest { isDone = true };
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get { return null; } }
    }
}
