// Stand-in for the Unity engine's SceneManager: scenes are built by the builders that the host registers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
        public int buildIndex = -1;
    }

    public struct Scene
    {
        internal readonly SceneData m_data;
        internal Scene(SceneData data) => m_data = data;
        public string name => m_data?.name;
        public bool isLoaded => m_data != null && m_data.loaded;
        public int buildIndex => m_data?.buildIndex ?? -1;
        public bool IsValid() => m_data != null && (SceneManager.s_scenes.Contains(m_data) || m_data == SceneManager.s_ddol);
        public GameObject[] GetRootGameObjects() { var d = m_data; return StandInEngine.Live.Where(g => g && g.transform.parent == null && g.m_scene == d).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.m_data == b.m_data;
        public static bool operator !=(Scene a, Scene b) => a.m_data != b.m_data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        internal static SceneData s_active, s_ddol;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() { s_scenes.Clear(); s_active = s_ddol = null; sceneLoaded = null; }
        internal static SceneData DontDestroyScene => s_ddol ??= new SceneData { name = "DontDestroyOnLoad", loaded = true };
        internal static SceneData ActiveForNew()
        {
            if (s_active == null) s_scenes.Add(s_active = new SceneData { name = "Untitled", loaded = true });
            return s_active;
        }

        public static int sceneCount => s_scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(s_scenes[index]);
        public static Scene GetActiveScene() => new Scene(s_active);
        public static Scene GetSceneByName(string name) => new Scene(s_scenes.FirstOrDefault(s => s.name == name));
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) { Debug.LogError("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded"); return false; }
            s_active = scene.m_data;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var scene = Begin(sceneName);
            // The scene is built at once, inside this call; Unity's LoadScene finishes loading in
            // the next frame.
            if (scene != null) Build(scene, mode);
        }

        // The scene is built at the start of the next frame; the operation is done from the frame after.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var scene = Begin(sceneName);
            if (scene == null) return null;
            StandInEngine.NextFrame(() => { if (s_scenes.Contains(scene)) Build(scene, mode); });
            return new AsyncOperation(2);
        }

        static SceneData Begin(string name)
        {
            if (!StandInEngine.Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var scene = new SceneData { name = name, buildIndex = StandInEngine.Builders.Keys.ToList().IndexOf(name) };
            s_scenes.Add(scene);
            return scene;
        }

        static void Build(SceneData scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var other in s_scenes.Where(s => s != scene).ToArray()) Unload(other);
                s_active = scene;
            }
            StandInEngine.BuildScene(scene, StandInEngine.Builders[scene.name]);
            scene.loaded = true;
            if (s_active == null) s_active = scene;
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        // The scene's objects are destroyed at once; the operation is done on the next frame.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || scene.m_data == s_ddol || s_scenes.Count < 2)
            {
                Debug.LogError("Scene '" + scene.name + "' can't be unloaded: it is not valid or it is the last loaded scene");
                return null;
            }
            Unload(scene.m_data);
            return new AsyncOperation(1);
        }

        static void Unload(SceneData scene)
        {
            foreach (var root in new Scene(scene).GetRootGameObjects()) StandInEngine.DestroyNow(root);
            s_scenes.Remove(scene);
            scene.loaded = false;
            if (s_active == scene) s_active = s_scenes.FirstOrDefault(s => s.loaded) ?? s_scenes.FirstOrDefault();
        }
    }
}
