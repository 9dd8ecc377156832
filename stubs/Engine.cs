// The engine stand-in's driver (UnityEngine.Engine): runs frames the way Unity's player loop does
// (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, destroy), holds the
// scene builders and Resources, and sets the input and screen state. Used by the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Scene name -> builder, used by SceneManager.LoadScene/LoadSceneAsync.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Asset name -> object, used by Resources.Load.</summary>
        public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        /// <summary>Exceptions thrown by the game's code inside a frame; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static string ActiveSceneName = "";
        /// <summary>Called once per fixed step, after FixedUpdate; the physics stand-in hooks in here.</summary>
        internal static event Action PhysicsStep;
        /// <summary>Called each frame after Update; animation, audio and rendering stand-ins advance here.</summary>
        internal static event Action AfterUpdate;
        /// <summary>Called each frame after LateUpdate, before end-of-frame coroutines; the UI stand-in updates canvases here.</summary>
        internal static event Action WillRenderCanvases;
        /// <summary>Called by Reset; stand-ins with static state clear it here.</summary>
        internal static event Action ResetStatics;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, rate; }

        // ---------------------------------------------------------------- driver

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            Guard(RunStarts);
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame here whenever timeScale is above zero,
                // whatever deltaTime is. Unity instead runs it zero or more times per frame,
                // depending on the fixed timestep.
                foreach (var b in Live()) if (b.started) Call(b, "FixedUpdate");
                Guard(() => { if (PhysicsStep != null) PhysicsStep(); });
            }
            foreach (var b in Live()) if (b.started) Call(b, "Update");
            Guard(() => { if (AfterUpdate != null) AfterUpdate(); });
            Guard(RunInvokes);
            Guard(() => RunCoroutines(false));
            foreach (var b in Live()) if (b.started) Call(b, "LateUpdate");
            Guard(() => { if (WillRenderCanvases != null) WillRenderCanvases(); });
            Guard(() => RunCoroutines(true));
            Guard(RunDestroys);
            Guard(RunLoads);
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds - deltaTime / 2;
            do Frame(deltaTime); while (Time.unscaledTime < end);
        }

        /// <summary>Ends the game: OnApplicationQuit to every active behaviour, then PlayerPrefs saved.</summary>
        public static void Quit()
        {
            foreach (var b in Live()) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys everything and clears the engine's static state.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); pendingLoads.Clear();
            Scenes.Clear(); Resources.Clear(); Exceptions.Clear();
            ActiveSceneName = "";
            Time.Reset();
            Input.Reset();
            Screen.SetSize(1280, 720);
            PlayerPrefs.Reload();
            QualitySettings.Reset();
            Application.Reset();
            Camera.ResetMain();
            if (ResetStatics != null) ResetStatics();
        }

        /// <summary>Makes a prefab: a GameObject kept out of the scene, to fill and hand to Resources or Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject.creatingAsset = true;
            try { return new GameObject(name); }
            finally { GameObject.creatingAsset = false; }
        }

        public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }
        public static void SetMouse(Vector3 position, bool leftButton) { Input.SetMouse(position, leftButton); }
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void SetAcceleration(Vector3 acceleration) { Input.accelerationValue = acceleration; }
        public static void SetScreenSize(int width, int height) { Screen.SetSize(width, height); }
        public static void SetDataPath(string path) { Application.persistentDataPathValue = path; PlayerPrefs.Reload(); }

        // ---------------------------------------------------------------- registry

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.isActiveAndEnabled) yield return b;
        }

        internal static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in AllObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                var t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.parent == null)) return g;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type)) return AllObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).Cast<Object>();
        }

        // ---------------------------------------------------------------- components and lifecycle

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(g.transform)) return g.transform;
                return ReplaceTransform(g, type);
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && g.GetComponent(t) == null) AddComponent(g, t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            FillSerializedFields(c);
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                behaviours.Add(mb);
                if (g.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static Transform ReplaceTransform(GameObject g, Type type)
        {
            var old = g.transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.go = g;
            t.CopyFrom(old);
            t.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (var c in old.children) c.parentTransform = t;
            g.components[g.components.IndexOf(old)] = t;
            g.transformComponent = t;
            return t;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || mb.go == null || !mb.go.activeInHierarchy) return;
            if (mb.enabledFlag) Wake(mb); else Sleep(mb);
        }

        /// <summary>After an activeSelf or parent change, wakes or puts to sleep what changed.</summary>
        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var o in g.Subtree(true).ToArray())
            {
                if (now && !o.activeInHierarchy) continue;
                foreach (var mb in o.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    if (now) Wake(mb);
                    else
                    {
                        Sleep(mb);
                        StopCoroutines(mb, c => true);
                    }
                }
            }
        }

        static void RunStarts()
        {
            foreach (var b in Live())
            {
                if (b.started || !b.awoken) continue;
                b.started = true;
                var r = Invoke(b, "Start", null, false);
                var e = r as IEnumerator;
                if (e != null) StartCoroutine(b, e, null);
            }
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        /// <summary>The methods of that name, most derived first, of any access.</summary>
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] m;
            if (methodCache.TryGetValue(key, out m)) return m;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition));
            return methodCache[key] = list.ToArray();
        }

        static MethodInfo Pick(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            var ms = Methods(b.GetType(), name);
            if (hasArg)
            {
                foreach (var m in ms)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                }
            }
            foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
            foreach (var m in ms) if (m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional) return m;
            return hasArg ? null : ms.FirstOrDefault();
        }

        /// <summary>Calls a method by name; exceptions are logged as Unity does. Returns its result.</summary>
        internal static object Invoke(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            bool found;
            return Invoke(b, name, arg, hasArg, out found);
        }

        static object Invoke(MonoBehaviour b, string name, object arg, bool hasArg, out bool found)
        {
            var m = Pick(b, name, arg, hasArg);
            found = m != null;
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : (ps[0].IsOptional ? ps[0].DefaultValue : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null)) };
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        static void Call(MonoBehaviour b, string name)
        {
            if (b.destroyed) return;
            var r = Invoke(b, name, null, false);
            var e = r as IEnumerator;
            if (e != null && b.gameObject.activeInHierarchy) StartCoroutine(b, e, null);
        }

        internal static void Send(GameObject[] targets, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in targets)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    bool found;
                    var r = Invoke(mb, name, arg, arg != null, out found);
                    any |= found;
                    var e = r as IEnumerator;
                    if (e != null && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, null);
                }
            if (!any && options == SendMessageOptions.RequireReceiver && targets.Length > 0)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == (object)owner && !c.done && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        /// <summary>Runs a coroutine up to its next yield, then records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool moved;
                try { moved = c.routine.MoveNext(); }
                catch (Exception e) { LogException(e); moved = false; }
                if (c.done) return;
                if (!moved) { Finish(c); return; }
                var y = c.routine.Current;
                var nested = y as IEnumerator;
                if (nested != null) y = StartCoroutine(c.owner, nested, null);
                var child = y as Coroutine;
                if (child != null)
                {
                    // One that ended at once is waited for until the next frame, as Unity does.
                    if (child.done) { c.wait = null; c.frame = Time.frameCount; return; }
                    child.waiters.Add(c);
                    c.wait = child;
                    return;
                }
                c.wait = y;
                c.frame = Time.frameCount;
                var w = y as WaitForSeconds;
                if (w != null) c.until = Time.time + w.seconds;
                var wr = y as WaitForSecondsRealtime;
                if (wr != null) c.until = Time.unscaledTime + wr.waitTime;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (var p in c.waiters.ToArray())
                if (!p.done) { p.wait = null; Step(p); }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var y = c.wait;
            if (y is Coroutine) return false;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.until;
            if (y is WaitForSecondsRealtime) return Time.unscaledTime >= c.until;
            var cy = y as CustomYieldInstruction;
            if (cy != null) return !cy.keepWaiting;
            var op = y as AsyncOperation;
            if (op != null) return op.isDone;
            return Time.frameCount > c.frame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && !c.owner.destroyed && Ready(c, endOfFrame)) Step(c);
        }

        // ---------------------------------------------------------------- invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.time > Time.time || !invokes.Contains(i)) continue;
                if (i.rate >= 0) i.time += Math.Max(i.rate, 1e-4f); else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object o, float t) { pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        static void RunDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time)
                {
                    pendingDestroy.Remove(p);
                    if (p.Key) DestroyNow(p.Key);
                }
        }

        internal static void DestroyNow(Object o)
        {
            var g = o as GameObject;
            if (g != null)
            {
                if (g.destroyed) return;
                bool wasActive = g.activeInHierarchy;
                var all = g.Subtree(true).ToArray();
                foreach (var x in all) foreach (var mb in x.components.OfType<MonoBehaviour>().ToArray()) Sleep(mb);
                foreach (var x in all)
                    foreach (var c in x.components.ToArray()) DestroyComponent(c, wasActive);
                foreach (var x in all) { x.destroyed = true; objects.Remove(x); }
                var parent = g.transform.parentTransform;
                if (parent != null) { parent.children.Remove(g.transform); Transform.ChildrenChanged(parent); }
                return;
            }
            var comp = o as Component;
            if (comp != null)
            {
                // Destroying a Transform returns silently in this stub. Unity logs an error that
                // destroying the transform component is not permitted.
                if (comp.destroyed || comp is Transform) return;
                var mb = comp as MonoBehaviour;
                if (mb != null) Sleep(mb);
                DestroyComponent(comp, comp.go.activeInHierarchy);
                comp.go.components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.owner == (object)mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation QueueLoad(string scene, bool additive)
        {
            // An unknown scene name throws ArgumentException here. Unity's SceneManager logs an
            // error instead of throwing.
            if (!Scenes.ContainsKey(scene)) throw new ArgumentException("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
            var op = new AsyncOperation { sceneName = scene, additive = additive };
            pendingLoads.Add(op);
            return op;
        }

        static void RunLoads()
        {
            foreach (var op in pendingLoads.ToArray())
            {
                pendingLoads.Remove(op);
                if (!op.additive)
                    foreach (var g in AllObjects().Where(x => x.transform.parent == null && !x.isAsset && x.scene != DontDestroyScene).ToArray())
                        DestroyNow(g);
                ActiveSceneName = op.sceneName;
                Debug.Log("[scene] " + op.sceneName);
                Scenes[op.sceneName]();
                op.Complete();
            }
        }

        internal static AsyncOperation Unload(string scene)
        {
            foreach (var g in AllObjects().Where(x => x.transform.parent == null && !x.isAsset && x.scene == scene).ToArray())
                DestroyNow(g);
            var op = new AsyncOperation();
            // The operation completes before it is returned, so a completed handler added by the
            // caller never runs. Unity's unload finishes later, so a handler attached after the
            // call is still invoked.
            op.Complete();
            return op;
        }

        /// <summary>Loads a scene now, in single mode; the host starts the game with it.</summary>
        public static void LoadScene(string scene)
        {
            QueueLoad(scene, false);
            RunLoads();
        }

        // ---------------------------------------------------------------- serialized fields and Instantiate

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.Name.Contains("<")) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        /// <summary>A serializable class or struct of the game or the engine, copied field by field.</summary>
        static bool SerializableClass(Type t)
        {
            return !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>Gives null strings, arrays, lists and serializable classes the empty values a loaded scene has.</summary>
        internal static void FillSerializedFields(object o, int depth = 0)
        {
            // Recursion into nested serializable classes stops after depth 7 here. Unity's
            // serializer allows nesting down to depth 10.
            if (depth > 7) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (SerializableClass(t) && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    v = Activator.CreateInstance(t, true);
                    FillSerializedFields(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            var rt = root.transform;
            rt.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(rt);
                if (worldSpace && position == null) { rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; }
            }
            else root.scene = ActiveSceneName;
            if (position != null) rt.position = position.Value;
            if (rotation != null) rt.rotation = rotation.Value;
            ActiveChanged(root, false);
            Transform.ChildrenChanged(parent);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name);
            g.activeSelfFlag = src.activeSelfFlag;
            g.tag = src.tag;
            g.layer = src.layer;
            g.isStatic = src.isStatic;
            if (src.transform.GetType() != typeof(Transform)) ReplaceTransform(g, src.transform.GetType());
            g.transform.CopyFrom(src.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)n).enabledFlag = b.enabledFlag;
                if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.parentTransform = g.transform;
                g.transform.children.Add(cg.transform);
                objects.Remove(cg); objects.Add(cg);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 7) return v;
            var arr = v as Array;
            if (arr != null)
            {
                var n = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) n.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(CloneValue(x, map, depth + 1));
                return n;
            }
            if (SerializableClass(t))
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }

    // ---------------------------------------------------------------- yield instructions

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Ready has no case for WaitForFixedUpdate, so a coroutine yielding it resumes on the next
    /// frame after Update, just like yield null. Unity resumes it after the physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting { get { if (until < 0) until = Time.unscaledTime + waitTime; return Time.unscaledTime < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool additive;
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub. Unity reports intermediate values and stops
        /// at 0.9 while allowSceneActivation is false.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// This flag is never read: a queued load completes at the end of the frame either way.
        /// Unity holds the scene back until the flag is set to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// The priority is stored but never read, so it has no effect on the order of loads here,
        /// unlike Unity.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; if (completed != null) completed(this); }
    }
}
