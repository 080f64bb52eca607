// The Gokit tutorial and GoScene's scene flow with the rules they rest on.
using System;
using System.Collections;
using System.Collections.Generic;
using Gokit;
using Tut = GokitTutorials.SceneList;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Names of scenes loaded after start-up; Start replaces the list for each test.
    /// </summary>
    static List<string> loads;

    static GameHost Start(out GoScene go)
    {
        var host = TestHost.Start("tutorial");
        go = Singleton<GoScene>.Instance;
        loads = new List<string>();
        // The handler is added after the host's start-up wait, so boot-time loads are not
        // recorded.
        SceneManager.sceneLoaded += (s, m) => loads.Add(s.name);
        return host;
    }

    /// <summary>
    /// Runs the routine to its end, then calls done, so the test can see when the wait finished.
    /// </summary>
    static IEnumerator Then(IEnumerator routine, Action done) { yield return routine; done(); }

    [Fact]
    public void Tutorial_WalksToTestScene03AndBack()
    {
        var host = TestHost.Start("tutorial");
        // Boot stays the active scene while each tutorial scene is loaded beside it.
        Assert.Equal("scene: TestScene01 (loaded: boot, TestScene01; active: boot)\nmessage box: 다음스테이지로 이동 [Button (OK)]", host.Show());
        Assert.Equal("scene: TestScene02 (loaded: boot, TestScene02; active: boot)\nmessage box: 메뉴열기 [Button (OK)]",
            host.Run("click \"Button (OK)\"", "wait 1", "show"));
        // OK adds TestScene03 beside TestScene02, the next OK removes it, and Escape returns to
        // TestScene01.
        Assert.Equal("scene: TestScene02 (loaded: boot, TestScene02, TestScene03; active: boot)\nmessage box: 메뉴닫기 [Button (OK)]",
            host.Run("click \"Button (OK)\"", "wait 1", "show"));
        Assert.Equal("scene: TestScene02 (loaded: boot, TestScene02; active: boot)", host.Run("click \"Button (OK)\"", "wait 1", "show"));
        Assert.Equal("scene: TestScene01 (loaded: boot, TestScene01; active: boot)\nmessage box: 다음스테이지로 이동 [Button (OK)]",
            host.Run("key Escape", "wait 1", "show"));
    }

    [Fact]
    public void GoScene_GotoAddWaitSetActiveCutRestartBack()
    {
        var host = Start(out var go);
        go.gotoScene(Tut.TestScene02);
        host.Wait(1);
        Assert.True(go.IsLoadLevel(Tut.TestScene02));
        Assert.False(go.IsLoadLevel(Tut.TestScene01));
        bool added = false, waited = false;
        // Started before AddScene, the wait finishes once TestScene03 has loaded.
        go.StartCoroutine(Then(go.WaitingLoadLevel(Tut.TestScene03), () => waited = true));
        go.StartCoroutine(go.AddScene(Tut.TestScene03, ok => added = ok));
        host.Wait(1);
        Assert.True(added && waited);
        go.SetActiveScene(Tut.TestScene03);
        Assert.Equal("TestScene03", SceneManager.GetActiveScene().name);
        go.CutScene(Tut.TestScene03);
        host.Wait(1);
        Assert.False(go.IsLoadLevel(Tut.TestScene03));
        go.restartScene();
        host.Wait(1);
        // After restartScene reloads TestScene02, backtoScene returns true and loads TestScene01,
        // the scene before it.
        Assert.True(go.backtoScene());
        host.Wait(1);
        Assert.Equal(new[] { "TestScene02", "TestScene03", "TestScene02", "TestScene01" }, loads);
        Assert.Equal(Tut.TestScene01, go.CurScene);
    }

    [Fact] // rules: a switch asked while one runs is dropped (the running one loads the latest scene); a cut of a scene never added and back with no previous scene do nothing
    public void GoScene_DroppedSwitchUnknownCutAndNoBack()
    {
        var host = Start(out var go);
        // With no previous scene, both backtoScene and Escape leave TestScene01 loaded and load
        // nothing.
        Assert.False(go.backtoScene());
        host.Run("key Escape", "wait 1");
        go.CutScene(Tut.TestScene03);
        host.Wait(1);
        Assert.Empty(loads);
        Assert.True(go.IsLoadLevel(Tut.TestScene01));
        go.gotoScene(Tut.TestScene02);
        go.gotoScene(Tut.TestScene03);
        host.Wait(1);
        Assert.Equal(new[] { "TestScene03" }, loads);
    }
}
