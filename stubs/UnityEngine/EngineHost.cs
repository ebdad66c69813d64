// Stand-in for the Unity engine, written for this project: the host-facing side (frame loop, scene
// loading, prefab registry, input feed) and the lifecycle dispatch (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy, found by name through reflection like the engine does), plus SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Set by the host: builds the scene with this name. Awake of what it creates runs after it returns.
        public static Action<string> SceneBuilder;
        // Everything the player would see reported. Default: the console.
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        // PlayerPrefs file (null = memory only).
        public static string PrefsPath;

        internal static readonly List<GameObject> objects = new List<GameObject>();       // the scene, creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        internal static bool inStep, loading, assetMode;
        internal static string sceneName = "";
        static string pendingScene;
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(Object obj, double time)> timedDestroy = new List<(Object, double)>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static void Report(string line) => Output?.Invoke(line);
        internal static void RequestQuit() => QuitRequested = true;

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        // The template for a prefab path, built on first use in asset mode (kept out of the scene).
        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var go) && go) return go;
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            var wasAsset = assetMode;
            assetMode = true;
            try { go = build(); }
            finally { assetMode = wasAsset; }
            return prefabs[path] = go;
        }

        public static void SetKey(KeyCode key, bool held) => Input.SetKey(key, held);
        public static void SetMouse(Vector3 screenPosition, bool held) => Input.SetMouse(screenPosition, held);

        // ---- Scenes
        internal static void RequestScene(string name) => pendingScene = name;

        public static void LoadScene(string name)
        {
            pendingScene = null;
            UnloadAll();
            sceneName = name;
            Time.levelLoadTime = Time.now;
            Report("scene: " + name);
            loading = true;
            try { SceneBuilder?.Invoke(name); }
            finally { loading = false; }
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) Refresh(go);
        }

        static void UnloadAll()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            pendingDestroy.Clear();
            timedDestroy.Clear();
            coroutines.Clear();
            Physics2D.Reset();
            Compact();
        }

        public static void Reset()
        {
            inStep = loading = assetMode = false;
            UnloadAll();
            objects.Clear();
            behaviours.Clear();
            PlayerPrefs.ResetForTests();
            Time.now = Time.levelLoadTime = 0;
            Time.deltaTime = 0;
            frame = 0;
            Input.Reset();
            pendingScene = null;
            sceneName = "";
            QuitRequested = false;
            prefabs.Clear();
            Resources.ClearCache();
        }

        // ---- One frame
        static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.started || !Live(b)) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
        }

        public static void Step(float deltaTime)
        {
            inStep = true;
            try
            {
                frame++;
                Time.deltaTime = deltaTime;
                Time.now += deltaTime;
                Input.NextFrame();
                RunStarts();
                int count = behaviours.Count;   // created later in the frame: Start before its end, Update next frame
                for (int i = 0; i < count; i++)
                    if (behaviours[i].started && Live(behaviours[i])) Call(behaviours[i], "Update");
                Resume(false);
                Physics2D.Simulate();
                RunStarts();
                DestroyPending();   // the frame's destroyed objects are gone before its end-of-frame resumes
                Resume(true);
                DestroyPending();
                Compact();
            }
            finally { inStep = false; }
            if (pendingScene != null) LoadScene(pendingScene);
        }

        static void DestroyPending()
        {
            for (int i = 0; i < timedDestroy.Count; i++)
                if (timedDestroy[i].time <= Time.now + 1e-6) { pendingDestroy.Add(timedDestroy[i].obj); timedDestroy.RemoveAt(i--); }
            for (int i = 0; i < pendingDestroy.Count; i++) DestroyNow(pendingDestroy[i]);
            pendingDestroy.Clear();
        }

        static bool Live(MonoBehaviour b) => b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Resume(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (co.Ready(endOfFrame)) co.Advance();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Lifecycle
        // Awakes the components of active objects under root that were not awoken yet, and calls
        // OnEnable/OnDisable where the enabled-and-active state changed. Deferred while a scene loads.
        internal static void Refresh(GameObject root, bool children = true)
        {
            if (loading || root.isAsset || root.destroyed) return;
            foreach (var c in root.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && root.activeInHierarchy)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour) Call(c, "Awake");
                }
                if (c is MonoBehaviour b) SetEnabledState(b, b.awoken && !b.destroyed && !b.dying && b.enabled && root.activeInHierarchy);
            }
            if (children)
                foreach (var child in root.transform.children.ToArray()) Refresh(child.gameObject);
        }

        static void SetEnabledState(MonoBehaviour b, bool on)
        {
            if (b.enabledState == on) return;
            b.enabledState = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // A method of the script by name, private ones and those of base classes too.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            return methods[(type, name)] = m;
        }

        // Calls a message method if the script declares it; an exception is reported, as the engine's
        // console does, and the frame goes on.
        internal static object Call(Component c, string name, object arg = null)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
            catch (Exception e) { ReportException(c, name, e); return null; }
        }

        internal static void ReportException(Component c, string where, Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Report("exception in " + c.GetType().Name + "." + where + ": " + e.GetType().Name + ": " + e.Message + (at != null ? " " + at : ""));
        }

        // ---- Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0) timedDestroy.Add((obj, Time.now + delay));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.dying) return;
            switch (obj)
            {
                case GameObject go:
                    Kill(go);
                    go.transform.parentField?.children.Remove(go.transform);
                    go.transform.parentField = null;
                    break;
                case Transform _:
                    Report("error: a Transform can't be destroyed; destroy its GameObject");
                    return;
                case Component c:
                    c.dying = true;
                    if (c is MonoBehaviour b) { SetEnabledState(b, false); if (b.awoken) Call(b, "OnDestroy"); }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // Disables, then destroys, a GameObject and everything under it.
        static void Kill(GameObject go)
        {
            go.dying = true;
            foreach (var c in go.components.ToArray())
            {
                c.dying = true;
                if (c is MonoBehaviour b) { SetEnabledState(b, false); if (b.awoken) Call(b, "OnDestroy"); }
            }
            foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Takes effect at the end of the current frame.
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = EngineHost.sceneName };
    }
}
