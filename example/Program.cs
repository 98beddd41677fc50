// The start: the game's server stand-in on a free loopback port, the scene, then frames (about 60 a second) and
// a person's commands from standard input until quit or the end of the input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string home = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "quizgame")).FullName;
        using (GameServer server = GameServer.Start(0, Path.Combine(home, "server.json")))
        {
            WebURL.BaseURL = server.BaseURL;
            PlayerPrefs.path = Path.Combine(home, "playerprefs.json");
            Host.Layout();
            Console.WriteLine("server " + server.BaseURL + "; " + Host.Usage);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            Stopwatch clock = Stopwatch.StartNew();
            while (!lines.IsCompleted)
            {
                Engine.Frame((float)clock.Elapsed.TotalSeconds);
                clock.Restart();
                if (lines.TryTake(out string line, 16) && !Host.Execute(line)) break;
            }
            Engine.Quit();
        }
    }
}
