// Stand-in for the Unity engine's player loop and its static services (Time, Input, Screen,
// Application, Debug, Resources, JsonUtility, WWW, coroutines). EngineLoop is the entry the
// example and the tests use to load a scene they have built and to run frames with input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Object> pendingDestroys = new List<Object>();
        static List<Routine> routines = new List<Routine>();
        internal static bool loaded;

        public static bool quit;
        // What a renderer would show or play: sounds played and lines drawn since last cleared,
        // and the exceptions the scripts threw (Unity logs them and goes on).
        public static List<string> played = new List<string>();
        public static List<Vector3[]> lines = new List<Vector3[]>();
        public static List<Exception> errors = new List<Exception>();
        // The tween libraries step here each frame, after the coroutines.
        public static List<Action> tweenSteps = new List<Action>();
        public static event Action Resetting;

        class Routine { public MonoBehaviour owner; public IEnumerator body; public object wait; }

        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                foreach (GameObject o in objects.ToArray())
                    if (!o.destroyed && !o.asset) yield return o;
            }
        }

        // A fresh, empty world.
        public static void Reset()
        {
            objects.Clear(); components.Clear(); pendingDestroys.Clear(); routines.Clear();
            played.Clear(); lines.Clear(); errors.Clear();
            loaded = false; quit = false;
            Time.time = 0; Time.realtimeSinceStartup = 0;
            Input.Clear();
            if (Resetting != null) Resetting();
        }

        // Makes an object and its children an asset: outside the scene, never found or woken.
        public static GameObject MakePrefab(GameObject go)
        {
            go.asset = true;
            foreach (Transform c in go.transform.children) MakePrefab(c.gameObject);
            return go;
        }

        // Loads the scene built so far: wakes every active component in creation order.
        public static void Load()
        {
            loaded = true;
            foreach (Component c in components.ToArray())
                if (!c.IsGone && !c.go.asset && !(c is Transform) && c.go.activeInHierarchy) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            // This stub sends Awake alone, unlike Unity, which also sends OnEnable to an enabled
            // behaviour right after Awake.
            Call(c, "Awake", null);
        }

        internal static void WakeTree(GameObject go)
        {
            if (!loaded || go.asset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) Wake(c);
            foreach (Transform t in go.transform.children.ToArray()) WakeTree(t.gameObject);
        }

        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // The method of that name on the type or a base type, private ones too; null when none.
        public static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        // Calls a method by name, private ones too; false when the component has none.
        public static bool Call(Component c, string name, object[] args)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) a[i] = args != null && i < args.Length ? args[i] : ps[i].DefaultValue;
            try
            {
                object r = m.Invoke(c, a);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartRoutine(mb, e);
            }
            catch (Exception ex) { Report(ex is TargetInvocationException t ? t.InnerException : ex); }
            return true;
        }

        internal static void Report(Exception ex)
        {
            errors.Add(ex);
            Console.WriteLine("Exception: " + ex);
        }

        static bool Alive(Component c) { return !c.IsGone && !c.go.asset && c.go.activeInHierarchy; }

        static bool Running(Component c) { return Alive(c) && (!(c is Behaviour b) || b.enabled); }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            try
            {
                if (r.body.MoveNext()) r.wait = r.body.Current;
                else routines.Remove(r);
            }
            catch (Exception ex) { routines.Remove(r); Report(ex); }
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!Alive(r.owner)) { routines.Remove(r); continue; }
                if (r.wait is WaitForEndOfFrame != endOfFrame) continue;
                if (r.wait is WWW w && !w.isDone) continue;
                Step(r);
            }
        }

        static void Each(string message, Func<Component, bool> when)
        {
            foreach (Component c in components.ToArray())
                if (!(c is Transform) && Running(c) && when(c)) Call(c, message, null);
        }

        // One frame of the player loop.
        public static void Frame()
        {
            Input.BeginFrame();
            lines.Clear();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && Running(c) && c.awoken && !c.started) { c.started = true; Call(c, "Start", null); }
            // This stub calls only Update between Start and the invokes, never FixedUpdate or
            // LateUpdate, unlike Unity, which calls LateUpdate every frame and FixedUpdate on its
            // fixed time step.
            Each("Update", c => c.started);
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.IsGone || c.go.asset) continue;
                foreach (KeyValuePair<string, float> due in mb.invokes.ToArray())
                {
                    if (due.Value > Time.time + 0.0001f || !mb.invokes.Remove(due)) continue;
                    Call(mb, due.Key, null);
                }
            }
            StepRoutines(false);
            foreach (Action step in tweenSteps.ToArray())
            {
                try { step(); } catch (Exception ex) { Report(ex); }
            }
            Each("OnRenderObject", c => c.awoken);
            Each("OnGUI", c => c.started);
            StepRoutines(true);
            DestroyPending();
            Input.EndFrame();
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.deltaTime;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        static void DestroyPending()
        {
            Object[] list = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (Object o in list)
            {
                if (o is GameObject go) DestroyTree(go);
                else if (o is Component c) { c.destroyed = true; c.go.components.Remove(c); }
                else o.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            go.transform.SetParentLocal(null);
            foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
            objects.Remove(go);
            // The components are only marked and dropped in this stub, with no OnDisable or
            // OnDestroy sent, unlike Unity, which sends both before removing them.
            foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
        }

        // Input for the next frame: a press, a move or a release at a screen point, a key.
        public static void Press(Vector3 screen) { Input.mousePosition = screen; Input.pendingDown = true; }
        public static void Move(Vector3 screen) { Input.mousePosition = screen; }
        public static void Release(Vector3 screen) { Input.mousePosition = screen; Input.pendingUp = true; }
        public static void Key(KeyCode key) { Input.pendingKeys.Add(key); }

        // The application messages, to every active component that defines them.
        public static void Send(string message, object arg)
        {
            foreach (Component c in components.ToArray())
                if (!(c is Transform) && Alive(c) && c.awoken) Call(c, message, arg == null ? null : new object[] { arg });
        }

        // The app goes to the background for some seconds and comes back.
        public static void Pause(float seconds)
        {
            Send("OnApplicationFocus", false);
            Send("OnApplicationPause", true);
            Time.realtimeSinceStartup += seconds;
            Send("OnApplicationPause", false);
            Send("OnApplicationFocus", true);
        }

        public static void Quit()
        {
            if (quit) return;
            Send("OnApplicationQuit", null);
            quit = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/60 of a second in this stub, unlike Unity, where it is the measured time of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static bool pendingDown, pendingUp, down, up, held;
        internal static List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }

        internal static void Clear()
        {
            pendingDown = pendingUp = down = up = held = false;
            pendingKeys.Clear(); keys.Clear();
            mousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            down = pendingDown; up = pendingUp;
            if (down) held = true;
            if (up) held = false;
            pendingDown = pendingUp = false;
            keys.AddRange(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame() { down = up = false; keys.Clear(); }

        /// <summary>
        /// This stub tracks only the left button (0) and only as one pointer, so any other button
        /// reads false, unlike Unity, which reports buttons 1 and 2 as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 in this stub, unlike Unity, which gives the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = "save";
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform the player runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Stored but never read in this stub, since each frame is 1/60 of a second anyway, unlike
        /// Unity, which uses it to cap the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static void Quit() { EngineLoop.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        // A text asset from dataPath/Resources/path.txt, null when absent.
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = path };
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class Coroutine { }
    public class WaitForEndOfFrame { }

    // A real GET: http(s) through HttpClient, file:// from disk.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        Task<string> request;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                try { text = File.ReadAllText(new Uri(url).LocalPath); }
                catch (Exception ex) { error = ex.Message; }
            }
            else request = client.GetStringAsync(url);
        }

        public bool isDone
        {
            get
            {
                if (request == null || !request.IsCompleted) return request == null;
                if (request.IsCompletedSuccessfully) text = request.Result;
                else error = request.Exception.InnerException.Message;
                request = null;
                return true;
            }
        }

        public string error { get; private set; }
        public string text { get; private set; } = string.Empty;
    }
}
