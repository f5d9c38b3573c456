// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform): objects, components, clones, lifecycle messages and coroutines.
// The host drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null) return b.destroyed;
            if (b is null) return a.destroyed;
            return false;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the hierarchy and its components; fields that point into the original hierarchy
        /// point into the clone. The clone keeps the original's active state.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, parent, map);
            clone.name = source.name + "(Clone)";
            foreach (Component copy in map.Values.OfType<Component>())
            {
                for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(copy) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(copy, mapped);
                    }
                }
            }
            if (Engine.loaded && clone.activeInHierarchy) Engine.Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.activeSelf);
            map[source] = go;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, private and unserialized ones too, and
                // leaves lists and other reference fields shared with the original unless they
                // point straight at a mapped Object; Unity copies only serialized fields and gives
                // the clone its own copies of serialized lists.
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                copy.awoken = copy.started = copy.enabledNow = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            go.transform = (Transform)go.components[0];
            go.transform.children = new List<Transform>();
            go.transform.parentTransform = null;
            go.transform.SetParent(parent);
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Removes the object at once: OnDisable and OnDestroy are sent to its components.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.destroyed) return;
                List<GameObject> tree = go.Tree().ToList();
                Engine.Deactivate(go);
                go.transform.SetParent(null);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        if (c.awoken) Engine.Send(c, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    Engine.objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                // A component destroyed on its own is removed at once and gets neither OnDisable
                // nor OnDestroy here; Unity removes it later in the frame and sends OnDisable if
                // it was enabled and OnDestroy if it had awoken.
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj != null) obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        bool active;

        /// <summary>Types may include RectTransform, which then is the object's transform.</summary>
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            this.active = active;
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy && Engine.loaded) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (Engine.loaded && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>This object and all below it, parents first.</summary>
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree())
                    yield return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started, enabledNow;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Only a field here: setting it sends no OnEnable or OnDisable, and Engine checks its own
        /// enabledNow flag instead, so a script with enabled false still gets Start, Update and its
        /// coroutines; in Unity it stops all of these.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; the rest runs after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this, startFrame = Engine.frameCount };
            co.stack.Push(routine);
            if (!co.Step()) Engine.coroutines.Add(co);
            return co;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal int startFrame;

        /// <summary>Advances to the next yield; true once the routine has ended.</summary>
        internal bool Step()
        {
            if (Time.time < waitUntil) return false;
            while (stack.Count > 0)
            {
                if (!stack.Peek().MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                // Any other yielded value, a Coroutine returned by StartCoroutine included,
                // resumes on the next frame; Unity waits until a yielded Coroutine has finished.
                if (current is WaitForSeconds wait) waitUntil = Time.time + wait.seconds;
                return false;
            }
            return true;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
    }

    /// <summary>
    /// The player loop: scene load, frames, messages by reflection, coroutines and quit.
    /// </summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        public static bool loaded;
        public static int frameCount;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Awake and OnEnable on every component of active objects, in creation order.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToList()) Awaken(c);
        }

        /// <summary>One frame: the clock moves, Start where due, Update, then coroutines and input.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            List<Component> live = Live();
            foreach (Component c in live)
            {
                if (c.enabledNow && !c.started && !c.destroyed)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            foreach (Component c in live)
                if (c.enabledNow && c.started && !c.destroyed) Send(c, "Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.startFrame == frameCount) continue;
                bool done;
                try
                {
                    done = co.owner.destroyed || !co.owner.enabledNow || co.Step();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (done) coroutines.Remove(co);
            }
            Input.keysDown.Clear();
        }

        /// <summary>OnApplicationQuit everywhere, then every object is destroyed.</summary>
        public static void Quit()
        {
            foreach (Component c in Live()) Send(c, "OnApplicationQuit");
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) Object.Destroy(go);
            loaded = false;
        }

        static List<Component> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();

        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.enabledNow && c.gameObject.activeInHierarchy)
            {
                c.enabledNow = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.Tree().ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList()) Awaken(c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in go.Tree().ToList())
            {
                foreach (Component c in g.components.Where(c => c.enabledNow).ToList())
                {
                    c.enabledNow = false;
                    Send(c, "OnDisable");
                }
            }
        }

        /// <summary>Calls the message's method, private ones too; an exception is logged.</summary>
        internal static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                methods[(type, message)] = m;
            }
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
