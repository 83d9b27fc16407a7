// Stand-in for the Unity player's frame loop and the host settings it gives the scripts: the
// scene's root objects, lifecycle messages, coroutines, fixed-step time, end-of-frame Destroy,
// key states and console output. A host (the player or a test) builds a scene, then calls Tick.
// Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The root objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> Roots => roots.Select(t => t.gameObject).ToList();

        /// <summary>Unloads the scene (its objects count as destroyed), clears time, keys and registered prefabs, and reloads PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (Transform t in roots) MarkDestroyed(t.gameObject);
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            frame = 0;
            loading = false;
            Input.Clear();
            Resources.prefabs.Clear();
            PlayerPrefs.Load();
        }

        /// <summary>While a scene is built, no lifecycle message is sent; EndLoading sends Awake and OnEnable.</summary>
        public static void BeginLoading() => loading = true;

        public static void EndLoading()
        {
            loading = false;
            foreach (Transform t in roots.ToList())
                if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
        }

        /// <summary>One frame: Start, Update, coroutines, then end-of-frame Destroy.</summary>
        public static void Tick()
        {
            // No FixedUpdate or LateUpdate message is ever sent here, while Unity calls both each
            // frame for the scripts that define them.
            frame++;
            var live = new List<MonoBehaviour>();
            foreach (Transform t in roots.ToList()) CollectActive(t.gameObject, live);
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            foreach (MonoBehaviour mb in live)
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    if (mb.update == null)
                    {
                        MethodInfo m = Message(mb.GetType(), "Update");
                        mb.update = m == null ? () => { } : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
                    }
                    try { mb.update(); } catch (Exception e) { LogException(e); }
                }
            foreach (Coroutine c in coroutines.ToList())
                if (!c.stopped && c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.stopped);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames; i++) Tick();
        }

        static void CollectActive(GameObject go, List<MonoBehaviour> live)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb && !mb.destroyed) live.Add(mb);
            foreach (Transform child in go.transform.children.ToList()) CollectActive(child.gameObject, live);
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.Send("Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) mb.Send("OnEnable");
        }

        /// <summary>Awake (once) and OnEnable for everything that is now active under go.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.components.ToList()) Wake(c);
            foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        /// <summary>OnDisable for everything active under go; their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    foreach (Coroutine co in coroutines) if (co.owner == mb) co.stopped = true;
                    if (mb.enabled) mb.Send("OnDisable");
                }
            foreach (Transform child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                go.transform.SetParentRaw(null);
                roots.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                foreach (Coroutine co in coroutines) if (co.owner == c) co.stopped = true;
            }
            else o.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                foreach (Coroutine co in coroutines) if (co.owner == c) co.stopped = true;
            }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (at != null ? " " + at : ""));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        object waiting;
        int yieldFrame;
        double resumeAt;

        internal bool Ready()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { stopped = true; return false; }
            if (Engine.frame <= yieldFrame) return false;
            if (waiting is WaitForSeconds) return Time.now >= resumeAt - 1e-6;
            if (waiting is AsyncOperation op) return op.isDone;
            // Any other yielded value, including a nested IEnumerator or Coroutine, resumes the
            // routine on the next frame; Unity waits for a nested routine to finish first.
            return true;
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { stopped = true; return; }
            }
            catch (Exception e)
            {
                stopped = true;
                Engine.LogException(e);
                return;
            }
            waiting = routine.Current;
            yieldFrame = Engine.frame;
            if (waiting is WaitForSeconds w) resumeAt = Time.now + w.seconds;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A fixed step: each frame advances game time by 0.02 s.</summary>
    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Unity measures deltaTime from the real length of the last frame, so it varies there;
        /// here it never changes.
        /// </summary>
        public static float deltaTime => 0.02f;
        internal static double now => Engine.frame * 0.02;
        public static float time => (float)now;
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the host may point it elsewhere.</summary>
        public static TextWriter Output = Console.Out;
        public static void Log(object message) => Output.WriteLine(message);
        /// <summary>
        /// Errors go to the same writer as ordinary lines, with no error mark; Unity's console
        /// flags them as errors.
        /// </summary>
        public static void LogError(object message) => Output.WriteLine(message);
    }

    public enum KeyCode { None, Q, E, Delete, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift }

    /// <summary>Key states that the host sets; Down and Up last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { held.Clear(); EndFrame(); }
    }

    public static class Application
    {
        /// <summary>Where Resources/ lies; the host sets it.</summary>
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>Where PlayerPrefs are kept; the host sets it.</summary>
        public static string persistentDataPath = Directory.GetCurrentDirectory();
    }

    /// <summary>Kept in a file in Application.persistentDataPath, so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "player.prefs");

        internal static void Load()
        {
            ints.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int eq = line.LastIndexOf('=');
                if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) ints[line.Substring(0, eq)] = v;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Each call rewrites the whole file at once; Unity keeps the change in memory until
        /// PlayerPrefs.Save or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            ints[key] = value;
            File.WriteAllLines(FilePath, ints.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The scene registers the prefabs that Load&lt;GameObject&gt; hands out.</summary>
        public static void Register(string path, GameObject prefab) => prefabs[path] = prefab;

        public static T Load<T>(string path) where T : Object
        {
            // Only GameObjects registered by the scene and .json text files are found; Unity loads
            // any asset under a Resources folder, and text assets from .txt, .bytes and other
            // extensions too.
            if (typeof(T) == typeof(GameObject)) return prefabs.TryGetValue(path, out GameObject g) ? (T)(Object)g : null;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            return File.Exists(file) ? (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id of this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    /// <summary>Stands in for the phone's Java side: android.os.Build's SERIAL.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        /// <summary>
        /// Any other class or field gives default here; Unity reads the static field from the Java
        /// side.
        /// </summary>
        public T GetStatic<T>(string field) =>
            className == "android.os.Build" && field == "SERIAL" ? (T)(object)SystemInfo.deviceUniqueIdentifier.Substring(0, 16) : default;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The required types are ignored, so adding the component adds nothing more; Unity adds
        /// each required component the object lacks.
        /// </summary>
        public RequireComponent(Type a, Type b = null) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
