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
    public static readonly System.Collections.Generic.List<string> ConsoleLines = new System.Collections.Generic.List<string>();
    static Process server;

    public ServerFixture()
    {
        Environment.SetEnvironmentVariable("LUDO_SERVER_HOST", "127.0.0.1");
        // Replies and socket events arrive on pool threads; tests block on some, so keep spare threads.
        ThreadPool.SetMinThreads(32, 32);
        var dir = Path.Combine(Root, "stubs", "server");
        if (!Directory.Exists(Path.Combine(dir, "node_modules"))) Run("npm", "ci --no-audit --no-fund", dir);
        var info = new ProcessStartInfo("node", Path.Combine(Root, "tests", "Ludo.Tests", "TestServer.js")) { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        info.Environment["LUDO_SERVER_HOST"] = "127.0.0.1";
        // The game server's clock runs as fast as the online tests' Time.timeScale.
        info.Environment["LUDO_GAME_SPEED"] = OnlineTests.Speed.ToString();
        server = Process.Start(info);
        // The server's console is the SMS gateway: its lines are the phones' messages.
        server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (ConsoleLines) ConsoleLines.Add(e.Data); };
        server.BeginOutputReadLine();
        // Its errors are read too, so that a full pipe never stops it.
        server.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (ConsoleLines) ConsoleLines.Add(e.Data); };
        server.BeginErrorReadLine();
        for (int i = 0; i < 100 && !Listening(3012); i++) Thread.Sleep(100);
    }

    /// <summary>What only tests may do on the server (TestServer.js): mark a deposit paid, fill a wallet.</summary>
    public static void Ledger(string line)
    {
        server.StandardInput.WriteLine(line);
        for (int i = 0; i < 100; i++, Thread.Sleep(20))
            lock (ConsoleLines) if (ConsoleLines.Contains("done " + line)) return;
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

    static readonly System.Net.Http.HttpClient Http = new System.Net.Http.HttpClient();
    protected static long nextMobile = 9000000000 + DateTime.UtcNow.Ticks % 100000000;

    /// <summary>Posts to the server stand-in's API as a second device would; returns the reply's JSON.</summary>
    protected static Newtonsoft.Json.Linq.JObject Api(string endpoint, object body)
    {
        var content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");
        var reply = Http.PostAsync("http://127.0.0.1:3012/" + endpoint, content).Result.Content.ReadAsStringAsync().Result;
        return Newtonsoft.Json.Linq.JObject.Parse(reply);
    }

    /// <summary>A fresh account made on the server (send_otp, then signup); returns its mobile number.</summary>
    protected static string NewAccount(string password = "secret1")
    {
        var mobile = (nextMobile++).ToString();
        var otp = Api("send_otp", new { mobile_no = mobile })["data"]["otp"];
        Api("signup", new { mobile_no = mobile, password, otp });
        return mobile;
    }

    /// <summary>Logs a fresh account in through the login form (after prepare, given its number) and waits for Home; returns its mobile number.</summary>
    protected string LogIn(Action<string> prepare = null)
    {
        var mobile = NewAccount();
        prepare?.Invoke(mobile);
        Run($"wait 2\ntype LoginScript.MobileNumber {mobile}\ntype LoginScript.Password secret1\ncall LoginScript.LoginBtn\nwait 2");
        return mobile;
    }

    /// <summary>The last OTP that the server's SMS gateway (its console) sent to a number.</summary>
    protected static string Sms(string mobile)
    {
        var prefix = $"SMS to {mobile}: your OTP is ";
        for (int i = 0; i < 20; i++, Thread.Sleep(50))
            lock (ServerFixture.ConsoleLines)
            {
                var line = ServerFixture.ConsoleLines.FindLast(l => l.StartsWith(prefix));
                if (line != null) return line.Substring(prefix.Length);
            }
        return null;
    }

    protected string Run(string commands)
    {
        foreach (var line in commands.Split('\n'))
        {
            Host.Execute(line);
            // A busy machine may answer later than the wait: the game runs on until its requests are answered.
            if (line.StartsWith("wait"))
                for (int i = 0, idle = 0; i < 600 && idle < 5; i++)
                {
                    idle = UnityEngine.Networking.UnityWebRequest.InFlight > 0 ? 0 : idle + 1;
                    Host.RunFrames(GameHost.FrameTime);
                }
        }
        var text = Output.ToString();
        Output.GetStringBuilder().Clear();
        return text;
    }
}
