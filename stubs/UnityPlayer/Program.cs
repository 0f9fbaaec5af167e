// Stand-in for the Unity player: the host program. It loads the client's first scene, runs
// frames in real time (Awake, Start, Update, FixedUpdate, coroutines) and prints the log. Typed
// lines stand for the player's touches, which in Unity reach the scripts through the scene's
// wiring: a button calls a method of a script, an input field, toggle, slider or dropdown holds
// a value.
//   call <Script>[i] <Method or Button field> [args…]   press: run a method of a live script
//   set  <Script>[i] <field> <value>                    type/tick/slide/pick on one of its inputs
//   pointer <x,y>                                       move the pointer (Input.mousePosition)
//   wait <seconds>                                      let the game run
//   show [<Script>[i]]                                  the script's UI fields (no script: the
//                                                       loaded scenes and live scripts)
//   quit
// <Script> is a client script type; [i] picks the i-th live one (from 0; default 0, and for
// show every one). Arguments are converted to the parameter types: numbers, true/false, enum
// names, x,y[,z] vectors, x,y for a PointerEventData (its delta, at the pointer), null, and
// Script[i] for a script parameter. Quote an argument that holds spaces. Lines typed together
// run a frame apart, as taps do; quit sends OnApplicationQuit and destroys every object.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const int FramesPerSecond = 30;
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Assembly client = typeof(Title).Assembly;
    static volatile bool stop;

    /// Starts the client: persistent data in the first argument, else $PERSISTENT_DATA_PATH, else
    /// the default folder (ClientScenes.Register); "--scene NAME" starts with that scene instead
    /// of the player's first scene (GM, GMLogin, Editor, Lobby).
    public static int Main(string[] args)
    {
        // The player runs against this machine's server unless GAME_SERVER_IP names another.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_IP"))) Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1");
        string persistent = null, firstScene = ClientScenes.FirstScene;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene" && i + 1 < args.Length) firstScene = args[++i];
            else if (persistent == null) persistent = args[i];
        }
        persistent = persistent ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        ClientScenes.Register(string.IsNullOrEmpty(persistent) ? null : persistent);
        Console.OutputEncoding = Encoding.UTF8;
        Console.WriteLine("[player] data " + Engine.DataPath + ", persistent data " + Engine.PersistentDataPath
            + ", server " + (Environment.GetEnvironmentVariable("GAME_SERVER_IP") ?? "(built-in)"));
        Console.WriteLine("[player] " + Usage);

        var input = new ConcurrentQueue<string>();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };
        var reader = new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) input.Enqueue(l); }) { IsBackground = true };
        reader.Start();

        Engine.LoadFirstScene(firstScene);
        var clock = Stopwatch.StartNew();
        double last = 0, resumeAt = 0;
        while (!stop && !Engine.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            // Like Unity's maximum delta time, a long stall counts as a third of a second.
            Frame((float)Math.Min(now - last, 1.0 / 3));
            last = now;
            while (now >= resumeAt && input.TryDequeue(out string line))
            {
                var words = Split(line);
                if (words.Count == 0) continue;
                Console.WriteLine("> " + line.Trim());
                if (words[0] == "quit") { stop = true; break; }
                if (words[0] == "wait" && words.Count == 2 && TryFloat(words[1], out float s)) { resumeAt = now + s; break; }
                Console.WriteLine(Execute(line));
                break;
            }
            double next = last + 1.0 / FramesPerSecond - clock.Elapsed.TotalSeconds;
            if (next > 0) Thread.Sleep(TimeSpan.FromSeconds(next));
        }
        // Saves PlayerPrefs after the objects' OnDestroy, as the engine's Reset does.
        Engine.Quit();
        return 0;
    }

    /// Runs one typed line and returns what it prints. "wait" runs frames of 1/30 s on the
    /// engine's clock at once, so a test drives the client exactly as typed input does.
    public static string Execute(string line)
    {
        var w = Split(line);
        if (w.Count == 0) return "";
        try
        {
            switch (w[0])
            {
                case "call":
                    if (w.Count < 3) break;
                    return Call(Find(w[1]), w[2], w.GetRange(3, w.Count - 3));
                case "set":
                    if (w.Count < 4) break;
                    return Set(Find(w[1]), w[2], string.Join(" ", w.GetRange(3, w.Count - 3)));
                case "pointer":
                    if (w.Count != 2 || !TryConvert(w[1], typeof(Vector3), out object at)) break;
                    Engine.MousePosition = (Vector3)at;
                    return "pointer at " + Engine.MousePosition;
                case "wait":
                    if (w.Count != 2 || !TryFloat(w[1], out float seconds)) break;
                    int frames = (int)Math.Ceiling(seconds * FramesPerSecond);
                    for (int i = 0; i < frames; i++) Frame(1f / FramesPerSecond);
                    return "waited " + seconds + " s";
                case "show":
                    if (w.Count == 1) return ShowAll();
                    if (w.Count == 2) return Show(w[1]);
                    break;
                case "quit":
                    return "quit";
            }
        }
        catch (CommandError e) { return "error: " + e.Message; }
        catch (Exception e) { Debug.LogException(e); return "error: " + e.GetType().Name + ": " + e.Message; }
        return "usage: " + Usage;
    }

    const string Usage = "call <Script>[i] <method|button> [args…] | set <Script>[i] <field> <value> | pointer <x,y> | wait <seconds> | show [<Script>[i]] | quit";

    static void Frame(float dt)
    {
        try { Engine.Frame(dt); }
        catch (Exception e) { Console.WriteLine("[player] frame failed: " + e); }
    }

    // ------------------------------------------------------------------ call and set

    static string Call(MonoBehaviour script, string name, List<string> args)
    {
        var methods = new List<MethodInfo>();
        for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            methods.AddRange(t.GetMethods(Members).Where(m => m.Name == name && !m.IsGenericMethod));
        foreach (var m in methods)
        {
            var ps = m.GetParameters();
            if (args.Count > ps.Length || args.Count < ps.Count(p => !p.IsOptional)) continue;
            var values = new object[ps.Length];
            bool ok = true;
            for (int i = 0; i < ps.Length && ok; i++)
                if (i < args.Count) ok = TryConvert(args[i], ps[i].ParameterType, out values[i]);
                else values[i] = ps[i].DefaultValue;
            if (!ok) continue;
            object result;
            try { result = m.Invoke(script, values); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return "error: " + Describe(script) + "." + name + " threw " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message;
            }
            if (result is IEnumerator routine) { script.StartCoroutine(routine); return "started " + Describe(script) + "." + name; }
            return m.ReturnType == typeof(void) ? "ok" : "returned " + Format(result);
        }
        if (methods.Count > 0)
            throw new CommandError(Describe(script) + "." + name + " takes (" + string.Join(" | ", methods.Select(m => string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)))) + ")");
        // A button the code wired itself (onClick.AddListener): pressing it runs its listeners.
        if (FieldValue(script, name) is Button button)
        {
            button.onClick.Invoke();
            return "pressed " + name + (button.gameObject.activeInHierarchy ? "" : " (hidden)");
        }
        throw new CommandError(script.GetType().Name + " has no method or button " + name);
    }

    // Sets an input the way a player does: typed text (then editing ends; a Text is the text an
    // input field shows), a tick, a slider position, a dropdown choice. The input's events fire as
    // the stand-in's uGUI fires them.
    static string Set(MonoBehaviour script, string field, string value)
    {
        object target = FieldValue(script, field);
        switch (target)
        {
            case InputField input:
                input.text = value;
                input.onEndEdit.Invoke(input.text);
                return field + " = \"" + input.text + "\"";
            case Text text:
                text.text = value;
                return field + " = \"" + text.text + "\"";
            case Toggle toggle:
                if (!TryConvert(value, typeof(bool), out object on)) break;
                toggle.isOn = (bool)on;
                return field + " = " + toggle.isOn;
            case Slider slider:
                if (!TryFloat(value, out float f)) break;
                slider.value = f;
                return field + " = " + Format(slider.value);
            case Dropdown dropdown:
                if (!int.TryParse(value, out int choice)) break;
                dropdown.value = choice;
                return field + " = " + dropdown.value;
            case null:
                throw new CommandError(script.GetType().Name + "." + field + " is not set");
            default:
                throw new CommandError(script.GetType().Name + "." + field + " is a " + target.GetType().Name + ", not an InputField, Text, Toggle, Slider or Dropdown");
        }
        throw new CommandError("cannot set " + field + " to \"" + value + "\"");
    }

    // ------------------------------------------------------------------ show

    static string ShowAll()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scenes: " + string.Join(", ", Engine.LoadedScenes) + " (active " + Engine.ActiveSceneName + ")");
        var counts = new Dictionary<string, int>();
        foreach (var s in Scripts(null)) { string n = s.GetType().Name; counts[n] = counts.TryGetValue(n, out int c) ? c + 1 : 1; }
        sb.Append("scripts: " + string.Join(", ", counts.Select(p => p.Value > 1 ? p.Key + " x" + p.Value : p.Key)));
        return sb.ToString();
    }

    static string Show(string reference)
    {
        ParseReference(reference, out Type type, out int index);
        var all = Scripts(type);
        if (all.Count == 0) throw new CommandError("no live " + type.Name);
        if (index >= all.Count) throw new CommandError("only " + all.Count + " live " + type.Name);
        var sb = new StringBuilder();
        for (int i = index < 0 ? 0 : index; i < (index < 0 ? all.Count : index + 1); i++)
        {
            var script = all[i];
            sb.AppendLine(type.Name + "[" + i + "] on \"" + Path(script.transform) + "\" " + Shown(script.gameObject));
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(Members))
                {
                    object v = f.GetValue(script);
                    if (v is IList list && !(v is Array a && a.Rank > 1))
                    {
                        for (int k = 0; k < list.Count; k++) { string s = Ui(list[k]); if (s != null) sb.AppendLine("  " + f.Name + "[" + k + "]: " + s); }
                    }
                    else { string s = Ui(v); if (s != null) sb.AppendLine("  " + f.Name + ": " + s); }
                }
        }
        return sb.ToString().TrimEnd();
    }

    // A UI value as a player sees it, or null for anything that is not a UI field.
    static string Ui(object v)
    {
        switch (v)
        {
            case InputField input: return "input \"" + input.text + "\" " + Shown(input.gameObject);
            case Text text: return "text \"" + text.text.Replace("\n", "\\n") + "\" " + Shown(text.gameObject);
            case Toggle toggle: return "toggle " + toggle.isOn + " " + Shown(toggle.gameObject);
            case Slider slider: return "slider " + Format(slider.value) + " " + Shown(slider.gameObject);
            case Dropdown dropdown: return "dropdown " + dropdown.value + " " + Shown(dropdown.gameObject);
            case Button button: return "button " + Shown(button.gameObject) + (button.interactable ? "" : " (not interactable)");
            case Canvas canvas: return "canvas " + Shown(canvas.gameObject);
            case Image image when image.sprite != null: return "image \"" + image.sprite.name + "\" " + Shown(image.gameObject);
            case GameObject g: return "object " + Shown(g);
            default: return null;
        }
    }

    static string Shown(GameObject g) { return g == null ? "(destroyed)" : g.activeInHierarchy ? "[shown]" : "[hidden]"; }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    // ------------------------------------------------------------------ finding scripts

    // Live, non-blank client scripts of the type (all client scripts but tweens for null), in
    // the order they were made; objects that are not active count too.
    static List<MonoBehaviour> Scripts(Type type)
    {
        return Engine.FindComponents<MonoBehaviour>().Where(c => c != null && !Engine.IsBlank(c) && c.GetType().Assembly == client
            && (type == null ? !(c is UITweener) : type.IsInstanceOfType(c))).ToList();
    }

    static MonoBehaviour Find(string reference)
    {
        ParseReference(reference, out Type type, out int index);
        var all = Scripts(type);
        if (index < 0) index = 0;
        if (index >= all.Count) throw new CommandError(all.Count == 0 ? "no live " + type.Name : "only " + all.Count + " live " + type.Name);
        return all[index];
    }

    // "Name" (index -1) or "Name[i]".
    static void ParseReference(string reference, out Type type, out int index)
    {
        index = -1;
        string name = reference;
        int b = reference.IndexOf('[');
        if (b > 0 && reference.EndsWith("]"))
        {
            if (!int.TryParse(reference.Substring(b + 1, reference.Length - b - 2), out index) || index < 0) throw new CommandError("bad index in " + reference);
            name = reference.Substring(0, b);
        }
        type = client.GetTypes().FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t))
            ?? client.GetTypes().FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) && typeof(MonoBehaviour).IsAssignableFrom(t));
        if (type == null) throw new CommandError("no client script named " + name);
    }

    static object FieldValue(object script, string name)
    {
        for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            var f = t.GetField(name, Members);
            if (f != null) return f.GetValue(script);
        }
        throw new CommandError(script.GetType().Name + " has no field " + name);
    }

    // ------------------------------------------------------------------ arguments

    static bool TryConvert(string s, Type type, out object value)
    {
        value = null;
        var inv = CultureInfo.InvariantCulture;
        if (s == "null") return !type.IsValueType;
        if (type == typeof(string)) { value = s; return true; }
        if (type == typeof(bool))
        {
            string l = s.ToLowerInvariant();
            if (l == "true" || l == "on" || l == "1") { value = true; return true; }
            if (l == "false" || l == "off" || l == "0") { value = false; return true; }
            return false;
        }
        if (type.IsEnum)
        {
            if (!Enum.TryParse(type, s, false, out value)) return false;
            return true;
        }
        if (type == typeof(PointerEventData))
        {
            if (!TryConvert(s, typeof(Vector2), out object delta)) return false;
            value = new PointerEventData { delta = (Vector2)delta };
            return true;
        }
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            var parts = s.Split(',');
            var n = new float[3];
            if (parts.Length < 2 || parts.Length > 3) return false;
            for (int i = 0; i < parts.Length; i++) if (!TryFloat(parts[i], out n[i])) return false;
            value = type == typeof(Vector2) ? (object)new Vector2(n[0], n[1]) : new Vector3(n[0], n[1], n[2]);
            return true;
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            try { value = Convert.ChangeType(s, type, inv); return true; }
            catch (Exception) { return false; }
        }
        if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
        {
            try
            {
                var script = Find(s);
                if (type == typeof(GameObject)) { value = script.gameObject; return true; }
                value = type.IsInstanceOfType(script) ? script : script.GetComponent(type);
                return value != null;
            }
            catch (CommandError) { return false; }
        }
        return false;
    }

    static bool TryFloat(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

    static string Format(object v)
    {
        if (v == null) return "null";
        if (v is float f) return f.ToString(CultureInfo.InvariantCulture);
        return v.ToString();
    }

    static string Describe(MonoBehaviour script) { return script.GetType().Name; }

    // Words split on blanks; "double quotes" keep blanks inside one word.
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var cur = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(cur.ToString()); cur.Clear(); any = false; }
            else { cur.Append(c); any = true; }
        }
        if (any) words.Add(cur.ToString());
        return words;
    }

    sealed class CommandError : Exception { public CommandError(string message) : base(message) { } }
}
