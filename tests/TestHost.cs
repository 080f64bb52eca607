// Starts a program of the host on a data folder of the test's own, as a player would.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "slot-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static GameHost Start(string program, string dataDir = null, bool freeSpins = true)
    {
        var host = GameHost.Start(program, dataDir ?? NewDataDir(), freeSpins);
        host.Wait(1f);
        return host;
    }

    /// <summary>Runs the commands one a line and returns what the last one printed.</summary>
    public static string Run(this GameHost host, params string[] commands)
    {
        string output = null;
        foreach (var c in commands) output = host.Command(c);
        return output;
    }
}
