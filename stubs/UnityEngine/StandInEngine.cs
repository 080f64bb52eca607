// Stand-in for the Unity engine's player loop: the host's API, messages, activation, frames and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandInEngine
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();
        static readonly List<Component> s_deferred = new List<Component>();
        static readonly List<(Object obj, double time)> s_destroys = new List<(Object, double)>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Action> s_nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_deferDepth, s_prefabDepth;
        internal static SceneData BuildingScene;
        internal static HashSet<KeyCode> KeysPending = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>(), KeysUp = new HashSet<KeyCode>();

        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Vector3 MousePosition { get; set; }
        public static bool QuitRequested { get; internal set; }
        public static string LastOpenedUrl { get; internal set; }
        public static event Action FrameUpdate;
        public static event Action Resetting;
        public static IEnumerable<GameObject> AllLiveObjects => Live.Where(g => g).ToArray();

        public static void Reset(string dataPath)
        {
            foreach (var co in s_coroutines) co.Stop();
            foreach (var go in Live) { go.m_destroyed = true; foreach (var c in go.m_components) c.m_destroyed = true; }
            foreach (var o in Registered.Values) o.m_destroyed = true;
            Live.Clear(); Builders.Clear(); Registered.Clear(); s_deferred.Clear(); s_destroys.Clear(); s_coroutines.Clear(); s_nextFrame.Clear();
            s_deferDepth = s_prefabDepth = 0;
            BuildingScene = null;
            SceneManager.Reset();
            Time.Reset();
            KeysPending.Clear(); KeysDown.Clear(); KeysUp.Clear();
            MousePosition = Vector3.zero;
            QuitRequested = false;
            LastOpenedUrl = null;
            GUI.DrawnLabels.Clear();
            Screen.Reset();
            Debug.unityLogger.logEnabled = true;
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Load();
            AssetBundle.s_loaded.Clear();
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) => Builders[name] = build;
        public static void RegisterResource(string path, Object asset) => Registered[path] = asset;
        public static void LoadFirstScene(string name) => SceneManager.LoadScene(name);
        public static void PressKey(KeyCode key) => KeysPending.Add(key);

        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            s_prefabDepth++;
            try { var root = new GameObject(name); build(root); return root; }
            finally { s_prefabDepth--; }
        }

        public static void Frame()
        {
            DestroyDue();
            Time.Advance();
            (KeysUp, KeysDown, KeysPending) = (KeysDown, KeysPending, KeysUp);
            KeysPending.Clear();
            var actions = s_nextFrame.ToArray();
            s_nextFrame.Clear();
            foreach (var a in actions) Guard(a);
            foreach (var mb in Behaviours())
                if (Running(mb) && !mb.m_started)
                {
                    mb.m_started = true;
                    if (Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
            // No FixedUpdate message is sent and no physics step runs in this loop, unlike Unity.
            Phase("Update");
            Guard(() => FrameUpdate?.Invoke());
            RunCoroutines(false);
            Phase("LateUpdate");
            GUI.DrawnLabels.Clear();
            foreach (var mb in Behaviours())
                if (Running(mb) && mb.m_started) { GUI.matrix = Matrix4x4.identity; Send(mb, "OnGUI"); }
            RunCoroutines(true);
            DestroyDue();
        }

        // Also run before a frame: what the host destroyed between frames ends with the frame it acted in.
        static void DestroyDue()
        {
            while (true)
            {
                var due = s_destroys.Where(d => d.time <= Time.Now).ToList();
                if (due.Count == 0) break;
                s_destroys.RemoveAll(d => d.time <= Time.Now);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
        static bool Running(MonoBehaviour mb) => mb && mb.m_onEnabled && mb.m_gameObject.activeInHierarchy;
        static void Phase(string message) { foreach (var mb in Behaviours()) if (Running(mb) && mb.m_started) Send(mb, message); }
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Live.ToArray())
                foreach (var c in go.m_components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }
        internal static void NextFrame(Action action) => s_nextFrame.Add(action);

        // ---- messages ----
        internal static object Send(object target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!s_methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length && !x.ContainsGenericParameters);
                s_methods[(type, name)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ---- creation, activation and deferral ----
        internal static void Created(GameObject go)
        {
            go.m_asset = s_prefabDepth > 0;
            if (go.m_asset) return;
            go.m_scene = BuildingScene ?? SceneManager.ActiveForNew();
            Live.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is Transform || c.m_gameObject.m_asset) return;
            if (s_deferDepth > 0) { c.m_deferred = true; s_deferred.Add(c); }
            else Refresh(c);
        }

        internal static void BeginDefer() => s_deferDepth++;
        internal static void EndDefer()
        {
            if (--s_deferDepth > 0) return;
            var list = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (var c in list) c.m_deferred = false;
            foreach (var c in list) Refresh(c);
        }

        internal static void BuildScene(SceneData scene, Action build)
        {
            var previous = BuildingScene;
            BuildingScene = scene;
            BeginDefer();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { BuildingScene = previous; EndDefer(); }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_asset) return;
            foreach (var c in go.m_components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform) RefreshTree(child.gameObject);
        }

        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_deferred || !mb || mb.m_gameObject.m_asset) return;
            var go = mb.m_gameObject;
            if (!go.activeInHierarchy)
            {
                if (mb.m_onEnabled) { mb.m_onEnabled = false; Send(mb, "OnDisable"); }
                StopCoroutines(mb, null);
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
                if (!mb || !go.activeInHierarchy) return;
            }
            if (mb.m_enabled != mb.m_onEnabled)
            {
                mb.m_onEnabled = mb.m_enabled;
                Send(mb, mb.m_enabled ? "OnEnable" : "OnDisable");
            }
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) s_destroys.Add((obj, Time.Now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead."); return; }
            if (obj is Component comp)
            {
                Unload(new[] { comp });
                comp.m_gameObject.m_components.Remove(comp);
                return;
            }
            if (!(obj is GameObject go)) { obj.m_destroyed = true; return; }
            var tree = new List<GameObject>();
            void Collect(GameObject g) { tree.Add(g); foreach (Transform child in g.transform) Collect(child.gameObject); }
            Collect(go);
            Unload(tree.SelectMany(g => g.m_components).ToArray());
            go.transform.Detach();
            foreach (var g in tree) { g.m_destroyed = true; Live.Remove(g); foreach (var c in g.m_components) c.m_destroyed = true; }
        }

        static void Unload(Component[] comps)
        {
            foreach (var c in comps)
                if (c is MonoBehaviour mb && mb.m_onEnabled) { mb.m_onEnabled = false; Send(mb, "OnDisable"); }
            foreach (var c in comps)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                    if (mb.m_awoken && !mb.m_destroyed) Send(mb, "OnDestroy");
                }
                c.m_destroyed = true;
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner || owner.m_gameObject.m_asset || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_coroutines)
                if (ReferenceEquals(co.m_owner, owner) && (routine == null || co.m_routine == routine)) co.Stop();
        }

        // A coroutine waiting for one that just ended resumes in the same frame.
        internal static void ResumeWaiters(Coroutine finished)
        {
            foreach (var co in s_coroutines.ToArray())
                if (!co.m_done && co.WaitsFor(finished) && co.m_owner && co.m_owner.m_gameObject.activeInHierarchy) co.Step();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done || co.AtEndOfFrame != endOfFrame) continue;
                if (!co.m_owner || !co.m_owner.m_gameObject.activeInHierarchy) co.Stop();
                else if (co.Ready) co.Step();
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }
    }
}
