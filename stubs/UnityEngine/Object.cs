// Stand-in for the Unity engine (UnityEngine), written for this project: only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    static int nextId;
    internal readonly int id = ++nextId;
    internal bool destroyed;
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public virtual string name { get; set; }

    // A destroyed object compares equal to null, as in Unity.
    static bool IsNull(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => id;

    /// <summary>
    /// Destruction takes effect at once here, so the object compares equal to null right after the
    /// call; Unity defers it until after the current Update loop.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject g && !g.destroyed)
        {
            g.transform.SetParentRaw(null);
            foreach (Component c in g.transform.GetComponentsInChildren<Component>(true))
                c.destroyed = c.go.destroyed = true;
        }
        else if (obj is Component c && !(c is Transform))
            c.go.components.Remove(c);
        // Destroying a Transform is ignored without a word in this stub, whereas Unity refuses it
        // with an error.
        if (!(obj is null || obj is Transform))
            obj.destroyed = true;
    }

    public static GameObject Instantiate(GameObject original)
    {
        var map = new Dictionary<Object, Object>();
        GameObject copy = CloneTree(original.transform, map);
        // Private and other unserialized fields of game scripts are copied too, whereas Unity's
        // Instantiate copies only serialized fields and leaves the rest at their defaults.
        foreach (KeyValuePair<Object, Object> pair in map)
        {
            // Every instance field below Object is copied, except the stand-in's [NonSerialized] bookkeeping.
            for (Type t = pair.Key.GetType(); pair.Key is Component && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (t.Assembly != typeof(Object).Assembly || !f.IsDefined(typeof(NonSerializedAttribute)))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
        }
        if (copy.activeInHierarchy)
            GameObject.AwakeTree(copy.transform);
        return copy;
    }

    static GameObject CloneTree(Transform t, Dictionary<Object, Object> map)
    {
        List<Component> src = t.gameObject.components;
        // The copy keeps the original's name unchanged, whereas Unity appends "(Clone)" to it.
        var g = new GameObject(t.gameObject.name) { active = t.gameObject.active };
        map[t.gameObject] = g;
        map[t] = g.transform;
        for (int i = 1; i < src.Count; i++)
            g.Attach((Component)(map[src[i]] = (Component)Activator.CreateInstance(src[i].GetType(), true)));
        foreach (Transform ch in t.children)
            CloneTree(ch, map).transform.SetParentRaw(g.transform);
        return g;
    }

    // References into the copied hierarchy point at their counterparts; arrays and lists are new.
    static object Remap(object v, Dictionary<Object, Object> map)
    {
        if (v is Object o)
            return map.TryGetValue(o, out Object m) ? m : o;
        IList copy = v is Array a && a.Rank == 1 ? (IList)a.Clone()
            : v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)
            ? (IList)Activator.CreateInstance(v.GetType(), v) : null;
        if (copy == null)
            return v;
        for (int i = 0; i < copy.Count; i++)
            copy[i] = Remap(copy[i], map);
        return copy;
    }
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool active = true;

    public GameObject(string name)
    {
        this.name = name;
        Engine.objects.Add(this);
        Attach(new Transform());
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    internal void Attach(Component c)
    {
        c.go = this;
        components.Add(c);
        Engine.components.Add(c);
        if (c is Camera cam)
            Camera.all.Add(cam);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T();
        Attach(c);
        if (c is MonoBehaviour m && activeInHierarchy)
            m.DoAwake();
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        active = value;
        if (value && activeInHierarchy)
            AwakeTree(transform);
    }

    // Awakes every script not yet awoken in the subtree whose object is active in hierarchy.
    internal static void AwakeTree(Transform t)
    {
        foreach (MonoBehaviour m in t.GetComponentsInChildren<MonoBehaviour>(false))
            if (!m.awoken && m.live)
                m.DoAwake();
    }
}

public class Component : Object
{
    [NonSerialized] internal GameObject go;

    internal bool live => !destroyed && go.activeInHierarchy;

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }

    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

    // Self first, then the children depth-first.
    public T[] GetComponentsInChildren<T>(bool includeInactive) => !includeInactive && !go.activeInHierarchy ? new T[0]
        : go.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray();
}

public class MonoBehaviour : Component
{
    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    [NonSerialized] internal bool awoken, started;

    internal void DoAwake()
    {
        awoken = true;
        Send("Awake");
    }

    // Calls a message method (private or public, on the type or a base) if the script has one.
    internal void Send(string message, params object[] args)
    {
        if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
        {
            Type[] types = args.Length == 0 ? Type.EmptyTypes : new[] { typeof(Collider) };
            for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethod(message, All, null, types, null);
            messages[(GetType(), message)] = method;
        }
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
