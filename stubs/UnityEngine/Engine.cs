// Stand-in for the Unity engine: THE HOST'S API (not Unity API). A host (a test or a headless
// runner) registers scene builders, loads the first scene and drives frames through this class.
// The engine's internals (object registry, messages, coroutines, scenes, destroy) live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        // ------------------------------------------------------------------ host API

        /// Registers the builder of a scene: it creates the scene's root objects (with
        /// CreateSceneObject or new GameObject) when the scene loads. Builders survive Reset.
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// Creates a root object in the scene being built (or the active scene) with the given
        /// components. The object is a placeholder (see SetPlaceholder). Null serialized references
        /// of its components are filled with blanks, then all Awakes of the scene run, then the
        /// OnEnables; Start runs before the first Update.
        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            bool mini = building == null;
            List<Component> outer = builtComps;
            if (mini) { building = ActiveScene(); builtComps = new List<Component>(); }
            var g = new GameObject(name, true, true, false);
            foreach (var t in components) Add(g, t, false);
            if (mini) { var comps = builtComps; building = null; builtComps = outer; FinishBuild(comps); }
            return g;
        }

        /// Loads a scene in Single mode at once (Awake/OnEnable run now, Start in the next Frame).
        public static void LoadFirstScene(string name) { LoadNow(name, LoadSceneMode.Single); }

        /// Runs one frame: pending scene loads, Start of new behaviours, FixedUpdate (once, with
        /// the frame's delta), Update, next-frame actions, coroutines, Invokes, LateUpdate,
        /// end-of-frame coroutines, pending destroys.
        public static void Frame(float deltaTime)
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame is not reentrant");
            inFrame = true;
            try
            {
                frame++;
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.time += Time.deltaTime;
                ProcessSceneOps();
                var snap = behaviours.ToArray();
                foreach (var mb in snap) if (Ready(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
                // Unity runs FixedUpdate zero or more times per frame on its fixed timestep. Here
                // it runs once, on the scaled frame delta, and is skipped whenever that delta is
                // 0, as with timeScale 0.
                if (Time.deltaTime > 0) RunMessage("FixedUpdate");
                RunMessage("Update");
                var run = nextFrame.FindAll(a => a.frame < frame);
                nextFrame.RemoveAll(a => a.frame < frame);
                foreach (var a in run) Guard(a.item);
                StepCoroutines(false);
                var dueInvokes = invokes.FindAll(i => i.due <= Time.time);
                invokes.RemoveAll(i => i.due <= Time.time);
                foreach (var inv in dueInvokes)
                {
                    if (inv.mb.m_dead) continue;
                    var m = FindMethod(inv.mb.GetType(), inv.name);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.name + " couldn't be called.");
                    else Invoke(inv.mb, m, null);
                }
                RunMessage("LateUpdate");
                StepCoroutines(true);
                var dueDestroys = destroys.FindAll(d => d.due <= Time.time);
                destroys.RemoveAll(d => d.due <= Time.time);
                foreach (var d in dueDestroys) DestroyNow(d.item);
                live.RemoveAll(g => g.m_dead);
                behaviours.RemoveAll(b => b.m_dead);
                coroutines.RemoveAll(c => c.done);
                Array.Clear(MouseButtonsDown, 0, MouseButtonsDown.Length);
            }
            finally { inFrame = false; }
        }

        public static void RunFrames(int count, float deltaTime) { for (int i = 0; i < count; i++) Frame(deltaTime); }

        /// Runs frames until the condition holds (true) or maxFrames have run (false).
        public static bool RunUntil(Func<bool> condition, int maxFrames, float deltaTime)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(deltaTime); }
            return condition();
        }

        /// Queues an action for the next Frame (after Update). Used by the SDK stand-ins to call
        /// back "from native code" a frame later.
        public static void RunNextFrame(Action action) { nextFrame.Add(new Queued<Action> { item = action, frame = frame }); }

        /// Destroys every object (OnDisable/OnDestroy run), unloads all scenes, drops queued work,
        /// cached Resources, the log and input state, sets time back to 0 and timeScale to 1, and
        /// saves then drops the in-memory PlayerPrefs (they are read back from the file on next
        /// use). Registered scene builders and the paths stay.
        public static void Reset()
        {
            foreach (var g in live.ToArray()) if (!g.m_dead && g.tr.m_parent == null) KillGO(g);
            live.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            sceneOps.Clear(); nextFrame.Clear(); scenes.Clear(); active = null; ddol = null;
            frame = 0; Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Resources.ClearCache();
            PlayerPrefs.Drop(true);
            Log.Clear(); KeysHeld.Clear(); MousePosition = Vector3.zero; TouchCount = 0;
            Array.Clear(MouseButtonsHeld, 0, 3); Array.Clear(MouseButtonsDown, 0, 3);
            QuitRequested = false;
        }

        /// Quits as Unity's player does: OnApplicationQuit to every running script, then every
        /// object is destroyed (OnDisable/OnDestroy run) as Reset does.
        public static void Quit() { RunMessage("OnApplicationQuit"); Reset(); }

        // Paths. Defaults: the client folder AnimationOrTween (found by walking up from the
        // current directory or the app's base directory) stands for Application.dataPath; its
        // Resources and StreamingAssets subfolders are used unless set; persistent data goes under
        // the user's local application data folder.
        public static string DataPath { get; set; } = FindClientFolder();
        static string resources, streaming;
        public static string ResourcesPath { get { return resources ?? Path.Combine(DataPath, "Resources"); } set { resources = value; } }
        public static string StreamingAssetsPath { get { return streaming ?? Path.Combine(DataPath, "StreamingAssets"); } set { streaming = value; } }
        static string persistent = DefaultPersistent();
        /// Setting it drops in-memory PlayerPrefs without saving; they are read from the new folder.
        public static string PersistentDataPath { get { return persistent; } set { persistent = value; PlayerPrefs.Drop(false); } }

        public static SystemLanguage SystemLanguage { get; set; } =
            System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
        public static int ScreenWidth { get; set; } = 1920;
        public static int ScreenHeight { get; set; } = 1080;

        // Every Debug line (as printed, with "[Warning] "/"[Error] "/"[Exception] " prefixes).
        public static readonly List<string> Log = new List<string>();
        public static event Action<string> Logged;
        public static bool EchoToConsole { get; set; } = true;
        public static bool QuitRequested { get; internal set; }

        // Input as the client reads it; nothing is pressed unless the host sets it.
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        public static readonly bool[] MouseButtonsHeld = new bool[3];
        public static readonly bool[] MouseButtonsDown = new bool[3];   // cleared after each Frame
        public static Vector3 MousePosition { get; set; }
        public static int TouchCount { get; set; }

        public static int FrameCount { get { return frame; } }
        public static string[] LoadedScenes { get { return scenes.ConvertAll(s => s.name).ToArray(); } }
        public static string ActiveSceneName { get { return active?.name; } }

        /// Finds live objects and components, inactive ones included.
        public static T FindComponent<T>() { var l = FindAll<T>(false); return l.Count > 0 ? l[0] : default(T); }
        public static List<T> FindComponents<T>() { return FindAll<T>(false); }
        public static GameObject FindObject(string nameOrPath)
        {
            string[] parts = nameOrPath.Split('/');
            foreach (var g in Live())
            {
                if (g.name != parts[0]) continue;
                var t = parts.Length == 1 ? g.tr : g.tr.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null) return t.go;
            }
            return null;
        }

        /// A placeholder answers Find/FindChild with blank children and GetComponent /
        /// GetComponentInChildren with blank components where it has none. Scene objects made by
        /// CreateSceneObject, blanks and Resources prefabs are placeholders; new GameObject() is not.
        public static void SetPlaceholder(GameObject go, bool on) { go.lenient = on; }
        public static bool IsPlaceholder(GameObject go) { return go.lenient; }
        /// True for a blank project component (made for a placeholder; runs no messages).
        public static bool IsBlank(Component c) { return c is MonoBehaviour mb && mb.inert; }

        /// Blank project components run no Unity messages, except those whose type derives from
        /// a type in this set (e.g. a tween base class), which run like added components.
        public static readonly HashSet<Type> LiveBlankTypes = new HashSet<Type>();

        /// Makes a prefab asset: a placeholder in no scene, never active itself, holding the given
        /// components (the host may add children and components, e.g. with transform.Find and
        /// AddComponent). Its components run no messages; each Instantiate copy is an ordinary
        /// object whose components run theirs. Null serialized references of its project
        /// components are filled with blanks (inside the prefab) when it is instantiated.
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var g = new GameObject(name, true, true, true);
            foreach (var t in components) g.AddComponent(t);
            return g;
        }

        /// Resources.Load of this path (of any path under it if the path ends with '/') gives the
        /// prefab that make returns (made once per path until Reset) instead of a blank
        /// placeholder. Registrations survive Reset.
        public static void RegisterPrefab(string path, Func<GameObject> make) { prefabs[path] = make; }

        // ------------------------------------------------------------------ internals

        internal sealed class SceneRec { public string name; public bool loaded = true; }
        sealed class InvokeRec { public MonoBehaviour mb; public string name; public float due; }
        sealed class Queued<T> { public T item; public int frame; public float due; }
        sealed class SceneOp { public string name; public LoadSceneMode mode; public bool unload; public AsyncOperation op; }

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly List<SceneRec> scenes = new List<SceneRec>();
        static SceneRec active, ddol, building;
        static List<Component> builtComps;
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeRec> invokes = new List<InvokeRec>();
        static readonly List<Queued<Object>> destroys = new List<Queued<Object>>();
        static readonly List<SceneOp> sceneOps = new List<SceneOp>();
        static readonly List<Queued<Action>> nextFrame = new List<Queued<Action>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Assembly engineAsm = typeof(Engine).Assembly;
        static int frame;
        static bool inFrame;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static string FindClientFolder()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (d.Name == "AnimationOrTween") return d.FullName;
                    var c = Path.Combine(d.FullName, "AnimationOrTween");
                    if (Directory.Exists(c)) return c;
                }
            return Directory.GetCurrentDirectory();
        }
        static string DefaultPersistent()
        {
            string b = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(string.IsNullOrEmpty(b) ? Path.GetTempPath() : b, "UnityStandIn");
        }

        internal static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            lock (Log) Log.Add(line);
            if (EchoToConsole) Console.WriteLine(line);
            Logged?.Invoke(line);
        }

        static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        internal static IEnumerable<GameObject> Live() { foreach (var g in live.ToArray()) if (!g.m_dead) yield return g; }

        internal static List<T> FindAll<T>(bool activeOnly)
        {
            var list = new List<T>();
            foreach (var g in Live())
            {
                if (activeOnly && !g.activeInHierarchy) continue;
                if (g is T gt) { list.Add(gt); continue; }
                foreach (var c in g.comps) if (c is T t && !c.m_dead) list.Add(t);
            }
            return list;
        }

        static SceneRec ActiveScene()
        {
            if (active == null) { active = new SceneRec { name = "" }; scenes.Add(active); }
            return active;
        }

        internal static void Register(GameObject g)
        {
            if (g.asset) return;
            g.scene = building ?? ActiveScene();
            live.Add(g);
        }

        // ---- messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var k = type; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                m = k.GetMethod(name, All, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        static void Call(MonoBehaviour mb, string message)
        {
            var m = FindMethod(mb.GetType(), message);
            // Any message method that returns IEnumerator starts a coroutine here, Update and
            // LateUpdate included, whereas Unity logs an error for Update, LateUpdate and
            // FixedUpdate written as coroutines.
            if (m != null && Invoke(mb, m, null) is IEnumerator e) StartCoroutine(mb, e);
        }

        static bool Ready(MonoBehaviour mb) { return !mb.m_dead && mb.awoken && mb.m_enabled && mb.go.activeInHierarchy; }

        static void RunMessage(string message)
        {
            foreach (var mb in behaviours.ToArray()) if (mb.started && Ready(mb)) Call(mb, message);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_dead || mb.inert || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            Enable(mb);
        }
        static void Enable(MonoBehaviour mb)
        {
            if (mb.m_dead || !mb.awoken || mb.on || !mb.m_enabled || !mb.go.activeInHierarchy) return;
            mb.on = true; Call(mb, "OnEnable");
        }
        static void Disable(MonoBehaviour mb) { if (mb.on) { mb.on = false; Call(mb, "OnDisable"); } }

        internal static List<KeyValuePair<GameObject, bool>> Snapshot(GameObject root)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            void Walk(Transform t) { list.Add(new KeyValuePair<GameObject, bool>(t.go, t.go.activeInHierarchy)); foreach (var k in t.kids) Walk(k); }
            Walk(root.tr);
            return list;
        }

        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            if (building != null) return;
            foreach (var p in before)
            {
                var g = p.Key;
                bool now = g.activeInHierarchy;
                if (now == p.Value || g.m_dead) continue;
                foreach (var c in g.comps.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) Wake(mb);
                    else { if (!mb.inert) Disable(mb); StopCoroutines(mb); }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && !mb.inert && building == null)
            {
                if (mb.m_enabled) Wake(mb); else Disable(mb);
            }
        }

        // ---- components, blanks, placeholders

        internal static Component Add(GameObject g, Type type, bool inert)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(g.tr is RectTransform)) ToRect(g);
                return g.tr;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("Cannot add component of type " + type.Name);
                return null;
            }
            if (typeof(UIBehaviour).IsAssignableFrom(type) && !(g.tr is RectTransform)) ToRect(g);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.go = g;
            g.comps.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (inert) foreach (var t in LiveBlankTypes) if (t.IsAssignableFrom(type)) inert = false;
                mb.inert = inert;
                if (!inert && !g.asset && type.Assembly != engineAsm) behaviours.Add(mb);
                if (!inert) { if (building != null) builtComps.Add(c); else Wake(mb); }
            }
            else if (building != null && !inert) builtComps.Add(c);
            return c;
        }

        static void ToRect(GameObject g)
        {
            Transform old = g.tr;
            var rt = new RectTransform { go = g, lp = old.lp, lr = old.lr, ls = old.ls, m_parent = old.m_parent };
            rt.kids.AddRange(old.kids);
            foreach (var k in rt.kids) k.m_parent = rt;
            if (old.m_parent != null) old.m_parent.kids[IndexOfRef(old.m_parent.kids, old)] = rt;
            g.comps[IndexOfRef(g.comps, old)] = rt;
            g.tr = rt;
            old.m_dead = true;
        }

        static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        static Type Concrete(Type t)
        {
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || !typeof(Component).IsAssignableFrom(t)) return null;
            if (!t.IsAbstract) return t;
            return t.IsAssignableFrom(typeof(Image)) ? typeof(Image) : null;
        }

        internal static GameObject BlankChild(GameObject parent, string name)
        {
            var g = new GameObject(name, true, true, parent.asset);
            g.tr.m_parent = parent.tr;
            parent.tr.kids.Add(g.tr);
            return g;
        }

        // A blank component for a placeholder's lookup (no messages for project types).
        internal static Component Blank(GameObject g, Type type) { return BlankComp(g, type, 1); }
        static Component BlankComp(GameObject g, Type type, int depth)
        {
            var t = Concrete(type);
            if (t == null) return null;
            if (typeof(Transform).IsAssignableFrom(t)) return g.tr;
            var c = Add(g, t, t.Assembly != engineAsm);
            if (t.Assembly != engineAsm) Fill(c, depth);
            return c;
        }

        static readonly Type[] blankAssets = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Texture), typeof(Texture2D), typeof(Shader) };

        internal static Object BlankAsset(Type t, string name)
        {
            var o = (Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t, true);
            o.name = name;
            return o;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }
        static bool Serializable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engineAsm
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType);
        }

        static bool SerializableField(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return Serializable(t);
        }

        // Fills null serialized references of a project component with blanks.
        static void Fill(Component c, int depth)
        {
            if (depth > 2) return;
            for (Type t = c.GetType(); t != null && t.Assembly != engineAsm; t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (!Serialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    object v = null;
                    // Strings, one-dimensional arrays, Lists and AnimationCurves get empty values,
                    // as Unity's serializer would give them. GameObject, component and asset
                    // fields get blanks, where Unity leaves an unassigned reference null.
                    if (ft == typeof(string)) v = "";
                    else if (ft == typeof(GameObject)) v = BlankChild(c.go, f.Name);
                    else if (Concrete(ft) != null) v = BlankComp(BlankChild(c.go, f.Name), ft, depth + 1);
                    else if (Array.IndexOf(blankAssets, ft) >= 0) v = BlankAsset(ft, f.Name);
                    else if (ft == typeof(AnimationCurve)) v = new AnimationCurve();
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType())) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft.GetGenericArguments()[0])) v = Activator.CreateInstance(ft);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static void FinishBuild(List<Component> comps)
        {
            foreach (var c in comps) if (!c.m_dead) Fill(c, 0);
            foreach (var c in comps)
                if (c is MonoBehaviour mb && !mb.m_dead && !mb.awoken && mb.go.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
            foreach (var c in comps) if (c is MonoBehaviour mb) Enable(mb);
        }

        // ---- prefabs and Instantiate

        // A registered prefab for a Resources path (exact, else the longest registered folder).
        internal static GameObject RegisteredPrefab(string path)
        {
            Func<GameObject> make;
            if (!prefabs.TryGetValue(path, out make))
            {
                string best = null;
                foreach (var k in prefabs.Keys)
                    if (k.EndsWith("/") && path.StartsWith(k, StringComparison.Ordinal) && (best == null || k.Length > best.Length)) best = k;
                if (best == null) return null;
                make = prefabs[best];
            }
            GameObject g = null;
            Guard(() => g = make());
            return g;
        }

        // Fills null serialized references of a prefab's project components (idempotent).
        static void FillPrefab(GameObject src)
        {
            foreach (var n in Snapshot(src))
                foreach (var c in n.Key.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.inert && !c.m_dead && c.GetType().Assembly != engineAsm) Fill(c, 0);
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null) || original.m_dead) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null) { var copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }
            if (src.asset) FillPrefab(src);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyNode(src, map, pairs);
            root.name = src.name + "(Clone)";
            if (parent != null) { root.tr.m_parent = parent; parent.kids.Add(root.tr); }
            else { root.tr.lp = src.tr.position; root.tr.lr = src.tr.rotation; root.tr.ls = src.tr.lossyScale; }
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            if (building != null) { foreach (var p in pairs) if (!(p.Value is MonoBehaviour m) || !m.inert) builtComps.Add(p.Value); }
            else
            {
                var before = Snapshot(root);
                for (int i = 0; i < before.Count; i++) before[i] = new KeyValuePair<GameObject, bool>(before[i].Key, false);
                ApplyActivation(before);
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyNode(GameObject s, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var d = new GameObject(s.name, s.tr is RectTransform, s.lenient, false) { layer = s.layer, tag = s.tag };
            d.m_active = s.m_active;
            d.tr.lp = s.tr.lp; d.tr.lr = s.tr.lr; d.tr.ls = s.tr.ls;
            if (s.tr is RectTransform sr && d.tr is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; }
            map[s] = d; map[s.tr] = d.tr;
            foreach (var c in s.comps)
            {
                if (c is Transform || c.m_dead) continue;
                Component n;
                try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); continue; }
                n.go = d; d.comps.Add(n); map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
                if (n is MonoBehaviour mb) { mb.inert = ((MonoBehaviour)c).inert; if (!mb.inert && n.GetType().Assembly != engineAsm) behaviours.Add(mb); }
            }
            foreach (var k in s.tr.kids)
            {
                var dk = CopyNode(k.go, map, pairs);
                dk.tr.m_parent = d.tr; d.tr.kids.Add(dk.tr);
            }
            return d;
        }

        static void CopyFields(Component s, Component d, Dictionary<object, object> map)
        {
            if (s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
            for (Type t = s.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == engineAsm;
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsLiteral || f.IsInitOnly || f.IsStatic || (!engine && !(Serialized(f) && SerializableField(f.FieldType)))) continue;
                    object v = f.GetValue(s);
                    if (engine && (v is Events.UnityEventBase || (v is IList && !(v is Array)))) v = Activator.CreateInstance(f.FieldType);
                    else v = Remap(v, map);
                    f.SetValue(d, v);
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(Remap(x, map));
                return nl;
            }
            // Any other reference, such as an instance of a plain [Serializable] class, is
            // returned as is, so the copy shares it with the original. Unity's Instantiate gives
            // the copy its own serialized copy of such a value.
            return v;
        }

        // ---- destroy

        internal static void QueueDestroy(Object obj, float t) { destroys.Add(new Queued<Object> { item = obj, due = Time.time + t }); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_dead) return;
            if (obj is GameObject g) KillGO(g);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && !mb.inert) { Disable(mb); if (mb.awoken) Call(mb, "OnDestroy"); }
                int i = IndexOfRef(c.go.comps, c);
                if (i >= 0) c.go.comps.RemoveAt(i);
                c.m_dead = true;
            }
            else obj.m_dead = true;
        }

        static void KillGO(GameObject g)
        {
            if (g.m_dead) return;
            var nodes = Snapshot(g);
            foreach (var n in nodes) foreach (var c in n.Key.comps.ToArray()) if (c is MonoBehaviour mb && !mb.inert) Disable(mb);
            foreach (var n in nodes) foreach (var c in n.Key.comps.ToArray()) if (c is MonoBehaviour mb && !mb.inert && mb.awoken && !mb.m_dead) Call(mb, "OnDestroy");
            if (g.tr.m_parent != null) { int i = IndexOfRef(g.tr.m_parent.kids, g.tr); if (i >= 0) g.tr.m_parent.kids.RemoveAt(i); g.tr.m_parent = null; }
            foreach (var n in nodes) { n.Key.m_dead = true; foreach (var c in n.Key.comps) c.m_dead = true; }
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g == null) return;
            if (ddol == null) { ddol = new SceneRec { name = "DontDestroyOnLoad" }; scenes.Add(ddol); }
            // A child, or a component on a child, moves its whole root into DontDestroyOnLoad
            // here, whereas Unity only warns and keeps such an object in its scene.
            g.tr.Root().go.scene = ddol;
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine was given a null routine"); return null; }
            if (mb.m_dead || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); if (co.stack.Count == 0) co.done = true; continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y; co.frame = frame;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.m_dead || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool eof = co.wait is WaitForEndOfFrame;
                if (eof != endOfFrame || (!eof && co.frame >= frame)) continue;
                bool ready = co.wait is WaitForSeconds ? Time.time >= co.until
                    : co.wait is Coroutine c ? c.done
                    : co.wait is AsyncOperation op ? op.isDone
                    : !(co.wait is WWW www) || www.isDone;
                if (ready) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb) { foreach (var co in coroutines) if (ReferenceEquals(co.owner, mb)) co.done = true; }

        internal static void QueueInvoke(MonoBehaviour mb, string name, float time)
        {
            invokes.Add(new InvokeRec { mb = mb, name = name, due = Time.time + time });
        }

        // ---- scenes

        internal static AsyncOperation QueueScene(string name, LoadSceneMode mode, bool unload)
        {
            var op = new AsyncOperation();
            sceneOps.Add(new SceneOp { name = name, mode = mode, unload = unload, op = op });
            return op;
        }

        static void ProcessSceneOps()
        {
            var ops = sceneOps.ToArray();
            sceneOps.Clear();
            foreach (var o in ops)
            {
                if (o.unload) UnloadNow(o.name); else LoadNow(o.name, o.mode);
                o.op.isDone = true;
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single) foreach (var s in scenes.ToArray()) if (s != ddol) Unload(s);
            var rec = new SceneRec { name = name };
            scenes.Add(rec);
            if (mode == LoadSceneMode.Single || active == null) active = rec;
            var outerScene = building; var outer = builtComps;
            building = rec; builtComps = new List<Component>();
            Guard(build);
            var comps = builtComps;
            building = outerScene; builtComps = outer;
            FinishBuild(comps);
        }

        internal static bool UnloadNow(string name)
        {
            var s = scenes.Find(x => x.name == name && x != ddol);
            if (s == null) { Debug.LogError("Scene to unload is invalid: " + name); return false; }
            Unload(s);
            return true;
        }

        static void Unload(SceneRec s)
        {
            foreach (var g in live.ToArray()) if (!g.m_dead && g.tr.m_parent == null && g.scene == s) KillGO(g);
            s.loaded = false;
            scenes.Remove(s);
            if (active == s) active = scenes.Find(x => x != ddol);
        }

        internal static Scene SceneByName(string name) { return new Scene(scenes.Find(x => x.name == name)); }
        internal static Scene ActiveSceneStruct() { return new Scene(active); }
    }
}
