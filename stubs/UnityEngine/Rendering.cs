// Stand-in for the Unity engine's Camera, renderers, Sprite, Material, Animator and immediate GUI (values stored, nothing drawn).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        [field: SerializeField] public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        [field: SerializeField] public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        [field: SerializeField] public int cullingMask { get; set; } = -1;
        [field: SerializeField] public float depth { get; set; }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                var cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // When no enabled camera is tagged MainCamera, this stub falls back to the first
                // enabled camera; Unity's Camera.main returns null in that case.
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
        /// <summary>
        /// All four conversions return the point unchanged; Unity maps it through the camera's view
        /// and projection.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToViewportPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public Material material { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { if (source) color = source.color; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_positions = new Vector3[0];
        [field: SerializeField] public float startWidth { get; set; } = 1f;
        [field: SerializeField] public float endWidth { get; set; } = 1f;
        [field: SerializeField] public Color startColor { get; set; } = Color.white;
        [field: SerializeField] public Color endColor { get; set; } = Color.white;
        [field: SerializeField] public bool useWorldSpace { get; set; } = true;
        public int positionCount
        {
            get => m_positions.Length;
            set => System.Array.Resize(ref m_positions, value);
        }
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public Vector3 GetPosition(int index) => m_positions[index];
    }

    public class Animator : Behaviour
    {
        // The state that Play was last told to play (for the host and tests).
        public string LastPlayed { get; private set; }
        /// <summary>
        /// Play only records the state name here; no animation state changes, unlike Unity.
        /// </summary>
        public void Play(string stateName) => LastPlayed = stateName;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
    }

    public static class GUI
    {
        // The labels drawn during this frame's OnGUI calls (for the host and tests).
        public static readonly List<string> DrawnLabels = new List<string>();
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// Nothing is drawn and the rect and style are ignored; only the text is recorded.
        /// </summary>
        public static void Label(Rect position, string text) => DrawnLabels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => DrawnLabels.Add(text);
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            var m = GUI.matrix;
            m.m03 = scale.x * (m.m03 - pivotPoint.x) + pivotPoint.x;
            m.m13 = scale.y * (m.m13 - pivotPoint.y) + pivotPoint.y;
            m.m00 *= scale.x;
            m.m11 *= scale.y;
            GUI.matrix = m;
        }
    }
}
