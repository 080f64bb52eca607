// The asset patcher and the dev-mode paytable download, against the asset server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The asset and paytable server (stubs/server/serve.sh) on a free port, named by STANDIN_HOSTS.</summary>
public sealed class AssetServer : IDisposable
{
    /// <summary>
    /// Walks up from the test binary's folder until one holds stubs/server/serve.sh.
    /// </summary>
    public static readonly string Root = FindRoot();
    Process process;
    int port;

    public AssetServer() { Start(); }

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "server", "serve.sh"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "stubs", "server");
    }

    /// <summary>
    /// Binding to port 0 lets the OS choose a free loopback port, which is read and released for
    /// the server to take.
    /// </summary>
    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    public void Start()
    {
        port = FreePort();
        // Output and error are redirected and read asynchronously, so a full pipe cannot block the
        // server.
        process = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "serve.sh") + " " + port) { RedirectStandardError = true, RedirectStandardOutput = true });
        process.BeginErrorReadLine();
        process.BeginOutputReadLine();
        // Tries to connect up to 100 times, 50 ms apart (about 5 s), and stops at the first
        // success.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) { System.Threading.Thread.Sleep(50); }
        }
        // Both host names map to this one local port, so asset and paytable requests reach the
        // same server.
        Environment.SetEnvironmentVariable("STANDIN_HOSTS", "assets.example=127.0.0.1:" + port + ",paytables.example=127.0.0.1:" + port);
    }

    public void Stop()
    {
        process.Kill();
        process.WaitForExit();
    }

    public void Dispose()
    {
        // Kills only a process still running, then clears the host mapping.
        if (!process.HasExited) Stop();
        Environment.SetEnvironmentVariable("STANDIN_HOSTS", null);
    }
}

/// <summary>
/// The class fixture gives every test in the class one shared AssetServer.
/// </summary>
public class PatchTests : IClassFixture<AssetServer>
{
    readonly AssetServer server;
    public PatchTests(AssetServer server) { this.server = server; }

    /// <summary>
    /// Returns what run writes to Console.Error and restores the old writer even if run throws.
    /// </summary>
    static string Log(Action run)
    {
        var old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { run(); } finally { Console.SetError(old); }
        return log.ToString();
    }

    /// <summary>
    /// The patch program first asks about Wi-Fi; OK starts the download, whose completion is
    /// logged.
    /// </summary>
    static GameHost Patched(string dir)
    {
        var host = TestHost.Start("patch", dir);
        Assert.Contains("message box: Please Check Wi-Fi [OK/Cancel]", host.Show());
        Assert.Contains("Complted Patched", Log(() => host.Run("click OK", "wait 1")));
        return host;
    }

    [Fact]
    public void Patch_AsksThenDownloadsEveryBundleUnderTheProgressBar_NextStartAsksNothing()
    {
        string dir = TestHost.NewDataDir();
        var show = Patched(dir).Show();
        Assert.Contains("patched: True", show);
        Assert.Contains("progress bar: tut-bundle-cube 1 (hidden)", show);
        // Each bundle's crc must match the server's.
        foreach (var bundle in new[] { "Android", "file_sys_block1.ansi", "file_sys_block12.ansi", "file_sys_block43.ansi", "tut-bundle-cube" })
            Assert.Matches(bundle + @" crc \d+ \(= server\)", show);
        // A second start on the same data folder finds the bundles patched and asks nothing.
        show = TestHost.Start("patch", dir).Show();
        Assert.Contains("patched: True", show);
        Assert.DoesNotContain("message box", show);
    }

    [Fact] // with simulation on, success at once; with the server stopped, retry or cancel
    public void Patch_SimulationSucceedsAtOnce_ServerStoppedOffersRetryAndCancelFails()
    {
        // GameHost.Start skips TestHost.Start's one-second wait, so simulation is on before the
        // patch runs.
        var host = GameHost.Start("patch", TestHost.NewDataDir());
        UnityEngine.Object.FindObjectOfType<AssetBundleExample>().simulation = true;
        host.Wait(1);
        Assert.Contains("patched: True", host.Show());
        Assert.DoesNotContain("local files", host.Show());

        // The finally restarts the shared server on a new port and host mapping, so later tests
        // have a server.
        server.Stop();
        try
        {
            host = TestHost.Start("patch");
            Assert.Contains("message box: Retry Again? [OK/Cancel]", host.Show());
            // OK retries, fails again and shows the same box; only Cancel ends the patch, with
            // patched False.
            host.Run("click OK", "wait 1");
            Assert.Contains("message box: Retry Again? [OK/Cancel]", host.Show());
            Assert.Contains("CancelPatch", Log(() => host.Run("click Cancel", "wait 1")));
            Assert.Contains("patched: False", host.Show());
            Assert.DoesNotContain("message box", host.Show());
        }
        finally { server.Start(); }
    }

    [Fact]
    public void BundleKeys_DownloadLoadWithDependenciesUnloadCacheAndPrepare()
    {
        var host = Patched(TestHost.NewDataDir());
        // Keeps the "downloaded now" line so later steps can check it is unchanged.
        string downloaded = host.Show().Split('\n').First(l => l.StartsWith("downloaded now"));
        host.Run("key F1", "wait 1");
        Assert.Contains(downloaded, host.Show());
        // Two F2 loads count file_sys_block1.ansi and tut-bundle-cube twice but Android once, and
        // each Space unloads one of each.
        host.Run("key F2", "wait 1", "key F2", "wait 1");
        Assert.Contains("in memory: Android x1, file_sys_block1.ansi x2, tut-bundle-cube x2", host.Show());
        host.Run("key Space", "wait 1");
        Assert.Contains("in memory: Android x1, file_sys_block1.ansi x1, tut-bundle-cube x1", host.Show());
        host.Run("key Space", "wait 1");
        Assert.Contains("in memory: Android x1\n", host.Show());
        host.Run("key F3", "wait 1", "key F3", "wait 1");
        Assert.Contains("cubes: 2", host.Show());
        Assert.Null(ResourcesEx.Load<GameObject>("Tables/ShopTable")); // the cache keeps each type apart
        Assert.NotNull(ResourcesEx.Load<TextAsset>("Tables/ShopTable"));
        Assert.Contains("Complted Prepare Downloads", Log(() => host.Run("key F4", "wait 1")));
        Assert.Contains(downloaded, host.Show());
    }

    [Fact]
    public void ExportVersionFile_WritesEachFilesCrc32()
    {
        string dir = TestHost.NewDataDir(), served = Path.Combine(AssetServer.Root, "AssetBundles", "Android");
        foreach (var f in Directory.GetFiles(served).Where(f => !f.EndsWith("AssetBundleVersion.txt")))
            File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        AssetBundleVersion.ExportVersionFile(dir);
        var table = JObject.Parse(File.ReadAllText(Path.Combine(dir, "AssetBundleVersion.txt")));
        // Minus one for the version file itself, which is not copied.
        Assert.Equal(Directory.GetFiles(served).Length - 1, table.Count);
        foreach (var p in table.Properties())
            Assert.Equal(new Crc32().GetCRC32(Path.Combine(dir, p.Name)), (uint)p.Value["crc32"]);
        // The exported table must equal the served version file.
        Assert.True(JToken.DeepEquals(table, JObject.Parse(File.ReadAllText(Path.Combine(served, "AssetBundleVersion.txt")))));
    }

    [Fact] // developer mode downloads the payout table when a machine starts
    public void DevMode_MachineStartDownloadsThePayoutTable()
    {
        var host = GameHost.Start("game", TestHost.NewDataDir());
        // Dev mode is set through PlayerPrefs after start, and the 3 s wait lets a machine start
        // and download PayOutTable_A.
        PlayerPrefs.SetString("UsingDevMode", "True");
        host.Wait(3);
        Assert.Contains("info: [FTP:PayOutTable_A]", host.Show());
    }
}
