// The asset patcher's scene and prefabs as the engine would load them, with blank art, and what it shows.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using static Build;

public static class PatchScenes
{
    public static void Register()
    {
        // The boot scene holds one AssetBundleExample object, with simulation set to false on the
        // component before it is returned.
        StandInEngine.RegisterScene("boot", () => Add<AssetBundleExample>("AssetBundleExample").simulation = false);
        GokitPrefabs.RegisterNGUI();
        // The prefab builder adds nothing, so BundleCube is an empty object registered under a
        // folder-style resource path.
        StandInEngine.RegisterResource("tut-bundle-cube/BundleCube", StandInEngine.CreatePrefab("BundleCube", go => { }));
    }

    static object Static(System.Type type, string field)
    {
        // A field name that is not found makes GetField return null, so the GetValue call then
        // throws a NullReferenceException.
        return type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    static string List(IEnumerable<string> items)
    {
        // Sorting makes the line the same whatever order the collection yields: {"b x1", "a x2"}
        // prints "a x2, b x1", and an empty sequence prints "(none)".
        return items.Any() ? string.Join(", ", items.OrderBy(i => i)) : "(none)";
    }

    public static void Show(StringBuilder sb)
    {
        var example = Object.FindObjectOfType<AssetBundleExample>();
        if (example != null) sb.AppendLine("patched: " + GameHost.Get(example, "IsPatched"));
        var bar = Object.FindObjectOfType<GoKit.GoProgressBarNGUI>();
        if (bar != null)
            sb.AppendLine(string.Format("progress bar: {0} {1:0.##}{2}", bar.loading_text.text, bar.loading_slider.value,
                bar.loading_slider.gameObject.activeSelf ? "" : " (hidden)"));
        var memory = (Dictionary<string, LoadedAssetBundle>)Static(typeof(AssetBundleManager), "m_MemoryCache");
        // Each cached bundle name is followed by its reference count, as in "ui x2".
        sb.AppendLine("in memory: " + List(memory.Select(p => p.Key + " x" + p.Value.m_ReferencedCount)));
        sb.AppendLine("downloaded now: " + List((List<string>)Static(typeof(AssetBundleManager), "m_DownloadCache")));
        var server = (Dictionary<string, AssetBundleVersion>)Static(typeof(AssetBundleSetting), "m_serverVersion");
        var local = AssetBundleVersion.CreateVersionTable(AssetBundlePath.localPath);
        // When no local version table comes back, the local files line is left out.
        if (local != null)
            sb.AppendLine("local files: " + string.Join(", ", local.OrderBy(p => p.Key).Select(p => p.Key + " crc " + p.Value.crc32
                + (server == null || !server.ContainsKey(p.Key) ? "" : server[p.Key].crc32 == p.Value.crc32 ? " (= server)" : " (server " + server[p.Key].crc32 + ")"))));
        int cubes = StandInEngine.AllLiveObjects.Count(g => g.name.StartsWith("BundleCube"));
        // The line appears only while at least one object whose name starts with BundleCube is
        // alive.
        if (cubes > 0) sb.AppendLine("cubes: " + cubes);
    }
}
