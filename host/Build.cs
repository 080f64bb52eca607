// The host's builders' shorthand for making scene objects and prefabs with blank art.
using System;
using UnityEngine;

public static class Build
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    public static UILabel Label(string name, Transform parent, string text = "")
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>An NGUI button whose click runs the handler, as the inspector's On Click does.</summary>
    public static UIButton Button(string name, Transform parent, Action handler)
    {
        var button = Add<UIButton>(name, parent);
        if (handler != null) EventDelegate.Set(button.onClick, () => handler());
        return button;
    }

    /// <summary>An object with a blank sprite renderer.</summary>
    public static GameObject Sprite(string name, Transform parent, bool active = true)
    {
        var go = Go(name, parent, active);
        go.AddComponent<SpriteRenderer>();
        return go;
    }
}
