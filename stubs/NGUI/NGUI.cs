// Stand-in for the NGUI widgets, button events, UI camera and typewriter effect (headless, no drawing).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}

public class UISlider : MonoBehaviour
{
    float mValue;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The camera of the first UI camera in the loaded scenes.</summary>
    public static Camera mainCamera
    {
        get { UICamera ui = Object.FindObjectOfType<UICamera>(); return ui != null ? ui.GetComponent<Camera>() : null; }
    }

    /// <summary>NGUI input is off when UI cameras exist and every one of them is disabled.</summary>
    public static bool inputEnabled
    {
        get
        {
            UICamera[] all = Object.FindObjectsOfType<UICamera>();
            foreach (UICamera ui in all) if (ui.enabled) return true;
            return all.Length == 0;
        }
    }
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A click from the host: runs onClick when the button, its object and NGUI input are on.</summary>
    public bool Press()
    {
        if (!isEnabled || !enabled || !gameObject.activeInHierarchy || !UICamera.inputEnabled) return false;
        EventDelegate.Execute(onClick);
        return true;
    }
}

/// <summary>A call kept as a target behaviour and method name (so clones point at their own copy) or as a delegate.</summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    Callback mCall;

    public EventDelegate(Callback call)
    {
        if (call.Target is MonoBehaviour mb) { target = mb; methodName = call.Method.Name; }
        else mCall = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (mCall != null) { mCall(); return; }
        if (target == null) return;
        MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
        if (m != null) m.Invoke(target, null);
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        EventDelegate del = new EventDelegate(call);
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray()) del.Execute();
    }
}

/// <summary>The typing is visual only; the label keeps its full text.</summary>
public class TypewriterEffect : MonoBehaviour
{
    public void ResetToBeginning() { }
    public void Finish() { }
}
