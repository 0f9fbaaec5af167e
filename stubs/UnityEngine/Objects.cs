// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject). Plain C#, run headless by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_dead;
        string m_name = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        // A component made with new, outside any GameObject, is null too, as in Unity.
        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.m_dead || o is Component c && ReferenceEquals(c.go, null); }
        public static bool operator ==(Object x, Object y) { return Dead(x) ? Dead(y) : !Dead(y) && ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !Dead(exists); }
        // A destroyed object equals null, as in Unity (PRITALIAEventDispatch relies on Target.Equals(null)).
        public override bool Equals(object other) { return other == null ? m_dead : other is Object o && this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return m_dead ? "null" : name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll<T>(true).ToArray(); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Engine.Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool m_active = true;
        internal bool lenient;      // placeholder: lookups answer with blanks
        internal bool asset;        // prefab asset from Resources: not in any scene, never active
        internal Engine.SceneRec scene;  // meaningful for root objects

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false, false) { }
        internal GameObject(string name, bool rect, bool lenient, bool asset)
        {
            this.name = name; this.lenient = lenient; this.asset = asset;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this; comps.Add(tr);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get { return !m_dead && m_active && (tr.m_parent == null ? !asset : tr.m_parent.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            var before = Engine.Snapshot(this);
            m_active = value;
            Engine.ApplyActivation(before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return Engine.Add(this, type, false); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.m_dead) return c;
            return lenient && !m_dead ? Engine.Blank(this, type) : null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            Component found = asset || activeInHierarchy ? FindInChildren(type) : null;
            return found != null ? found : (lenient ? GetComponent(type) : null);
        }
        // Active objects only (a prefab asset counts as active).
        Component FindInChildren(Type type)
        {
            if (!m_active) return null;
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.m_dead) return c;
            foreach (var k in tr.kids) { var f = k.go.FindInChildren(type); if (f != null) return f; }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || asset || activeInHierarchy) Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool all)
        {
            if (!all && !m_active) return;
            foreach (var c in comps) if (c is T t && !c.m_dead) list.Add(t);
            foreach (var k in tr.kids) k.go.Collect(list, all);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_dead) continue;
                for (Type k = c.GetType(); k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                {
                    MethodInfo m = null;
                    foreach (var mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name != methodName) continue;
                        var ps = mi.GetParameters();
                        if (ps.Length == 0 || (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))) { m = mi; break; }
                    }
                    if (m == null) continue;
                    received = true;
                    Engine.Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
                    break;
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (var g in Engine.Live())
            {
                if (g.name != parts[0] || !g.activeInHierarchy || (name.StartsWith("/") && g.tr.m_parent != null)) continue;
                Transform t = parts.Length == 1 ? g.tr : g.tr.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var g in Engine.Live()) if (g.tag == tag && g.activeInHierarchy) list.Add(g);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal override string GetName() { return go != null ? go.name : base.GetName(); }
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.tr; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set { if (m_enabled != value) { m_enabled = value; Engine.EnabledChanged(this); } }
        }
        public bool isActiveAndEnabled { get { return m_enabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, inert, on;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.QueueInvoke(this, methodName, time); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object { }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        internal Vector3 lossyScale { get { return m_parent == null ? ls : Vector3.Scale(m_parent.lossyScale, ls); } }
        public Vector3 position
        {
            get { return m_parent == null ? lp : m_parent.TransformPoint(lp); }
            set { lp = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? lr : m_parent.rotation * lr; }
            set { lr = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent) return;
            for (var p = parent; p != null; p = p.m_parent)
                if (p == this) { Debug.LogError("Cannot make a transform the child of itself or of its own children"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            var before = Engine.Snapshot(go);
            var oldScene = go.tr.Root().go.scene;
            if (m_parent != null) m_parent.kids.Remove(this);
            m_parent = parent;
            if (parent != null) parent.kids.Add(this); else go.scene = oldScene;
            if (worldPositionStays)
            {
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                ls = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
                rotation = wr; position = wp;
            }
            Engine.ApplyActivation(before);
        }
        internal Transform Root() { var t = this; while (t.m_parent != null) t = t.m_parent; return t; }

        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }
        public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.kids.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            m_parent.kids.Remove(this);
            m_parent.kids.Insert(Math.Max(0, Math.Min(index, m_parent.kids.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // Finds a child by name or "a/b" path, inactive children included. A placeholder answers a
        // missing name with a blank child made on demand and kept.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var k in t.kids) if (k.go.name == part && !k.m_dead) { next = k; break; }
                if (next == null && t.go.lenient && !t.go.m_dead) next = Engine.BlankChild(t.go, part).tr;
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        Vector2 m_size = new Vector2(100, 100), m_pivot = new Vector2(0.5f, 0.5f);

        // The anchors are taken to sit at one point, so anchoredPosition is the local x/y.
        public Vector2 anchoredPosition { get { return lp; } set { lp = new Vector3(value.x, value.y, lp.z); } }
        public Vector2 sizeDelta { get { return m_size; } set { m_size = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_size, Vector2.one - m_pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                m_size += d;
                anchoredPosition += Vector2.Scale(d, m_pivot);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) m_size.x = size; else m_size.y = size;
        }
    }
}
