// The Gokit prefabs that the code loads from Resources by name, with blank art.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class GokitPrefabs
{
    /// <summary>GoMessageBoxNGUI, GoWaitingNGUI and GoProgressBarNGUI.</summary>
    public static void RegisterNGUI()
    {
        // The NGUI message box holds two button groups, OK alone and OK with Cancel, stored in
        // that order in m_ButtonGroup; no handlers are set here, so click OK only presses the
        // button.
        StandInEngine.RegisterResource("GoMessageBoxNGUI", StandInEngine.CreatePrefab("GoMessageBoxNGUI", go =>
        {
            var box = go.AddComponent<GoKit.GoMessageBoxNGUI>();
            box.root = Go("Root", go.transform);
            box.m_label_Des = Label("Description", box.root.transform);
            var ok = Go("ButtonGroup_OK", box.root.transform);
            Button("OK", ok.transform, null);
            var okCancel = Go("ButtonGroup_OKCancel", box.root.transform);
            Button("OK", okCancel.transform, null);
            Button("Cancel", okCancel.transform, null);
            box.m_ButtonGroup = new[] { ok, okCancel };
        }));
        // The waiting box is a single root sprite, and the progress bar a slider with a text
        // label.
        StandInEngine.RegisterResource("GoWaitingNGUI", StandInEngine.CreatePrefab("GoWaitingNGUI", go =>
        {
            go.AddComponent<GoKit.GoWaitingNGUI>().root = Sprite("Root", go.transform);
        }));
        StandInEngine.RegisterResource("GoProgressBarNGUI", StandInEngine.CreatePrefab("GoProgressBarNGUI", go =>
        {
            var bar = go.AddComponent<GoKit.GoProgressBarNGUI>();
            bar.loading_slider = Add<UISlider>("Slider", go.transform);
            bar.loading_text = Label("Text", go.transform);
        }));
    }

    /// <summary>The uGUI GoMessageBox: a title and a button template under a parent.</summary>
    public static void RegisterMessageBox()
    {
        // The uGUI box has a title and one button template with a text child under a Buttons
        // parent; Show lists the box's uGUI buttons by name.
        StandInEngine.RegisterResource("GoMessageBox", StandInEngine.CreatePrefab("GoMessageBox", go =>
        {
            var box = go.AddComponent<Gokit.GoMessageBox>();
            box.Title = Add<Text>("Title", go.transform);
            box.BaseButton = Add<Button>("BaseButton", Go("Buttons", go.transform).transform).gameObject;
            Add<Text>("Text", box.BaseButton.transform);
        }));
    }
}
