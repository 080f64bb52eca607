// The Gokit tutorial's scenes, uGUI prefabs and settings asset as the engine would load them, with blank art.
using UnityEngine;
using UnityEngine.UI;
using Tut = GokitTutorials.SceneList;
using static Build;

public static class TutorialScenes
{
    public static void Register()
    {
        // The boot scene holds the TutorialGoScene object.
        StandInEngine.RegisterScene("boot", () => Add<GokitTutorials.TutorialGoScene>("TutorialGoScene"));
        foreach (var scene in new[] { Tut.TestScene01, Tut.TestScene02, Tut.TestScene03 })
            StandInEngine.RegisterScene(scene.Value, () => { });
        GokitPrefabs.RegisterMessageBox();
        StandInEngine.RegisterResource("GoProgressBar", StandInEngine.CreatePrefab("GoProgressBar", go =>
        {
            var bar = go.AddComponent<Gokit.GoProgressBar>();
            bar.goLoadingProgress = Go("Progress", go.transform);
            // The slider and the text are placed under the Progress child that goLoadingProgress
            // refers to, not under the prefab root.
            bar.loading_slider = Add<Slider>("Slider", bar.goLoadingProgress.transform);
            bar.loading_text = Add<Text>("Text", bar.goLoadingProgress.transform);
        }));
        GokitPrefabs.RegisterNGUI();
        // The settings asset is made in code and named to match its resource key, so loading
        // "Go.Setting" returns this instance.
        var setting = ScriptableObject.CreateInstance<Gokit.Setting>();
        setting.name = "Go.Setting";
        StandInEngine.RegisterResource("Go.Setting", setting);
    }
}
