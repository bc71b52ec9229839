// Stand-in for Unity's object model: Object, GameObject, Component, Transform, RectTransform, Behaviour,
// MonoBehaviour, ScriptableObject and the inspector attributes. Objects live in the loaded scene (Scene.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Scene.QueueDestroy(obj);
        /// <summary>The active components of a type in the loaded scene (used by the host).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Scene.Walk(false).SelectMany(g => g.components.OfType<T>()).ToArray();
        public static void DontDestroyOnLoad(Object obj) => Scene.KeepOnLoad(obj);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            foreach (var t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            Scene.AddRoot(this);
        }

        // Used by the cloner: no transform, not in the scene yet.
        internal GameObject(bool bare) { }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            Serialization.FillDefaults(c);
            Attach(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

        public static GameObject Find(string name) =>
            Scene.Walk(false).FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            transform.Collect(list, includeInactive);
            return list.ToArray();
        }
    }

    public class Behaviour : Component
    {
        public virtual bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Scene.StartCoroutine(this, routine);
    }

    public static class Debug
    {
        /// <summary>Where print and Debug.Log go; null keeps them quiet.</summary>
        public static Action<string> Sink = null;
        public static void Log(object message) => Sink?.Invoke(message?.ToString());
        /// <summary>The exceptions logged, for the host to read.</summary>
        public static readonly List<Exception> Logged = new List<Exception>();
        public static void LogException(Exception exception) { Logged.Add(exception); Console.Error.WriteLine(exception); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : Scene.RootIndex(gameObject);
        public void SetSiblingIndex(int i)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(i, 0, parentT.children.Count), this);
        }

        internal void SetParentRaw(Transform p)
        {
            parentT = p;
            if (p != null) p.children.Add(this);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentT != null) parentT.children.Remove(this);
            else Scene.RemoveRoot(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this);
            else Scene.AddRoot(gameObject);
            if (worldPositionStays)
            {
                rotation = rot;
                position = pos;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up
        {
            get => rotation * new Vector3(0, 1, 0);
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg - 90);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }
        public void Translate(Vector3 v) => position += rotation * v;

        internal void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return;
            list.AddRange(gameObject.components.OfType<T>());
            foreach (var c in children) c.Collect(list, includeInactive);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    /// <summary>What Unity's serializer does for a new component and for Instantiate.</summary>
    internal static class Serialization
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type t) =>
            t.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly && !f.IsLiteral);

        static bool Serializable(Type t) => t == typeof(string) || t.IsArray || IsList(t) || typeof(Events.UnityEvent).IsAssignableFrom(t)
            || (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false));
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A scene never holds null strings, arrays, lists or events in a script's public fields.</summary>
        internal static void FillDefaults(object c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null || !Serializable(f.FieldType)) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }

    /// <summary>Instantiate: copies an object with its children and components; references into the copy point to the copy.</summary>
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = original.ShallowCopy();
                copy.destroyed = false;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var copyGo = CopyTree(go.transform, map).gameObject;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copyGo.transform.SetParentRaw(parent);
            if (parent == null) Scene.AddRoot(copyGo);
            if (copyGo.activeInHierarchy) Scene.Awaken(copyGo);
            return map[original];
        }

        static Transform CopyTree(Transform t, Dictionary<Object, Object> map)
        {
            var g = new GameObject(true) { name = t.gameObject.name, tag = t.gameObject.tag, layer = t.gameObject.layer, active = t.gameObject.active };
            map[t.gameObject] = g;
            foreach (var c in t.gameObject.components)
            {
                Component copy;
                if (c is Transform tr)
                {
                    var nt = tr is RectTransform rt ? new RectTransform { sizeDelta = rt.sizeDelta } : new Transform();
                    nt.localPosition = tr.localPosition; nt.localRotation = tr.localRotation; nt.localScale = tr.localScale;
                    copy = nt;
                }
                else if (c.GetType().Assembly == stubs) copy = (Component)c.ShallowCopy();
                else copy = (Component)Activator.CreateInstance(c.GetType());
                copy.destroyed = false;
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in t.children)
            {
                var cc = CopyTree(child, map);
                cc.SetParentRaw((Transform)map[t]);
            }
            return (Transform)map[t];
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool stub = from.GetType().Assembly == stubs;
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!stub && (f.IsInitOnly || !f.IsPublic)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case Events.UnityEvent e: return e.Copy();
                case IList l when Serialization.IsList(v.GetType()):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l) list.Add(Remap(item, map));
                    return list;
                case IDictionary d: return Activator.CreateInstance(v.GetType(), d);
                default:
                    // The stand-ins' own state objects (an emission module ...) belong to the copy.
                    return v.GetType().IsClass && v.GetType().Assembly == stubs ? memberwiseClone.Invoke(v, null) : v;
            }
        }
    }
}
