// The Gokit library (message boxes, progress bars, GokitUtil, Setting, FX managers) through the tutorial's and the game's host scenes.
using System.Linq;
using Gokit;
using GoKit;
using UnityEngine;
using Xunit;

public class GokitTests
{
    /// <summary>
    /// Starts the tutorial, hides the message box its first scene opened, and runs one frame so the
    /// hide takes effect before the test shows its own box.
    /// </summary>
    static GameHost Tutorial()
    {
        var host = TestHost.Start("tutorial");
        GoMessageBox.Hide();
        host.Frame();
        return host;
    }

    [Fact] // a second Show closes the first box
    public void MessageBoxes_GiveTheirButtonsResults_NGUIClosesOnEscape()
    {
        var host = Tutorial();
        // Removing the spaces from a type name gives the enum member, so "Yes No Cancel" parses as
        // YesNoCancel. Each word is clicked once, and the box lists its buttons as "Button
        // (Yes)/Button (No)/Button (Cancel)".
        foreach (var type in new[] { "OK", "OK Cancel", "Yes No", "Yes No Cancel", "Retry Cancel", "Abort Retry Ignore" })
            foreach (var button in type.Split(' '))
            {
                string got = null;
                // The callback stores the result's text, so each clicked button's name must equal
                // the name of the result it produces.
                GoMessageBox.Show((GoMessageBox.ButtonType)System.Enum.Parse(typeof(GoMessageBox.ButtonType), type.Replace(" ", "")), "Q", r => got = r.ToString());
                Assert.EndsWith("message box: Q [" + string.Join("/", type.Split(' ').Select(b => "Button (" + b + ")")) + "]", host.Run("wait 0.1", "show"));
                host.Run("click \"Button (" + button + ")\"", "wait 0.1");
                Assert.Equal(button, got);
                Assert.False(GoMessageBox.IsShow);
            }
        // After two Shows in a row and one frame, the shown state lists no message box at all.
        GoMessageBox.Show(GoMessageBox.ButtonType.OK, "first");
        GoMessageBox.Show(GoMessageBox.ButtonType.OK, "second");
        host.Frame();
        Assert.DoesNotContain("message box", host.Show());

        // The NGUI box names its buttons plainly, "OK" and "Cancel", and its result is a nullable
        // enum that stays null until a click.
        foreach (var button in new[] { "OK", "Cancel" })
        {
            GoMessageBoxNGUI.ClickResult? got = null;
            GoMessageBoxNGUI.Instance.Open(button == "OK" ? GoMessageBoxNGUI.ButtonType.OK : GoMessageBoxNGUI.ButtonType.OKCancel, "N", r => got = r);
            Assert.EndsWith("message box: N [" + (button == "OK" ? "OK" : "OK/Cancel") + "]", host.Run("wait 0.1", "show"));
            host.Run("click " + button, "wait 0.1");
            Assert.Equal(button, got.ToString());
        }
        GoMessageBoxNGUI.Instance.Open(GoMessageBoxNGUI.ButtonType.OK, "N");
        // Escape alone dismisses the NGUI box, with no click.
        Assert.DoesNotContain("message box", host.Run("key Escape", "wait 0.1", "show"));
    }

    [Fact] // steps with a zero total too
    public void ProgressBarsAndWaitingPanel()
    {
        var host = Tutorial();
        // Show(4) sets a total of four steps, so after two DoProgressStep calls the slider is at 2
        // / 4 = 0.5 and the text holds the last step's label.
        var bar = GoProgressBarNGUI.Instance.Show(4);
        bar.DoProgressStep("a");
        bar.DoProgressStep("b");
        Assert.Equal(("b", 0.5f), (bar.loading_text.text, bar.loading_slider.value));
        // DoProgress sets the value directly instead of counting a step.
        bar.DoProgress("c", 0.8f);
        Assert.Equal(("c", 0.8f), (bar.loading_text.text, bar.loading_slider.value));
        // Hide is a coroutine, so it must be started and given time; the slider is inactive only
        // after the wait.
        bar.StartCoroutine(bar.Hide());
        host.Wait(0.1f);
        Assert.False(bar.loading_slider.gameObject.activeSelf);
        // With a zero total, one step fills the slider to 1, and Show makes the slider hidden
        // above active again.
        bar.Show(0).DoProgressStep("z");
        Assert.True(bar.loading_slider.gameObject.activeSelf);
        Assert.Equal(1f, bar.loading_slider.value);

        var ugui = GoProgressBar.Show();
        Assert.True(ugui.goLoadingProgress.activeSelf);
        ugui.UpdateLoadingProgress("u", 0.3f);
        Assert.Equal(("u", 0.3f), (ugui.loading_text.text, ugui.loading_slider.value));
        // Hide destroys the uGUI bar; Unity's overloaded == reports it as null once the frame has
        // run.
        ugui.Hide();
        host.Frame();
        Assert.True(ugui == null);

        // EndLoading removes the waiting panel's object within a frame, and Escape does the same
        // while it is loading.
        GoWaitingNGUI.BeginLoading();
        Assert.True(GoWaitingNGUI.Instance.root.activeSelf);
        GoWaitingNGUI.EndLoading();
        host.Frame();
        Assert.Null(Object.FindObjectOfType<GoWaitingNGUI>());
        GoWaitingNGUI.BeginLoading();
        host.Run("key Escape", "wait 0.1");
        Assert.Null(Object.FindObjectOfType<GoWaitingNGUI>());
    }

    [Fact]
    public void GokitUtil_MouseCentreScaleAndFormat()
    {
        var host = Tutorial();
        // At 1440x2560 the expected values imply a GUI screen of 720x1280 with y measured from the
        // top. Mouse (720, 640) gives x = 720 / 2 = 360 and y = (2560 − 640) / 2 = 960. The
        // centred 100x50 rect starts at ((720 − 100) / 2, (1280 − 50) / 2) = (310, 615), and
        // SCREENRATE is 1440 / 720 = 2 and 2560 / 1280 = 2.
        Screen.SetResolution(1440, 2560, true);
        StandInEngine.MousePosition = new Vector3(720, 640, 0);
        GokitUtil.GUIScreen.UpdateMousePosition();
        Assert.Equal(new Vector2(360, 960), GokitUtil.GUIScreen.GetMousePosition());
        Assert.Equal(new Rect(310, 615, 100, 50), GokitUtil.GUIScreen.GetCenterScreen(100, 50));
        GokitUtil.GUIScreen.SetChangeGUIScreen();
        Assert.Equal(new Vector2(2, 2), GokitUtil.GUIScreen.SCREENRATE);
        // Format takes one object array, so the values are wrapped inside the invoke's argument
        // array; it joins each value's text, so "a", 1, 2.5 gives "a12.5".
        var format = GameHost.FindType("GokitUtil.String").GetMethod("Format");
        Assert.Equal("a12.5", format.Invoke(null, new object[] { new object[] { "a", 1, 2.5 } }));
    }

    [Fact]
    public void Setting_LoadsTheAssetAndResets()
    {
        Tutorial();
        var setting = Setting.Instance;
        // Instance is the very object Resources.Load returns for "Go.Setting".
        Assert.Same(Resources.Load<Setting>("Go.Setting"), setting);
        // The path is dataPath + Output_Path + "/" + platform: the default gives
        // "/../Build/Android", and iOS with "/out" gives "/out/iOS". Reset restores both fields.
        Assert.Equal(Application.dataPath + "/../Build/Android", setting.GetOutputPath());
        setting.Platform = Setting.BuildTarget.iOS;
        setting.Output_Path = "/out";
        Assert.Equal(Application.dataPath + "/out/iOS", setting.GetOutputPath());
        setting.Reset();
        Assert.Equal(Application.dataPath + "/../Build/Android", setting.GetOutputPath());
    }

    [Fact] // in the game's play scene
    public void FxManagers_CreateNowOrLater_ForATimeOrUntilDestroyed()
    {
        var host = TestHost.Start("game");
        host.Wait(2);
        // Counts the manager's direct children whose names start with the prefix, since the
        // created FX sit under the manager and may carry a suffix.
        int Count(FxManager m, string name) => m.transform.Cast<Transform>().Count(t => t.name.StartsWith(name));
        var ui = FXManagerUI.Instance;
        // The fourth argument acts as the delay and the third as the lifetime. At 0.25 s no FX
        // exists, at 0.75 s one stands at (1, 2, 0), and by 1.75 s, past 0.5 + 1, it is gone.
        ui.CreateFx((int)FXManagerUI.eType.FX_Credits, new Vector3(1, 2, 0), 1f, 0.5f);
        host.Wait(0.25f);
        Assert.Equal(0, Count(ui, "FX_Credits"));
        host.Wait(0.5f);
        Assert.Equal(new Vector3(1, 2, 0), ui.transform.Cast<Transform>().First(t => t.name.StartsWith("FX_Credits")).position);
        host.Wait(1f);
        Assert.Equal(0, Count(ui, "FX_Credits"));
        var world = FXManagerWorld.Instance;
        // A negative time keeps the FX until it is destroyed, so type 0, named FX_Bomb, is still
        // there after 3 s.
        world.CreateFx(0, Vector3.zero, -1f);
        host.Wait(3f);
        Assert.Equal(1, Count(world, "FX_Bomb"));
    }
}
