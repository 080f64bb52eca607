/*
 * Keeps one persistent manager that loads and unloads scenes additively and tracks them by name.
 * gotoScene and backtoScene only assign curScene's value, while ChangeScene, subscribed to
 * curScene.action in Awake, runs _ChangeScene: it unloads every scene in SucceedList through
 * CutAllScene, then starts AddScene for the current scene. RequestAddList holds names whose load
 * has started until Unity's sceneLoaded callback clears them, and each cut waits for it to empty
 * first. SucceedList holds finished loads and answers IsLoadLevel, WaitingLoadLevel and
 * SetActiveScene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine.Events;
using UnityEngine.SceneManagement;

using GoKit;

namespace Gokit
{
    public class GoScene : Singleton<GoScene> {
        public bool m_UsingProgress = false;
        public bool m_UsingCameraFade = false;

        /// <summary>
        /// Starts as None, which gotoScene and _ChangeScene treat as no target scene.
        /// </summary>
        private NotificationObject<SceneListBase> curScene = new NotificationObject<SceneListBase>(SceneListBase.None);
        public SceneListBase CurScene { get { return curScene.Value; } }

        /// <summary>
        /// A name is added only after LoadSceneAsync reports done, and removed only after its
        /// unload finishes.
        /// </summary>
        private List<string> SucceedList = new List<string>();         // Success Load Scene Name
        /// <summary>
        /// A name stays here from the start of AddScene until CompletedLoadScene sees that scene
        /// loaded, so a second request for it is dropped.
        /// </summary>
        private List<string> RequestAddList = new List<string>();          // Request Load Scene
        /// <summary>
        /// While set, a further change request ends at once instead of being queued.
        /// </summary>
        private bool IsChangeScene = false;

        public Color32 m_BackgroundColor = Color.black;

        /// <summary>
        /// The sceneLoaded subscription must exist before any load so RequestAddList gets cleared;
        /// DontDestroyOnLoad keeps this object alive while every other scene is cut.
        /// </summary>
        public virtual void Awake() {
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += CompletedLoadScene;

            curScene.action += ChangeScene;
            CameraAspects.CreateBackgroundCamera(transform, m_BackgroundColor);
        }

        void OnDestroy() {
            SceneManager.sceneLoaded -= CompletedLoadScene;
        }

        public virtual void OnChangeLevelStart(string sceneName) {
            Debug.Log("OnChangeLevelStart: " + sceneName);
        }

        public virtual void OnAddLevelWasLoaded(string sceneName) {
            Debug.Log("OnAddLevelWasLoaded: " + sceneName);     
        }

        void ChangeScene(SceneListBase val)
        {
            StartCoroutine(_ChangeScene(val));
        }

        IEnumerator _ChangeScene(SceneListBase val) {
            if (IsChangeScene) yield break;

            IsChangeScene = true;
            if (val != SceneListBase.None) {
                OnChangeLevelStart(val.Value);
                // CutAllScene waits until the old scenes have unloaded, so a restarted scene is
                // loaded again.
                yield return CutAllScene();
                // Loads curScene.Value rather than val, as its own coroutine, so IsChangeScene is
                // cleared as soon as the load starts.
                StartCoroutine(AddScene(curScene.Value, null, m_UsingCameraFade));
            }
            IsChangeScene = false;
        }

        public SceneListBase oldScene => curScene.OldValue;

        public bool backtoScene()
        {
            if (curScene.OldValue != SceneListBase.None) {
                curScene.Value = curScene.OldValue;
                return true;
            }
            return false;
        }

        public void gotoScene(SceneListBase scene) {
            if (scene != SceneListBase.None) {
                curScene.Value = scene;
            }
        }

        /// <summary>
        /// Calls ChangeScene directly with the same value, so the current scene is unloaded and
        /// loaded again without reassigning curScene.
        /// </summary>
        public void restartScene() {
            ChangeScene(curScene.Value);
        }

        /// <summary>
        /// ToList copies the names because each _CutScene removes its own; scenes are cut one at a
        /// time in the order they were added.
        /// </summary>
        IEnumerator CutAllScene() {
            while (RequestAddList.Count > 0) yield return null;

            foreach (var key in SucceedList.ToList()) {
                yield return _CutScene(key);
            }
        }

        IEnumerator _CutScene(SceneListBase scene) {
            if (scene != SceneListBase.None) {
                yield return _CutScene(scene.Value);
            }
        }

        public void CutScene(SceneListBase scene)
        {
            StartCoroutine(_CutScene(scene));
        }

        public void CutScene(string key)
        {
            StartCoroutine(_CutScene(key));
        }

        /// <summary>
        /// Unloads one scene by name; an unrecorded name logs an error and stops, and IsLoadLevel
        /// stays true until the unload has finished.
        /// </summary>
        IEnumerator _CutScene(string key) {
            Debug.Log("[GoScene CUT] :" + key);

            while(RequestAddList.Count > 0) {
                Debug.Log("Waitting Add Scene..." + RequestAddList.Count);
                yield return null;
            }

            if (!SucceedList.Contains(key)) {
                Debug.LogError("Not Find Scene Name:" + key);
                yield break;
            }

            var scene = SceneManager.GetSceneByName(key);

            while (!scene.isLoaded) {
                yield return null;
            }

            var async = SceneManager.UnloadSceneAsync(scene);

            while (!async.isDone) {
                yield return null;
            }

            SucceedList.Remove(key);
        }

        private void CompletedLoadScene(Scene scene, LoadSceneMode mode) {
            if (!RequestAddList.Contains(scene.name))
                return;

            RequestAddList.Remove(scene.name);
        }

        /// <summary>
        /// Loads a scene once; a name already loaded or pending ends with a log and completed is
        /// not called. With bChangeMode, unused assets are freed and the collector runs first, a
        /// progress bar shows if m_UsingProgress is set, and a black fade starts afterwards.
        /// </summary>
        public IEnumerator AddScene(SceneListBase scene, Action<bool> completed = default, bool bChangeMode = false) {            
            Debug.Log("[GoScene ADD] :" + scene.Value);

            if (SucceedList.Contains(scene.Value)) {
                Debug.LogWarning("Already Add Scene:" + scene.Value);
                yield break;
            }

            if (RequestAddList.Contains(scene.Value)) {
                Debug.Log("Adding...:" + scene.Value);
                yield break;
            }

            RequestAddList.Add(scene.Value);

            if (bChangeMode) {
                var op = Resources.UnloadUnusedAssets();
                while (!op.isDone) {
                    yield return null;
                }
                GC.Collect();

                Debug.LogWarning("[Gokit] GC.Collect");
            }

            var async = SceneManager.LoadSceneAsync(scene.Value, LoadSceneMode.Additive);
            GoProgressBarNGUI progressBar = null;
            if (m_UsingProgress && bChangeMode) {
                progressBar = SingletonLauncher<GoProgressBarNGUI>.Instance.Show();
            }

            while (!async.isDone) {
                if (null != progressBar) {
                    progressBar.DoProgress(scene.Value, async.progress);
                }
                yield return null;
            }

            if (null != progressBar) {
                yield return progressBar.Hide();
            }

            if (bChangeMode) {
                CameraFade.StartAlphaFade(Color.black, true, 3f);
            }

            SucceedList.Add(scene.Value);

            OnAddLevelWasLoaded(scene.Value);

            if (completed != null) {
                completed(true);
            }
        }

        /// <summary>
        /// Polls at each end of frame and ends only once AddScene has recorded the scene.
        /// </summary>
        public IEnumerator WaitingLoadLevel(SceneListBase scene)
        {
            while (true) {
                if (SucceedList.Contains(scene.Value)) {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        public bool IsLoadLevel(SceneListBase scene)
        {
            if (SucceedList.Contains(scene.Value)) {
                return true;
            }
            return false;
        }

        public void SetActiveScene(SceneListBase scene)
        {
            SetActiveScene(scene.Value);
        }

        /// <summary>
        /// Only names recorded in SucceedList can become active; one Unity cannot find logs an
        /// error.
        /// </summary>
        public void SetActiveScene(string key)
        {
            if (!SucceedList.Contains(key)) {
                Debug.LogWarning("Not Find Scene:" + key);
                return;
            }

            var scene = SceneManager.GetSceneByName(key);
            if (scene.IsValid()) {
                SceneManager.SetActiveScene(scene);
            }
            else {
                Debug.LogError("Failed GetSceneByName:" + key);
            }
        }
    } // GoScene
} // Gokit
