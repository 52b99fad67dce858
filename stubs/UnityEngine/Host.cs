// Plain stand-in for Unity's engine (not Unity's code): the frame loop, time, input, scenes,
// application settings and the log. `Host` is the host-side surface (not Unity API) that the
// example host and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Seconds per frame that Step uses.</summary>
        public static float TimeStep = 1f / 60f;
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool Echo;
        public static bool QuitRequested;
        public static event Action<int> SceneLoaded;

        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        internal static int deferDepth;
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingOperation;
        internal static Scene activeScene = new Scene { buildIndex = -1, name = "" };
        const float FixedStep = 0.02f;
        static float fixedAccumulator;

        /// <summary>A fresh world: no objects, time 0, no input, a new persistentDataPath; every stub's static state cleared.</summary>
        public static void Reset()
        {
            foreach (var g in World.objects.ToArray()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            World.objects.Clear();
            destroys.Clear();
            deferred.Clear();
            deferDepth = 0;
            pendingScene = -1;
            pendingOperation = null;
            activeScene = new Scene { buildIndex = -1, name = "" };
            scenes.Clear();
            Logs.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            SceneLoaded = null;
            fixedAccumulator = 0;
            Time.Reset();
            Input.ResetState();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
            Application.systemLanguage = SystemLanguage.English;
            Application.isEditor = false;
            Application.isPlaying = true;
            Random.ResetState();
            Physics2D.ResetState();
            AudioSource.AllPlayed.Clear();
            GUI.Labels.Clear();
            PlayerPrefs.ResetState();
            Resources.ResetState();
            Social.ResetState();
            EventSystems.EventSystem.ResetState();
            GooglePlayGames.PlayGamesPlatform.ResetState();
            NotificationService.ResetState();
            MailService.ResetState();
            ShareService.ResetState();
        }

        /// <summary>A GameObject that is an asset (a prefab): outside the world until instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name) { isAsset = true };
            World.objects.Remove(g);
            return g;
        }

        /// <summary>Runs a builder as a scene load does: Awake/OnEnable of what it makes run after it returns.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally
            {
                if (--deferDepth == 0)
                {
                    var list = deferred.ToList();
                    deferred.Clear();
                    foreach (var mb in list.Where(m => !m.destroyed && m.gameObject.activeInHierarchy && !m.awoken))
                        World.Wake(mb);
                }
            }
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        internal static int SceneIndex(string name) => scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();

        /// <summary>Loads a registered scene at once (the host's start).</summary>
        public static void LoadScene(int buildIndex)
        {
            pendingScene = buildIndex;
            ApplySceneLoad();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / TimeStep - 1e-4);
            Step(frames);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Time.BeginFrame(TimeStep);
            Input.BeginFrame();
            Starts();
            fixedAccumulator += TimeStep;
            while (fixedAccumulator >= FixedStep - 1e-6f)
            {
                fixedAccumulator -= FixedStep;
                Time.deltaTime = FixedStep;
                Each("FixedUpdate");
                Physics2D.Step(FixedStep);
            }
            Time.deltaTime = TimeStep;
            Starts();
            Input.MouseMessages();
            Each("Update");
            Coroutines(false);
            Each("LateUpdate");
            GUI.Labels.Clear();
            Each("OnGUI");
            Coroutines(true);
            foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-6f).ToList())
            {
                destroys.Remove(d);
                World.DestroyNow(d.obj);
            }
            if (pendingOperation != null && pendingOperation.Tick()) pendingOperation = null;
            ApplySceneLoad();
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Starts()
        {
            foreach (var mb in World.Behaviours())
                if (Runs(mb) && mb.awoken && !mb.started)
                {
                    mb.started = true;
                    World.Call(mb, "Start");
                }
        }

        static void Each(string message)
        {
            foreach (var mb in World.Behaviours())
                if (Runs(mb) && mb.started) World.Call(mb, message);
        }

        static void Coroutines(bool endOfFrame)
        {
            foreach (var mb in World.Behaviours())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                foreach (var co in mb.coroutines.ToArray())
                {
                    if (co.done || co.endOfFrame != endOfFrame) continue;
                    if (!endOfFrame && co.yieldFrame >= Time.frameCount) continue;
                    if (co.waitUntil > Time.time + 1e-5f) continue;
                    if (co.waitingOn != null && !co.waitingOn.done) continue;
                    Advance(co);
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        internal static void Advance(Coroutine co)
        {
            co.waitUntil = 0;
            co.endOfFrame = false;
            co.waitingOn = null;
            co.yieldFrame = Time.frameCount;
            try { if (!co.routine.MoveNext()) co.done = true; }
            catch (Exception e) { Debug.LogException(e); co.done = true; return; }
            if (co.done) return;
            // Any other yielded value, including null, resumes after the next frame's Update.
            // Unity also runs a yielded IEnumerator as a nested coroutine and honours instructions
            // such as WaitForFixedUpdate, but here those wait only one frame.
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: co.endOfFrame = true; break;
                case Coroutine c: co.waitingOn = c; break;
            }
        }

        static void ApplySceneLoad()
        {
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            if (!scenes.TryGetValue(index, out var scene))
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var g in World.objects.Where(g => g.transform.parent == null).ToArray()) World.DestroyNow(g);
            destroys.Clear();
            activeScene = new Scene { buildIndex = index, name = scene.name };
            Build(scene.build);
            SceneLoaded?.Invoke(index);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Unity's smoothDeltaTime is a smoothed average of recent frame times, but here it is
        /// deltaTime itself, so it jumps at once when TimeStep changes and reads FixedStep inside
        /// FixedUpdate.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float time { get; private set; }
        internal static int frameCount;

        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
        internal static void BeginFrame(float dt) { deltaTime = dt; time += dt; frameCount++; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// These members are numbered from 0 in the order written, not with Unity's values (in
        /// Unity Return is 13 and A is 97), so casting a KeyCode to or from an int gives other
        /// numbers than in Unity.
        /// </summary>
        None, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, F4,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsBefore = new HashSet<string>(), buttonsDown = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] mouse = new bool[3], mouseBefore = new bool[3], mouseDown = new bool[3];

        // Host side: what the player holds now.
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetMouseButton(int button, bool down) => mouse[button] = down;
        /// <summary>The pointer in screen pixels, (0, 0) at the bottom left.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        static GameObject mouseTarget;

        internal static void ResetState()
        {
            keys.Clear(); keysBefore.Clear(); keysDown.Clear();
            buttons.Clear(); buttonsBefore.Clear(); buttonsDown.Clear();
            axes.Clear();
            Array.Clear(mouse); Array.Clear(mouseBefore); Array.Clear(mouseDown);
            mousePosition = Vector3.zero;
            mouseTarget = null;
        }

        // Before Update: a press of button 0 sends OnMouseDown to the object whose 2D collider holds
        // the pointer (through Camera.main), OnMouseDrag while it stays down, OnMouseUp on release.
        internal static void MouseMessages()
        {
            if (mouseDown[0] && Camera.main)
            {
                mouseTarget = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(mousePosition))?.gameObject;
                mouseTarget?.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (mouseTarget && mouse[0]) mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            else if (mouseTarget) mouseTarget.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            if (!mouse[0]) mouseTarget = null;
        }

        internal static void BeginFrame()
        {
            keysDown.Clear(); keysDown.UnionWith(keys.Except(keysBefore));
            keysBefore.Clear(); keysBefore.UnionWith(keys);
            buttonsDown.Clear(); buttonsDown.UnionWith(buttons.Except(buttonsBefore));
            buttonsBefore.Clear(); buttonsBefore.UnionWith(buttons);
            for (int i = 0; i < mouse.Length; i++) { mouseDown[i] = mouse[i] && !mouseBefore[i]; mouseBefore[i] = mouse[i]; }
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// A button or axis name that was never set gives false here, and GetAxisRaw gives 0. Unity
        /// throws an ArgumentException for a button or axis that its input settings do not define.
        /// </summary>
        public static bool GetButton(string name) => buttons.Contains(name);
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
        public static float GetAxisRaw(string name) => axes.GetValueOrDefault(name);
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static Vector3 mousePosition { get; private set; }
        public static bool anyKeyDown => keysDown.Count > 0 || buttonsDown.Count > 0 || mouseDown.Any(m => m);
    }

    public enum SystemLanguage { English, Japanese, Korean, ChineseTraditional, ChineseSimplified }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(m_Path); return m_Path; }
            set => m_Path = value;
        }
        static string m_Path = Path.Combine(Path.GetTempPath(), "unity-standin");
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;
        /// <summary>
        /// This only sets Host.QuitRequested, whereas a Unity player closes. Step and Run keep
        /// running frames whatever the flag says.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        static void Write(string line)
        {
            Host.Logs.Add(line);
            if (Host.Echo) Console.WriteLine(line);
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: " + string.Format(format, args));
        public static void LogException(Exception e) { Host.Exceptions.Add(e); Write("Exception: " + e); }
        /// <summary>
        /// This draws nothing and records nothing, whereas Unity draws the line in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class LayerMask
    {
        // The project's layer settings.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Laser", "Block" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    /// <summary>An asynchronous scene load: progress climbs to 0.9 over a few frames, then the scene loads.</summary>
    public class AsyncOperation
    {
        readonly int scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        internal AsyncOperation(int scene) { this.scene = scene; }

        internal bool Tick()
        {
            // Each frame end ticks the operation once, so progress goes 0.3, 0.6, then 0.9. The
            // fourth tick sets progress to 1 and queues the scene, which ApplySceneLoad loads in
            // that same frame end. Unity's progress follows the actual load instead.
            if (progress < 0.9f) { progress = Math.Min(0.9f, progress + 0.3f); return false; }
            progress = 1f;
            isDone = true;
            Host.pendingScene = scene;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.activeScene;
        /// <summary>The load happens at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
        /// <summary>
        /// A name that was never registered gives index -1, which ApplySceneLoad treats as no load,
        /// so nothing loads and nothing is logged. Unity logs an error that the scene couldn't be
        /// loaded.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(Host.SceneIndex(sceneName));
        /// <summary>
        /// Only one operation is held. A second call before the first finishes replaces it, so the
        /// first never reaches isDone, whereas Unity queues both loads.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.pendingOperation = new AsyncOperation(sceneBuildIndex);
    }
}
