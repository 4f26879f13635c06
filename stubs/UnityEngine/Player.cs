// Stand-in for the Unity player loop (UnityEngine): messages found by name, coroutines, frames,
// scene loading, Instantiate and Destroy, pointer input. The start (example/) drives it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, Coroutine co)> coroutines = new List<(MonoBehaviour, Coroutine)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly SynchronizationContext context = new FrameLoopContext();
        static int building;
        static float fixedTime;

        /// <summary>Requests to outside services still in flight.</summary>
        public static int busy;
        /// <summary>Counts the runs of the game; Reset starts a new one.</summary>
        public static int run { get; private set; }
        /// <summary>Raised after Update each frame with its delta time (DOTween ticks on it).</summary>
        internal static event Action<float> LateTick;

        sealed class FrameLoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Runs a builder with Awake held back until every field it sets is in place.</summary>
        public static void Build(Action build)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) foreach (var go in roots.ToList()) Awaken(go);
        }

        /// <summary>Turns an object into a template: it never runs and is only copied.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.template = true;
            roots.Remove(go);
            return go;
        }

        public static void LoadScene(string name)
        {
            // Objects go and the new scene is built at once within this call, unlike Unity's
            // SceneManager.LoadScene, which loads the scene on the next frame.
            foreach (var go in roots.Where(r => !r.persistent).ToList()) DestroyNow(go);
            if (scenes.TryGetValue(name, out var build)) Build(build);
            else Debug.LogError("Scene '" + name + "' is not registered");
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            sceneOps.Add(op);
            return op;
        }

        /// <summary>Ends the run: every object goes, the persistent ones too.</summary>
        public static void Reset()
        {
            foreach (var go in roots.ToList()) DestroyNow(go);
            coroutines.Clear();
            destroys.Clear();
            sceneOps.Clear();
            while (posted.TryDequeue(out _)) { }
            pressed = null;
            held = pressPending = releasePending = false;
            run++;
        }

        public static IEnumerable<GameObject> LiveObjects() =>
            roots.ToList().SelectMany(r => r.transform.Descendants()).Select(t => t.gameObject).Where(g => g.activeInHierarchy);

        internal static IEnumerable<Component> LiveComponents() => LiveObjects().SelectMany(g => g.components.ToList());

        static IEnumerable<MonoBehaviour> Running() =>
            LiveComponents().OfType<MonoBehaviour>().Where(m => !m.destroyed && m.enabled && m.awoken);

        // Messages -------------------------------------------------------------------------------

        internal static MethodInfo FindMessage(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out var found)) return found;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                return messages[(type, name)] = found;
            }
        }

        internal static void Send(Component c, string message)
        {
            var m = FindMessage(c.GetType(), message);
            if (m != null) Guard(() => m.Invoke(c, null));
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static bool IsTemplate(GameObject go) => go.transform.root.gameObject.template;

        internal static void Awaken(GameObject go)
        {
            if (building > 0 || !go.activeInHierarchy || IsTemplate(go)) return;
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                if (mb.enabled && !mb.onEnabled && !mb.destroyed) { mb.onEnabled = true; Send(mb, "OnEnable"); }
            }
        }

        internal static void Disable(GameObject go)
        {
            // Only the onEnabled flags are cleared and no OnDisable message is sent, unlike Unity,
            // which calls OnDisable on each enabled behaviour that becomes inactive.
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>()) mb.onEnabled = mb.onEnabled && mb.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = Running().Where(m => !m.started).ToList()).Count > 0)
                foreach (var mb in pending)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        // Frames ---------------------------------------------------------------------------------

        public static void Tick(float dt)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;

            foreach (var op in sceneOps.ToList())
            {
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation)
                {
                    sceneOps.Remove(op);
                    LoadScene(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }

            while (posted.TryDequeue(out var action)) Guard(action);
            RunStarts();

            // The loop runs as many fixed steps as the accumulated time holds, with no cap, unlike
            // Unity, which limits how much time one frame can add to the fixed steps through
            // Time.maximumDeltaTime.
            for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                foreach (var mb in Running().ToList()) if (!mb.destroyed) Send(mb, "FixedUpdate");
                foreach (var body in LiveComponents().OfType<Rigidbody2D>().ToList()) body.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;

            RunStarts();
            foreach (var mb in Running().ToList()) if (!mb.destroyed) Send(mb, "Update");
            HandlePointer();
            StepCoroutines();
            LateTick?.Invoke(dt);

            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        // Coroutines -----------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine();
            co.stack.Push(routine);
            coroutines.Add((owner, co));
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var entry in coroutines.Where(e => e.owner == owner)) entry.co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.waiting = null;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more = false, failed = true;
                Guard(() => { more = top.MoveNext(); failed = false; });
                if (failed) break;
                if (!more) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = top.Current is WaitForSeconds w ? Time.time + w.seconds : top.Current ?? (object)Time.frameCount;
                return;
            }
            co.done = true;
        }

        static bool Ready(object waiting) => waiting switch
        {
            int frame => Time.frameCount > frame,
            float at => Time.time >= at,
            CustomYieldInstruction y => !y.keepWaiting,
            AsyncOperation op => op.isDone,
            Coroutine c => c.done,
            _ => true,
        };

        static void StepCoroutines()
        {
            foreach (var entry in coroutines.ToList())
            {
                if (!entry.owner || !entry.owner.gameObject.activeInHierarchy || entry.co.done) coroutines.Remove(entry);
                else if (Ready(entry.co.waiting)) Advance(entry.co);
            }
        }

        // Objects --------------------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = go.transform.Descendants().ToList();
                foreach (var t in all) t.gameObject.destroyed = true;
                foreach (var t in all)
                    foreach (var c in t.gameObject.components.ToList())
                    {
                        c.destroyed = true;
                        // Only OnDestroy is sent, unlike Unity, which first calls OnDisable on
                        // behaviours that were enabled and active before calling OnDestroy.
                        if (c is MonoBehaviour mb && mb.awoken) Send(c, "OnDestroy");
                    }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                // As with whole objects, no OnDisable comes before OnDestroy here, unlike Unity.
                if (c is MonoBehaviour mb && mb.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source.transform, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            }
            finally { building--; }
            Awaken(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(Transform t, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(t.gameObject.name) { active = t.gameObject.activeSelf };
            map[t.gameObject] = go;
            map[t] = go.transform;
            foreach (var c in t.gameObject.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var child in t.children.ToList()) CloneTree(child, go.transform, map);
            return go;
        }

        // Unity's serializer: which fields it keeps, copies and never leaves null ----------------

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                        yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);

        static bool IsSerializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine")
            || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]))
            || IsSerializableClass(t);

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Events.UnityEventBase e: return e.Copy(o => map.TryGetValue(o, out var m) ? m : o);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            if (!IsSerializableClass(value.GetType())) return value;
            var obj = New(value.GetType());
            CopyFields(value, obj, map);
            return obj;
        }

        /// <summary>Runs the field initializers where a parameterless constructor allows it.</summary>
        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Gives null strings, lists, arrays and serializable classes empty values.</summary>
        internal static void FillSerializedNulls(object obj, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(obj);
                if (value == null && !typeof(Object).IsAssignableFrom(t))
                {
                    value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                    f.SetValue(obj, value);
                }
                if (value != null && IsSerializableClass(t)) FillSerializedNulls(value, depth + 1);
            }
        }

        // Pointer --------------------------------------------------------------------------------

        static Vector2 pointer;
        static GameObject pressed;
        static bool held, pressPending, releasePending;

        public static void PointerDown(Vector2 screen) { pointer = screen; pressPending = true; }
        public static void PointerMove(Vector2 screen) => pointer = screen;
        public static void PointerUp() => releasePending = true;

        static void HandlePointer()
        {
            Input.mousePosition = pointer;
            if (pressPending)
            {
                pressPending = false;
                held = true;
                // Only 2D colliders are hit, and only the first one under the pointer is used,
                // unlike Unity, whose OnMouse messages also come from 3D colliders.
                pressed = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pointer), Vector2.zero).collider?.gameObject;
                SendAll(pressed, "OnMouseDown");
            }
            if (held) SendAll(pressed, "OnMouseDrag");
            if (releasePending)
            {
                releasePending = held = false;
                SendAll(pressed, "OnMouseUp");
                pressed = null;
            }
        }

        static void SendAll(GameObject go, string message)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToList()) Send(mb, message);
        }

        /// <summary>A press and release on a UI object, dispatched as Unity's event system does.</summary>
        public static void Click(GameObject target)
        {
            var data = new PointerEventData();
            GameObject down = Handler<IPointerDownHandler>(target);
            foreach (var h in Handlers<IPointerDownHandler>(down)) Guard(() => h.OnPointerDown(data));
            GameObject press = down ?? Handler<IPointerClickHandler>(target);
            foreach (var h in Handlers<IPointerUpHandler>(press)) Guard(() => h.OnPointerUp(data));
            GameObject click = Handler<IPointerClickHandler>(target);
            if (click != null && click == press)
                foreach (var h in Handlers<IPointerClickHandler>(click)) Guard(() => h.OnPointerClick(data));
        }

        static IEnumerable<T> Handlers<T>(GameObject go) =>
            go == null ? Enumerable.Empty<T>() : go.components.OfType<Behaviour>().Where(b => b.enabled).OfType<T>().ToList();

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }
    }
}
