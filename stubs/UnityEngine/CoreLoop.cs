// Stand-in for the engine's player loop (UnityEngine): the scene's roots, messages in the engine's
// order, frames, coroutines, Invoke, end-of-frame destroys and scene loads. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        /// <summary>
        /// Each Tick advances time by exactly this 0.02 s, so deltaTime never varies, unlike the
        /// engine, whose frame time follows the real clock.
        /// </summary>
        public const float FrameStep = 1f / 50f;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(float at, Action action)> timers = new List<(float, Action)>();
        static readonly List<Func<bool>> updaters = new List<Func<bool>>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static string pendingScene;
        static AsyncOperation pendingSceneOp;

        class InvokeEntry { public MonoBehaviour Owner; public string Name; public float At, Repeat; }

        // The host's scene table: the root views of a scene, or null for a scene that no build holds.
        public static Func<string, string[]> SceneContent;
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }

        public static void Log(string line) => Output?.Invoke(line);
        public static void Post(Action a) { lock (posted) posted.Enqueue(a); }
        public static void AddUpdater(Func<bool> step) => updaters.Add(step);
        internal static void After(float seconds, Action a) => timers.Add((Time.time + seconds, a));

        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) go.destroyed = true;
            roots.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear();
            timers.Clear(); updaters.Clear(); destroyQueue.Clear();
            lock (posted) posted.Clear();
            pendingScene = null; pendingSceneOp = null; QuitRequested = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.ClearCache();
            SceneManager.activeName = "";
        }

        internal static List<GameObject> Roots() => roots;
        public static GameObject[] SceneRoots() => roots.ToArray();
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); go.inScene = true; }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); go.inScene = false; }
        internal static IEnumerable<GameObject> AllSceneObjects() => roots.ToArray().SelectMany(r => r.Subtree());

        // Wakes what just became active in the hierarchy, parent before children, and disables what
        // just became inactive.
        internal static void RefreshActivation(GameObject top)
        {
            foreach (GameObject go in top.Subtree().ToArray())
            {
                bool now = go.activeInHierarchy;
                if (now == go.wasActive) continue;
                go.wasActive = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                    if (now)
                    {
                        if (!go.activeInHierarchy) break;
                        Wake(mb);
                    }
                    else if (mb.awoken && mb.enabled)
                    {
                        Message(mb, "OnDisable", null, false);
                        StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Message(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            Message(mb, "OnEnable", null, false);
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                methodCache[(type, name)] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == args) ?? found.FirstOrDefault();
        }

        // Calls a message by name, private ones too; returns whether the behaviour has it.
        internal static bool Message(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, withArg ? 1 : 0);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        public static void Tick()
        {
            Time.Advance(FrameStep);
            Input.BeginFrame();
            int answers;
            lock (posted) answers = posted.Count;
            RunStarts();
            // FixedUpdate runs exactly once per Tick here, while the engine runs it zero or more
            // times per frame to keep pace with its fixed timestep.
            CallAll("FixedUpdate");
            CallAll("Update");
            RunCoroutines(false);
            RunStarts();
            foreach (InvokeEntry e in invokes.Where(e => Time.time >= e.At).ToArray())
            {
                if (e.Owner.destroyed) { invokes.Remove(e); continue; }
                if (e.Repeat > 0) e.At += e.Repeat; else invokes.Remove(e);
                Message(e.Owner, e.Name, null, false);
            }
            foreach (var t in timers.Where(t => Time.time >= t.at).ToArray()) { timers.Remove(t); t.action(); }
            foreach (Func<bool> step in updaters.ToArray())
            {
                bool keep;
                try { keep = step(); } catch (Exception e) { Debug.LogException(e); keep = false; }
                if (!keep) updaters.Remove(step);
            }
            for (int i = 0; i < answers; i++)
            {
                Action a;
                lock (posted) a = posted.Dequeue();
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            CallAll("LateUpdate");
            RunCoroutines(true);
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            RunSceneLoad();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour mb = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                Message(mb, "Start", null, false);
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Message(mb, message, null, false);
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            // A Transform passed in alone falls to the last branch and is only flagged destroyed
            // while staying on its object, whereas Unity refuses to destroy a Transform and logs
            // an error.
            if (o is GameObject go)
            {
                foreach (GameObject g in go.Subtree().Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, g.activeInHierarchy);
                    g.destroyed = true;
                }
                if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
                else RemoveRoot(go);
            }
            else if (o is Component c && !(c is Transform)) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.awoken && mb.enabled) Message(mb, "OnDisable", null, false);
                if (mb.awoken) Message(mb, "OnDestroy", null, false);
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, MethodName = methodName };
            co.Stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.Owner == (object)owner && which(c)).ToArray()) { co.Done = true; coroutines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            co.LastFrame = Time.frameCount;
            while (true)
            {
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.Stack.Clear(); }
                if (!moved)
                {
                    if (co.Stack.Count > 0) co.Stack.Pop();
                    if (co.Stack.Count == 0) { co.Done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine)) { co.Stack.Push(nested); continue; }
                co.Waiting = y;
                if (y is WaitForSeconds w) co.WaitUntilTime = Time.time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.destroyed) { co.Done = true; coroutines.Remove(co); continue; }
                object w = co.Waiting;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || co.LastFrame == Time.frameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.WaitUntilTime;
                else if (w is Coroutine c) ready = c.Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Step(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time, float repeat)
            => invokes.Add(new InvokeEntry { Owner = owner, Name = name, At = Time.time + time, Repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string name)
            => invokes.RemoveAll(e => e.Owner == (object)owner && (name == null || e.Name == name));
        internal static void RequestScene(string name, AsyncOperation op) { pendingScene = name; pendingSceneOp = op; }

        static void RunSceneLoad()
        {
            if (pendingSceneOp != null && !pendingSceneOp.isDone)
            {
                // Progress climbs a fixed 0.1 per Tick here rather than following real loading:
                // from 0 it reads 0.1, 0.2 … and reaches 0.9 on the ninth Tick. The 1e-4 margin
                // absorbs float drift near 0.9, so the scene is swapped in at the end of that Tick
                // when allowSceneActivation is set; otherwise the op waits at 0.9.
                pendingSceneOp.progress = Math.Min(0.9f, pendingSceneOp.progress + 0.1f);
                if (pendingSceneOp.progress < 0.9f - 1e-4f || !pendingSceneOp.allowSceneActivation) return;
            }
            if (pendingScene == null) return;
            string name = pendingScene;
            AsyncOperation op = pendingSceneOp;
            pendingScene = null; pendingSceneOp = null;
            LoadSceneNow(name);
            op?.Complete();
        }

        public static void LoadSceneNow(string name)
        {
            string[] content = SceneContent?.Invoke(name);
            if (content == null)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject root in roots.ToArray()) if (!root.keepOnLoad) DestroyNow(root);
            SceneManager.activeName = name;
            Time.timeSinceLevelLoad = 0;
            // Unlike the engine, which logs nothing on a scene load, a line goes to Output here
            // for each load.
            Log($"[Scene] {name} loaded" + (content.Length == 0 ? ": the scene holds nothing" : ""));
            var made = new List<GameObject>();
            foreach (string path in content)
            {
                GameObject prefab = Resources.Load<GameObject>(path);
                if (prefab == null) { Debug.LogError($"Scene {name}: no view at {path}"); continue; }
                GameObject go = Cloner.CloneTree(prefab, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                made.Add(go);
                AddRoot(go);
            }
            foreach (GameObject go in made) RefreshActivation(go);
        }

        public static void Quit() => QuitRequested = true;

        // What the engine does when the app closes: OnApplicationQuit, then every object goes,
        // with its OnDisable and OnDestroy.
        public static void Shutdown()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb)) Message(mb, "OnApplicationQuit", null, false);
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            QuitRequested = true;
        }

        // Sends OnApplicationPause to every live behaviour, as the platform does when the app goes
        // to the background and back.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb)) Message(mb, "OnApplicationPause", paused, true);
        }
    }

    public sealed partial class Coroutine
    {
        internal int LastFrame;
    }

    // A field value that Instantiate copies with its own rule (an event's persistent calls).
    public interface ICloneableField
    {
        object CloneWith(Func<object, object> map);
    }

    // Instantiate's copy of a hierarchy: new instances, serialized fields copied, references into
    // the copied hierarchy pointed at the copies.
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = CloneNode(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            return go;
        }

        static GameObject CloneNode(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform s = src.transform, t = go.transform;
            t.localPos = s.localPos; t.localRot = s.localRot; t.localScl = s.localScl;
            if (s is RectTransform sr && t is RectTransform tr)
            {
                tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.pivot = sr.pivot; tr.sizeDelta = sr.sizeDelta;
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).SetEnabledRaw(b.enabled);
                go.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (Transform child in s.children)
            {
                GameObject cc = CloneNode(child.gameObject, map);
                cc.transform.parentRef = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || (t.Namespace ?? "").StartsWith("UnityEngine")) && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(ICloneableField).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            // Lists and arrays are accepted at any depth, so a list of lists is copied, whereas
            // Unity's serializer skips nested arrays and lists.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, Map(f.GetValue(src), map));
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case string _: return v;
                case ICloneableField cf: return cf.CloneWith(x => Map(x, map));
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object e in l) nl.Add(Map(e, map));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    public partial class Behaviour
    {
        internal void SetEnabledRaw(bool value) => enabledFlag = value;
    }
}
