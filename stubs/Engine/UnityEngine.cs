// Stand-in for the Unity engine (UnityEngine): only the members this project calls. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        internal Object CloneRaw()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Instantiate(original, null); }
        /// <summary>
        /// The rotation argument is ignored in this stub, while Unity also applies it; the position
        /// becomes the copy's local position, and since the copy has no parent that is also its
        /// world position.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)EngineLoop.Instantiate(original, position);
        }
        /// <summary>
        /// Destruction happens at once in this stub, so the object already compares equal to null
        /// when this returns, while Unity delays it until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj) { EngineLoop.Destroy(obj); }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal RectTransform rect;
        internal bool dying;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            rect = new RectTransform();
            rect.go = this;
            components.Add(rect);
            EngineLoop.roots.Add(this);
        }
        internal GameObject(string name, bool active) { this.name = name; this.active = active; }

        public Transform transform { get { return rect; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !dying && !destroyed && (rect.parentTransform == null || rect.parentTransform.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            EngineLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("Cannot add " + type + ": not a concrete Component type");
            if (typeof(Transform).IsAssignableFrom(type)) return rect;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in req.types)
                    if (GetComponent(needed) == null) AddComponent(needed);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) mb.Refresh(activeInHierarchy);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in rect.children)
            {
                found = child.go.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name
        {
            get { return go == null ? base.name : go.name; }
            set { if (go == null) base.name = value; else go.name = value; }
        }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        // Called on a fresh copy made by Instantiate, before its references are remapped.
        internal virtual void ResetCopy() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null) mb.Refresh(go.activeInHierarchy);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledState, started;

        internal override void ResetCopy() { awoken = enabledState = started = false; }

        // Brings Awake/OnEnable/OnDisable up to date with whether the object is active in hierarchy.
        internal void Refresh(bool goActive)
        {
            if (destroyed) return;
            if (goActive && !awoken)
            {
                awoken = true;
                EngineLoop.Call(this, "Awake");
                if (destroyed) return;
                goActive = go.activeInHierarchy;
            }
            bool want = goActive && enabled && awoken;
            if (want && !enabledState)
            {
                enabledState = true;
                EngineLoop.Call(this, "OnEnable");
            }
            else if (!want && enabledState)
            {
                enabledState = false;
                if (!goActive) EngineLoop.StopCoroutines(c => ReferenceEquals(c.owner, this));
                EngineLoop.Call(this, "OnDisable");
            }
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.PendingInvoke
            {
                target = this, method = methodName, due = EngineLoop.now + time, rate = repeatRate
            });
        }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }
        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Advance();
            return co;
        }

        /// <summary>
        /// No error is logged when no component has the method, unlike Unity, whose default
        /// RequireReceiver option logs one.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value)
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    MethodInfo m = EngineLoop.FindMethod(c.GetType(), methodName, value == null ? null : value.GetType());
                    if (m == null) continue;
                    try { EngineLoop.Run(m, c, m.GetParameters().Length == 1 ? new[] { value } : null); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        internal bool done;
        internal readonly int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            startFrame = EngineLoop.frame;
        }

        // Runs the routine up to its next yield; nested enumerators run as sub-coroutines.
        internal void Advance()
        {
            try
            {
                while (stack.Count > 0)
                {
                    if (waitingFor is WWW www && !www.isDone) return;
                    if (waitingFor is Coroutine inner && !inner.done) return;
                    waitingFor = null;
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                    waitingFor = top.Current;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                stack.Clear();
            }
            done = true;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 local;
        Vector3 scale = Vector3.one;

        internal Transform() { }
        internal override void ResetCopy() { parentTransform = null; children = new List<Transform>(); }

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 position
        {
            // Only positions are added up the parent chain, and parent rotation and scale are
            // ignored, while Unity's world position also applies each parent's rotation and scale;
            // SetParent keeps only the world position for the same reason.
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
        /// throws its own exception for a child index out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            for (Transform t = p; t != null; t = t.parentTransform)
                if (ReferenceEquals(t, this)) throw new InvalidOperationException("Cannot parent a transform under itself");
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineLoop.roots.Remove(go);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else if (!go.destroyed) EngineLoop.roots.Add(go);
            if (worldPositionStays) position = world;
            EngineLoop.Refresh(go);
        }

        public int GetSiblingIndex()
        {
            return parentTransform != null ? parentTransform.children.IndexOf(this) : EngineLoop.roots.IndexOf(go);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                EngineLoop.roots.Remove(go);
                EngineLoop.roots.Insert(Math.Clamp(index, 0, EngineLoop.roots.Count), go);
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 sizeDelta { get; set; }
    }

    // The host's frame driver: the stand-in for Unity's player loop.
    public static class EngineLoop
    {
        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float rate;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double now;
        internal static int frame;
        static readonly Dictionary<(Type, string, Type), MethodInfo> methodCache = new Dictionary<(Type, string, Type), MethodInfo>();

        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds;
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started || !mb.enabledState || mb.destroyed) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine && mb.enabledState) mb.StartCoroutine(routine);
            }
            List<MonoBehaviour> live = LiveBehaviours();
            // FixedUpdate runs exactly once per Step and after Update in this stub, while Unity
            // runs it on a fixed timestep, zero or more times per frame, before Update.
            foreach (string message in new[] { "Update", "FixedUpdate" })
                foreach (MonoBehaviour mb in live)
                    if (mb.started && mb.enabledState && !mb.destroyed) Call(mb, message);
            RunInvokes();
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.startFrame == frame) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            Go.Step(seconds);
            now += seconds;
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject g in roots.ToArray()) Destroy(g);
            roots.Clear();
            invokes.Clear();
            coroutines.Clear();
            Go.Clear();
            now = 0;
            frame = 0;
            Time.deltaTime = 0;
            Input.Clear();
            PlayerPrefs.ClearCache();
            UnityEngine.EventSystems.EventSystem.current = null;
            com.calroRix.VkUnityPlugin.VkApi.ResetState();
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.FindAll(match)) co.done = true;
            coroutines.RemoveAll(match);
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke inv in invokes.Where(i => i.due <= now + 1e-4).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target == null) { invokes.Remove(inv); continue; }
                if (inv.rate > 0)
                {
                    inv.due += inv.rate;
                    if (inv.due <= now) inv.due = now + inv.rate;
                }
                else invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.target.GetType(), inv.method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, inv.method);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in roots.ToArray()) CollectLive(g, list);
            return list;
        }
        static void CollectLive(GameObject g, List<MonoBehaviour> list)
        {
            if (!g.activeSelf || g.destroyed) return;
            foreach (Component c in g.components)
                if (c is MonoBehaviour mb && mb.enabledState) list.Add(mb);
            foreach (Transform child in g.rect.children) CollectLive(child.go, list);
        }

        // Active objects in drawing order: depth first, parents before children, siblings in order.
        internal static List<GameObject> DrawOrder()
        {
            List<GameObject> list = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (!g.activeSelf || g.destroyed) return;
                list.Add(g);
                foreach (Transform child in g.rect.children) Walk(child.go);
            }
            foreach (GameObject g in roots) Walk(g);
            return list;
        }

        internal static void Refresh(GameObject g)
        {
            bool active = g.activeInHierarchy;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) mb.Refresh(active);
            foreach (Transform child in g.rect.children.ToArray()) Refresh(child.go);
        }

        // Finds a method by name in the type and its bases, any visibility: with one parameter
        // accepting argType (when given), else with none.
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(flags).Where(m => m.Name == name).ToArray();
                if (argType != null)
                    found = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType));
                if (found == null) found = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            methodCache[key] = found;
            return found;
        }

        internal static object Run(MethodInfo m, object target, object[] args)
        {
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Calls a parameterless game callback; exceptions are logged and swallowed, as Unity does.
        internal static object Call(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, null);
            if (m == null) return null;
            try { return Run(m, target, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                g.dying = true;
                Refresh(g);
                if (g.rect.parentTransform != null) g.rect.parentTransform.children.Remove(g.rect);
                else roots.Remove(g);
                g.rect.parentTransform = null;
                MarkDestroyed(g);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.enabledState)
                {
                    mb.enabledState = false;
                    Call(mb, "OnDisable");
                }
                if (c is MonoBehaviour woken && woken.awoken) Call(woken, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                StopCoroutines(co => ReferenceEquals(co.owner, c));
            }
            else obj.destroyed = true;
        }

        // OnDestroy reaches the behaviours that woke, before they compare equal to null.
        static void MarkDestroyed(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            StopCoroutines(co => ReferenceEquals(co.owner.go, g));
            foreach (Transform child in g.rect.children) MarkDestroyed(child.go);
        }

        internal static Object Instantiate(Object original, Vector3? position)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null) return original.CloneRaw();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, null, map);
            foreach (Object o in map.Values.ToList())
                if (o is Component c) RemapFields(c, map);
            roots.Add(copy);
            if (position.HasValue) copy.rect.localPosition = position.Value;
            Refresh(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, while Unity appends "(Clone)" to the root of an
            // instantiated copy.
            GameObject g = new GameObject(source.name, source.activeSelf);
            map[source] = g;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, private and non-serialised ones included,
                // while Unity's Instantiate carries over only serialised fields.
                Component copy = (Component)c.CloneRaw();
                copy.go = g;
                copy.ResetCopy();
                g.components.Add(copy);
                map[c] = copy;
                if (ReferenceEquals(c, source.rect)) g.rect = (RectTransform)copy;
            }
            g.rect.parentTransform = parent;
            if (parent != null) parent.children.Add(g.rect);
            foreach (Transform child in source.rect.children) CloneTree(child.go, g.rect, map);
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> refFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Transform), typeof(RectTransform) };

        // Fields worth a look after copying: object references, and arrays, lists and dictionaries,
        // which get their own copy (as Unity's serialisation gives) with references remapped.
        static bool NeedsRemap(Type t)
        {
            if (t == typeof(object) || typeof(Object).IsAssignableFrom(t) || t.IsArray) return true;
            return t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>));
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            Type type = c.GetType();
            if (!refFields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !coreTypes.Contains(t); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => NeedsRemap(f.FieldType)));
                refFields[type] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields)
            {
                object value = f.GetValue(c);
                if (value != null) f.SetValue(c, Remap(value, map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(item == null ? null : Remap(item, map));
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type source = typeof(IDictionary<,>).MakeGenericType(type.GetGenericArguments());
                return type.GetConstructor(new[] { source }).Invoke(new[] { value });
            }
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return a * d; }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override bool Equals(object o) { return o is Vector2 v && x == v.x && y == v.y; }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return FormattableString.Invariant($"({x:F2}, {y:F2})"); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})"); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && this == c; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public class Texture2D : Object
    {
        /// <summary>
        /// Only the size is kept in this stub, with no pixel data or pixel access as a Unity
        /// texture has.
        /// </summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float v) ? v : 0f; }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
    }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        Material mat;
        bool ownMaterial;
        internal override void ResetCopy() { ownMaterial = false; }
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        // The first read gives this renderer its own copy, so other renderers are not changed.
        public Material material
        {
            get
            {
                // The copy keeps the source material's name here, while Unity's instanced material
                // gets " (Instance)" added to its name.
                if (!ownMaterial) { mat = mat == null ? new Material() : new Material(mat); ownMaterial = true; }
                return mat;
            }
            set { mat = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> Triggers = new List<string>();
        /// <summary>
        /// Nothing is animated in this stub: each trigger name is only appended to Triggers, so
        /// repeated triggers appear more than once.
        /// </summary>
        public void SetTrigger(string name) { Triggers.Add(name); }
    }

    public class AudioSource : Behaviour
    {
        public readonly List<string> Played = new List<string>();
        public AudioClip clip { get; set; }
        /// <summary>
        /// No sound is played in this stub: the clip's name is only appended to Played, and a null
        /// clip is ignored.
        /// </summary>
        public void Play() { if (clip != null) Played.Add(clip.name); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) Played.Add(clip.name); }
    }

    public static class Debug
    {
        /// <summary>
        /// A fixed value in this stub, while in Unity it is true only in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
        public static void LogException(Exception exception)
        {
            // Only the exception type, message and first stack line go to the console, while Unity
            // logs the full stack trace.
            string where = exception.StackTrace?.Split('\n')[0].Trim();
            Console.Out.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message + (string.IsNullOrEmpty(where) ? "" : " (" + where + ")"));
        }
        /// <summary>
        /// An empty body in this stub, while Unity pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
    }

    public static class Time
    {
        public static float time { get { return (float)EngineLoop.now; } }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        // Host helpers: the press is seen until the end of the next EngineLoop.Step.
        public static void PressMouseButton(int button) { buttons.Add(button); }
        public static void PressKey(KeyCode key) { keys.Add(key); }
        internal static void EndFrame() { buttons.Clear(); keys.Clear(); }
        internal static void Clear() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Host-settable fixed values in this stub, while Unity's Screen.width and height are
        /// read-only and report the real window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 800;
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the URL in this stub, while Unity opens it in the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }

    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static T Load<T>(string path) where T : Object
        {
            // Only text assets load in this stub, read from a .json or .txt file under Root, and
            // every other type gives null, while Unity loads any asset type and also reads text
            // assets from other extensions.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string filePath;
        static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Host setting: the JSON file holding the values; null keeps them in memory only.
        public static string FilePath { get { return filePath; } set { filePath = value; data = null; } }

        internal static void ClearCache() { data = null; }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (filePath != null && File.Exists(filePath))
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(filePath));
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        if (p.Value.ValueKind == JsonValueKind.String) data[p.Name] = p.Value.GetString();
                        else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out int i)) data[p.Name] = i;
                    }
                }
                return data;
            }
        }

        static void Write()
        {
            if (filePath == null) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(filePath, JsonSerializer.Serialize(Data, writeOptions));
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        /// <summary>
        /// Each set or delete rewrites the whole file at once here, while Unity keeps changes in
        /// memory until Save or application quit.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value ?? ""; Write(); }
        public static void SetInt(string key, int value) { Data[key] = value; Write(); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Write(); }
        public static void Save() { Write(); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        Texture2D tex;

        // Fetches at once, so the download is done when the constructor returns.
        public WWW(string url)
        {
            this.url = url;
            bytes = new byte[0];
            try
            {
                Uri uri = new Uri(url, UriKind.Absolute);
                if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
                else if (uri.Scheme == "http" || uri.Scheme == "https")
                {
                    using HttpResponseMessage reply = client.GetAsync(uri).GetAwaiter().GetResult();
                    bytes = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
                else error = "Unsupported URL: " + url;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            // isDone is true as soon as the constructor returns, while in Unity it stays false
            // until the download finishes; a coroutine that yields this object resumes on its next
            // advance.
            isDone = true;
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // Reads the size from a PNG header; null when the bytes are not a PNG.
        public Texture2D texture
        {
            get
            {
                // No pixels are decoded here and JPEG data give null, while Unity decodes JPEG as
                // well as PNG into a full texture.
                byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
                if (tex == null && bytes.Length >= 24 && bytes.Take(8).SequenceEqual(png))
                {
                    int At(int i) { return (bytes[i] << 24) | (bytes[i + 1] << 16) | (bytes[i + 2] << 8) | bytes[i + 3]; }
                    tex = new Texture2D(At(16), At(20));
                }
                return tex;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}
