using UnityEngine;

namespace Gokit
{
    /// <summary>
    /// Full-screen colour over the cameras whose alpha runs from 1 to 0 (fade in) or 0 to 1 (fade
    /// out) over a duration; m_Color is the colour a renderer lays over the screen this frame.
    /// </summary>
    public class CameraFade : MonoBehaviour
    {
        static CameraFade s_instance = null;

        public Color m_Color;
        float m_From, m_To, m_Duration, m_Time;

        public static void StartAlphaFade(Color color, bool isFadeIn, float duration) {
            if (s_instance == null) {
                var go = new GameObject("CameraFade");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<CameraFade>();
            }
            s_instance.m_From = isFadeIn ? 1f : 0f;
            s_instance.m_To = isFadeIn ? 0f : 1f;
            s_instance.m_Duration = duration;
            s_instance.m_Time = 0f;
            s_instance.m_Color = new Color(color.r, color.g, color.b, s_instance.m_From);
        }

        void Update() {
            if (m_Time >= m_Duration) return;
            m_Time += Time.deltaTime;
            m_Color.a = Mathf.Lerp(m_From, m_To, m_Duration > 0f ? m_Time / m_Duration : 1f);
        }
    } // CameraFade
} // Gokit
