using UnityEngine;

namespace Gokit
{
    /// <summary>
    /// Camera helpers for the scene switcher.
    /// </summary>
    public static class CameraAspects
    {
        /// <summary>
        /// Adds, under parent, a camera that draws nothing but clears to color behind every other
        /// camera, so the screen never shows stale pixels between scenes.
        /// </summary>
        public static Camera CreateBackgroundCamera(Transform parent, Color32 color) {
            var go = new GameObject("BackgroundCamera");
            go.transform.SetParent(parent, false);
            var camera = go.AddComponent<Camera>();
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = color;
            camera.cullingMask = 0;
            camera.depth = -100;
            return camera;
        }
    } // CameraAspects
} // Gokit
