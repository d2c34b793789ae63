// Stand-in for the Unity engine (not the real thing): the world, its frame loop in Unity's order,
// scenes, resources, and the few extras only the engine's part (example/, tests/) calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part: registers scenes and assets, sets input, steps frames and reads what GUI
    /// drew. Used by example/ and tests/ only; the game's scripts never call it.
    /// </summary>
    public static class Engine
    {
        public class Drawn
        {
            public string text, texture;
            public Rect rect;
            public float alpha;
            public override string ToString()
            {
                string what = texture != null ? ("texture " + texture).Trim() : "\"" + text.Replace("\n", " / ") + "\"";
                return what + " " + rect + (alpha < 0.99f ? string.Format(" alpha {0:0.00}", alpha) : "");
            }
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int deferAwake, assetDepth, frameCount;
        internal static float time, deltaTime, timeScale = 1, realtime;
        internal static string pendingLevel, loadedLevelName = string.Empty;
        internal static int loadedLevel = -1;
        internal static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mouse;
        internal static Dictionary<string, string> prefs;

        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>What GUI drew in the last frame.</summary>
        public static readonly List<Drawn> drawn = new List<Drawn>();
        public static Action<string> output = Console.WriteLine;
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static string prefsPath = "PlayerPrefs.prefs";
        public static bool quitRequested;

        /// <summary>Starts a fresh, empty world: every object goes, time and input start again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            pendingAwake.Clear(); coroutines.Clear(); invocations.Clear(); destroyQueue.Clear();
            scenes.Clear(); sceneOrder.Clear(); resources.Clear();
            held.Clear(); heldBefore.Clear(); axes.Clear(); drawn.Clear();
            mouse = Vector3.zero;
            deferAwake = assetDepth = frameCount = 0;
            time = deltaTime = realtime = 0; timeScale = 1;
            pendingLevel = null; loadedLevelName = string.Empty; loadedLevel = -1;
            prefs = null; quitRequested = false;
            platform = RuntimePlatform.WindowsPlayer;
            Physics.Reset();
        }

        public static void AddScene(string name, Action build) { scenes[name] = build; sceneOrder.Add(name); }
        public static void AddResource(string path, Object asset) { resources[path] = asset; }
        internal static Object Resource(string path) { Object o; return resources.TryGetValue(path, out o) ? o : null; }

        /// <summary>Builds an asset (a prefab): its objects stay out of the scene and get no messages.</summary>
        public static T Asset<T>(Func<T> build)
        {
            assetDepth++;
            try { return build(); }
            finally { assetDepth--; }
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name) { LoadNow(name); }

        /// <summary>Holds a button, key ("Escape", "F1") or mouse button ("Mouse0") until released.</summary>
        public static void Hold(string name) { held.Add(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetMouse(float x, float y) { mouse = new Vector3(x, y, 0); }
        /// <summary>Lets go of every held name and zeroes the axes, as at the start of a typed step.</summary>
        public static void Release() { held.Clear(); axes.Clear(); }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        static void Frame()
        {
            frameCount++;
            deltaTime = 0.02f * timeScale;
            time += deltaTime;
            realtime += 0.02f;
            RunStarts();
            // FixedUpdate and the physics step run at most once per frame here; Unity runs them as
            // many times as the elapsed time calls for, which may be none or several.
            if (timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Physics.Step();
                ResumeCoroutines(c => c.waitingOn is WaitForFixedUpdate && c.lastStep < frameCount);
            }
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(FrameDue);
            RunInvokes();
            NavMeshAgent.StepAll();
            Broadcast("LateUpdate");
            // OnGUI runs for the layout event, then for the repaint one; what the repaint drew is kept.
            foreach (EventType pass in new[] { EventType.Layout, EventType.Repaint })
            {
                drawn.Clear();
                GUI.BeginFrame(pass);
                Broadcast("OnGUI");
            }
            ResumeCoroutines(c => c.waitingOn is WaitForEndOfFrame);
            RunDestroys();
            if (pendingLevel != null) LoadNow(pendingLevel);
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        static bool FrameDue(Coroutine c)
        {
            if (c.lastStep >= frameCount) return false;
            object w = c.waitingOn;
            if (w is WaitForSeconds) return time >= c.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            return !(w is WaitForEndOfFrame) && !(w is WaitForFixedUpdate);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !mb.enabled || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, method, null);
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            }
            return list;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message on a script as Unity does (private methods too); false when it has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg != null ? FindMethod(mb.GetType(), name, 1) : null;
            object[] args = m != null ? new[] { arg } : null;
            if (m == null) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
            }
            catch (TargetInvocationException e) { ReportException(e.InnerException, mb.GetType().Name + "." + name); }
            catch (ArgumentException e) { ReportException(e, mb.GetType().Name + "." + name); }
            return true;
        }

        static void ReportException(Exception e, string where)
        {
            string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
            output(e.GetType().Name + ": " + e.Message + " (in " + where + ") " + at);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { routine = routine, owner = owner, methodName = name };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            StepCoroutine(c);
            return c;
        }

        static void StepCoroutine(Coroutine c)
        {
            c.lastStep = frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { ReportException(e, c.owner.GetType().Name + " coroutine"); more = false; }
            if (!more) { c.done = true; return; }
            c.waitingOn = c.routine.Current;
            if (c.waitingOn is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)c.waitingOn).seconds;
            else if (c.waitingOn is IEnumerator) c.waitingOn = StartCoroutine(c.owner, (IEnumerator)c.waitingOn, null);
        }

        static void ResumeCoroutines(Predicate<Coroutine> due)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (due(c)) StepCoroutine(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (name == null || c.methodName == name)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invocations.Add(new Invocation { owner = owner, method = method, at = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.owner == owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.owner.destroyed) { invocations.Remove(i); continue; }
                if (time + 1e-5f < i.at || !i.owner.gameObject.activeInHierarchy || !invocations.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat;
                else invocations.Remove(i);
                Call(i.owner, i.method, null);
            }
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset) return;
            if (deferAwake > 0) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", null);
        }

        internal static void AwakePending()
        {
            if (deferAwake > 0) return;
            Component[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Awaken(mb);
        }

        internal static void OnActivated(GameObject go)
        {
            foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false))
            {
                var mb = (MonoBehaviour)c;
                if (!mb.awoken) { if (deferAwake > 0) pendingAwake.Add(mb); else Awaken(mb); }
                else if (mb.enabled) Call(mb, "OnEnable", null);
            }
        }

        internal static void OnDeactivated(GameObject go)
        {
            foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), true))
            {
                var mb = (MonoBehaviour)c;
                StopCoroutines(mb, null);
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > time + 1e-5f) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), true))
                    if (((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy", null);
                go.transform.SetParentLocal(null);
                MarkDestroyed(go);
            }
            else if (comp != null && !(comp is Transform))
            {
                if (comp is MonoBehaviour && ((MonoBehaviour)comp).awoken) Call((MonoBehaviour)comp, "OnDestroy", null);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        static void LoadNow(string name)
        {
            pendingLevel = null;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            loadedLevelName = name;
            loadedLevel = sceneOrder.IndexOf(name);
            deferAwake++;
            try { build(); }
            finally { deferAwake--; }
            AwakePending();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.destroyed) Call(mb, "OnLevelWasLoaded", loadedLevel);
        }

        internal static void Draw(string text, Texture texture, Rect rect, float alpha)
        {
            drawn.Add(new Drawn { text = text, texture = texture == null ? null : texture.name, rect = rect, alpha = alpha });
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 times timeScale, because Engine.Frame advances a fixed 0.02 s per frame;
        /// Unity's deltaTime follows the real length of each frame.
        /// </summary>
        public static float deltaTime { get { return Engine.deltaTime; } }
        /// <summary>
        /// Fixed at 0.02 and read-only, where Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return Engine.time; } }
        /// <summary>
        /// Advances by 0.02 per stepped frame whatever timeScale is, not with the wall clock as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return Engine.realtime; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }

    public enum KeyCode { None, Return, Escape, E, P, F1, F2, F3, F4, F5, F6 }

    public static class Input
    {
        // The project's input settings: a button is its own name or the key bound to it.
        static readonly Dictionary<string, string> buttonKeys = new Dictionary<string, string>
        {
            { "Fire1", "Mouse0" }, { "Action", "E" }, { "Pause", "P" }
        };

        static bool Held(HashSet<string> set, string name)
        {
            string key;
            // A name not in buttonKeys counts as a held name of its own, so any string works as a
            // button; Unity treats a button name that is not set up as an error.
            return set.Contains(name) || (buttonKeys.TryGetValue(name, out key) && set.Contains(key));
        }

        public static bool GetButton(string name) { return Held(Engine.held, name); }
        public static bool GetButtonDown(string name) { return Held(Engine.held, name) && !Held(Engine.heldBefore, name); }
        public static bool GetButtonUp(string name) { return !Held(Engine.held, name) && Held(Engine.heldBefore, name); }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }
        public static bool GetMouseButtonUp(int button) { return GetButtonUp("Mouse" + button); }

        public static float GetAxis(string name) { float v; return Engine.axes.TryGetValue(name, out v) ? v : 0f; }
        /// <summary>
        /// Gives the same value as GetAxis, since axes are set directly with no smoothing; in
        /// Unity, GetAxis smooths keyboard axes and GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static Vector3 mousePosition { get { return Engine.mouse; } }

        public static void ResetInputAxes()
        {
            Engine.axes.Clear();
            Engine.held.Clear();
            Engine.heldBefore.Clear();
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.platform; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        /// <summary>
        /// Only prints and sets quitRequested, which stops Engine.Step before its next frame; no
        /// OnApplicationQuit message is sent, unlike Unity.
        /// </summary>
        public static void Quit()
        {
            Engine.output("Application.Quit()");
            Engine.quitRequested = true;
        }

        // What the hosting web page would receive.
        public static void ExternalEval(string script) { Engine.output("[page] eval: " + script); }
        public static void ExternalCall(string functionName, params object[] args)
        {
            Engine.output("[page] call: " + functionName + "(" + string.Join(", ", args) + ")");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768, where Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static bool showCursor = true;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>
        /// Empty: the texture, hotspot and mode are ignored, where Unity changes the cursor.
        /// </summary>
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.output(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.output("Warning: " + message); }
        public static void LogError(object message) { Engine.output("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        /// <summary>An asset the engine's part registered, else Resources/path.xml or .txt beside the program.</summary>
        public static Object Load(string path)
        {
            Object asset = Engine.Resource(path);
            if (asset != null) return asset;
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (System.IO.File.Exists(file))
                    return new TextAsset { name = System.IO.Path.GetFileName(path), bytes = System.IO.File.ReadAllBytes(file) };
            }
            return null;
        }
    }

    /// <summary>Kept as "key=value" lines in Engine.prefsPath, so values last between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> Prefs()
        {
            if (Engine.prefs != null) return Engine.prefs;
            Engine.prefs = new Dictionary<string, string>();
            if (System.IO.File.Exists(Engine.prefsPath))
            {
                foreach (string line in System.IO.File.ReadAllLines(Engine.prefsPath))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) Engine.prefs[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
            return Engine.prefs;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return Prefs().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { Prefs()[key] = value.ToString(); }

        /// <summary>
        /// Prefs reach the file only through this call; Unity also writes them when the application
        /// quits, which Application.Quit in this stub does not do.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Prefs()) lines.Add(pair.Key + "=" + pair.Value);
            System.IO.File.WriteAllLines(Engine.prefsPath, lines);
        }
    }
}
