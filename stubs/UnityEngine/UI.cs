// Stand-in for the Unity engine's uGUI pieces (Text, Button, Slider), UnityEvent and EventSystem (headless, no drawing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Runtime listeners are not serialized, so a cloned event starts with none.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_listeners.Add(call);
        public void Invoke() { foreach (var call in m_listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [field: SerializeField] public string text { get; set; } = "";
        [field: SerializeField] public Color color { get; set; } = Color.black;
    }

    public class Button : MonoBehaviour
    {
        [field: SerializeField] public Events.UnityEvent onClick { get; set; } = new Events.UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_value;
        [field: SerializeField] public float minValue { get; set; }
        [field: SerializeField] public float maxValue { get; set; } = 1f;
        /// <summary>
        /// Setting the value here only clamps it to the min and max range; Unity's Slider also
        /// fires its onValueChanged event, which this stub lacks.
        /// </summary>
        public float value { get => m_value; set => m_value = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);
    }

    public class StandaloneInputModule : MonoBehaviour { }
    public class TouchInputModule : MonoBehaviour { }
}
