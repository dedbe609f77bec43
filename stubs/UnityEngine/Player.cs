// Stand-in for the Unity engine: the player loop the host drives (frames, lifecycle calls, coroutines,
// Invoke timers, delayed Destroy, scene loads). Destroy(obj) and LoadLevel take effect at the end of the
// current frame, as in Unity; called between frames, Destroy waits for the next frame's end and LoadLevel
// runs at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        internal sealed class Timer { public MonoBehaviour owner; public string method; public double due; public float repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<(AsyncOperation op, string level, int frame)> asyncLoads = new List<(AsyncOperation, string, int)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingLevel;
        static bool inFrame;
        internal static int pendingRequests;

        /// <summary>Called with the scene name on every LoadLevel; the host places that scene's objects.</summary>
        public static Action<string> SceneLoader;

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); asyncLoads.Clear();
            pendingLevel = null; inFrame = false; SceneLoader = null;
            Time.Reset(); Input.Reset(); Debug.Clear(); PlayerPrefs.Reload(); AndroidJavaObject.Calls.Clear();
            Application.loadedLevelName = ""; Application.HasQuit = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>A GameObject outside the scene (like a prefab asset): no Update, not found by Find, kept over loads; Instantiate it.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static bool RunUntil(Func<bool> done, int maxFrames = 20000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Frame();
                if (pendingRequests > 0) Thread.Sleep((int)(Time.deltaTime * 1000));
            }
            return done();
        }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                var live = Behaviours();
                foreach (var mb in live)
                    if (!mb.started && Runs(mb))
                    {
                        mb.started = true;
                        if (Invoke(mb, "Start", null, false, out _) is IEnumerator r) StartRoutine(mb, r);
                    }
                // Only Start, Update and LateUpdate are sent by this loop, unlike Unity, which
                // also calls FixedUpdate and OnGUI.
                foreach (var mb in live) if (mb.started && Runs(mb)) Call(mb, "Update");
                foreach (var co in coroutines.ToArray())
                    if (!co.done && Alive(co.owner) && Ready(co)) Step(co);
                coroutines.RemoveAll(c => c.done || !Alive(c.owner));
                foreach (var mb in live) if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
                foreach (var t in invokes.ToArray())
                {
                    if (!Alive(t.owner)) { invokes.Remove(t); continue; }
                    if (!Time.Reached(t.due)) continue;
                    if (t.repeat > 0) t.due += t.repeat; else invokes.Remove(t);
                    if (!Call(t.owner, t.method)) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                }
                foreach (var d in destroys.ToArray())
                    if (Time.Reached(d.Value)) { destroys.Remove(d); DestroyNow(d.Key); }
                foreach (var a in asyncLoads.ToArray())
                    if (a.frame < Time.frameCount)
                    {
                        asyncLoads.Remove(a);
                        DoLoad(a.level);
                        a.op.isDone = true;
                    }
                if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; DoLoad(l); }
            }
            finally { inFrame = false; }
            Time.Advance();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var go in objects) foreach (var c in go.components) if (c is MonoBehaviour mb) l.Add(mb);
            return l;
        }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy && mb.gameObject.InScene; }
        static bool Alive(MonoBehaviour mb) { return !mb.destroyed; }

        // ---- lifecycle messages ----
        internal static bool Call(MonoBehaviour mb, string method, object arg = null, bool message = false)
        {
            object r = Invoke(mb, method, arg, message, out bool found);
            if (r is IEnumerator e && mb.gameObject != null && mb.gameObject.activeInHierarchy) StartRoutine(mb, e);
            return found;
        }

        internal static object Invoke(MonoBehaviour mb, string method, object arg, bool withArg, out bool found)
        {
            MethodInfo m = withArg ? Find(mb.GetType(), method, 1) ?? Find(mb.GetType(), method, 0) : Find(mb.GetType(), method, 0);
            found = m != null;
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == name && c.GetParameters().Length == args) { m = c; break; }
            return methods[key] = m;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Activated(GameObject root)
        {
            if (root.InScene && root.activeInHierarchy) ActiveChanged(root, true);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!go.InScene) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (active) Awaken(mb);
                    else
                    {
                        if (mb.awoken && mb.enabledFlag) Call(mb, "OnDisable");
                        StopRoutines(mb);
                    }
                }
            foreach (Transform ch in go.transform) if (ch.gameObject.activeFlag) ActiveChanged(ch.gameObject, active);
        }

        // ---- destroy and scenes ----
        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                foreach (Transform ch in go.transform) DestroyNow(ch.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c, wasActive);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken && c.gameObject.InScene)
            {
                if (active && mb.enabledFlag) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour m2) { StopRoutines(m2); invokes.RemoveAll(i => i.owner == m2); }
        }

        internal static void LoadLevel(string name)
        {
            if (inFrame) pendingLevel = name; else DoLoad(name);
        }

        static void DoLoad(string name)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isAsset) DestroyNow(go);
            Application.loadedLevelName = name;
            if (SceneLoader != null) SceneLoader(name);
        }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            asyncLoads.Add((op, name, Time.frameCount));
            return op;
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent and the flag set, unlike Unity, which then also sends
            // OnDisable and OnDestroy as the objects are torn down on quit.
            foreach (var mb in Behaviours()) if (mb.awoken && !mb.destroyed) Call(mb, "OnApplicationQuit");
            Application.HasQuit = true;
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (Time.frameCount <= co.frame) return false;
            if (w is WaitForSeconds) return Time.Reached(co.until);
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine inner) return inner.done;
            return true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.frame = Time.frameCount;
                if (cur is WaitForSeconds ws) co.until = Time.now + ws.seconds;
                break;
            }
            if (co.done)
                foreach (var w in coroutines.ToArray())
                    if (w.wait == co && !w.done && Alive(w.owner)) { w.wait = null; Step(w); }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Timer { owner = owner, method = method, due = Time.now + time, repeat = repeat });
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t != null) return t;
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types) if (t != null && t.Name == name) return t;
            }
            return null;
        }
    }
}
