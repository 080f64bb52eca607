/*
 * Shows a loading overlay from a Resources prefab with a slider and a status text. Show
 * instantiates the prefab and turns the overlay on with an empty label and zero progress. Callers
 * then feed UpdateLoadingProgress and finally call Hide, which destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Gokit;

namespace Gokit
{
    public class GoProgressBar:MonoBehaviour
    {
        //Loading Progress
        public GameObject goLoadingProgress;
        public Slider loading_slider;
        public Text loading_text;
        /// <summary>
        /// Awake logs and pauses the editor for each unset inspector reference, then starts with
        /// the overlay hidden. Awake runs inside Instantiate, so Show's EnableLoadingProgress comes
        /// after it.
        /// </summary>
        void Awake()
        {
            if (!goLoadingProgress)
            {
                UnityEngine.Debug.LogError("not find component goLoadingProgress");
                UnityEngine.Debug.Break();
            }

            if (!loading_slider)
            {
                UnityEngine.Debug.LogError("not find component Slider");
                UnityEngine.Debug.Break();
            }

            if (!loading_text)
            {
                UnityEngine.Debug.LogError("not find component Text");
                UnityEngine.Debug.Break();
            }
            DisableLoadingProgress();
        }

        public void EnableLoadingProgress()
        {
            // The reset happens only on a hidden-to-shown switch; calling this while the overlay
            // is visible keeps the current label and value.
            if (goLoadingProgress.activeInHierarchy == false)
            {
                if (goLoadingProgress != null)
                {
                    goLoadingProgress.SetActive(true);
                }
                if (loading_slider != null)
                {
                    loading_text.text = string.Empty;
                    loading_slider.value = 0.0f;
                }
            }
        }

        public void DisableLoadingProgress()
        {
            if (goLoadingProgress.activeInHierarchy == true)
            {
                if (goLoadingProgress != null)
                {
                    goLoadingProgress.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A null or empty label keeps the previous text. Progress is written as given, and the
        /// slider clamps it to its own min and max.
        /// </summary>
        public void UpdateLoadingProgress(string label,float progress)
        {
            if (loading_text != null && string.IsNullOrEmpty(label) == false)
            {
                loading_text.text = label;
            }
            if (loading_slider != null)
            {
                loading_slider.value = progress;
            }
        }


        public static GoProgressBar Show()
        {
            var objProgressBar = Resources.Load("GoProgressBar") as GameObject;
            var go = UnityEngine.Object.Instantiate(objProgressBar);
            go.transform.name = "GoProgressBar";
            var bar = go.GetComponent<GoProgressBar>();
            bar.EnableLoadingProgress();
            return bar;
        }

        public void Hide()
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
