// The start: runs the game as the phone would, with typed commands on standard input standing in
// for the touch screen (see GameHost). Frames run at real-time pace between commands.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
    public static int Main()
    {
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        var host = new GameHost(Console.Out);
        host.Start();
        while (!host.Quit)
        {
            if (commands.TryTake(out var command)) host.Execute(command);
            else if (commands.IsCompleted) break;
            else host.RunFrames(GameHost.FrameTime);
        }
        return 0;
    }
}
