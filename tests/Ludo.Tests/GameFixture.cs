using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the server stand-in on loopback (installing its packages when node_modules is missing)
/// and points the game at it, as README's start does by hand.
/// </summary>
public class ServerFixture : IDisposable
{
    public static readonly string Root = FindRoot();
    readonly Process server;

    public ServerFixture()
    {
        Environment.SetEnvironmentVariable("LUDO_SERVER_HOST", "127.0.0.1");
        var dir = Path.Combine(Root, "stubs", "server");
        if (!Directory.Exists(Path.Combine(dir, "node_modules"))) Run("npm", "ci --no-audit --no-fund", dir);
        var info = new ProcessStartInfo("node", "server.js") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
        info.Environment["LUDO_SERVER_HOST"] = "127.0.0.1";
        server = Process.Start(info);
        for (int i = 0; i < 100 && !Listening(3012); i++) Thread.Sleep(100);
    }

    static bool Listening(int port)
    {
        try { using var c = new TcpClient("127.0.0.1", port); return true; }
        catch (SocketException) { return false; }
    }

    static void Run(string file, string args, string dir)
    {
        using var p = Process.Start(new ProcessStartInfo(file, args) { WorkingDirectory = dir });
        p.WaitForExit();
    }

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public void Dispose()
    {
        server.Kill(true);
        server.WaitForExit();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

/// <summary>A fresh start of the game through the host, with its own data folder.</summary>
public abstract class GameTest
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly GameHost Host;
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "ludo-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host = new GameHost(Output);
        Host.Start(DataPath);
    }

    protected string Run(string commands)
    {
        foreach (var line in commands.Split('\n')) Host.Execute(line);
        var text = Output.ToString();
        Output.GetStringBuilder().Clear();
        return text;
    }
}
