// The host's console start: `dotnet run --project host -- game|intro|tutorial|patch [--data DIR] [--free-spins off]`.
using System;

static class Program
{
    static int Main(string[] args)
    {
        string program = "game", data = null;
        bool freeSpins = true;
        for (int i = 0; i < args.Length; i++)
        {
            // "--data" or "--free-spins" given as the last argument has no value, so it falls to
            // the else branch and becomes the program name. Any other argument replaces the
            // program, so the last one wins.
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--free-spins" && i + 1 < args.Length) freeSpins = args[++i] != "off";
            else program = args[i];
        }
        // Without --data, the save folder is "save" under the current directory.
        var host = GameHost.Start(program, data ?? System.IO.Path.Combine(Environment.CurrentDirectory, "save"), freeSpins);
        host.Wait(1f);
        string line;
        // Quit is checked before each read, and the loop also ends when input closes, since
        // ReadLine then returns null.
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            string output = host.Command(line);
            if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
        }
        host.Stop();
        return 0;
    }
}
