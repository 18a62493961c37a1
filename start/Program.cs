// The start: what Unity does for this scene on a phone. It joins the two devices through the
// loopback transport, builds the scene and runs the frame loop at 50 frames a second, with the
// typed commands of standard input as the touch screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

public static class Program
{
    const string usage = "usage: start host|client [--port N] [--address A] [--prefs FILE] [--court 1-3] [--reach N] [--goal N] [--strong N] [--offline]";

    public static int Main(string[] args)
    {
        var settings = new MatchSettings();
        PlayerPrefs.file = "player.prefs";
        if (args.Length == 0 || (args[0] != "host" && args[0] != "client")) { Console.Error.WriteLine(usage); return 2; }
        settings.whoIAm = args[0] == "host" ? 1 : 2;
        for (int i = 1; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port": NetworkManager.networkPort = int.Parse(args[++i]); break;
                case "--address": NetworkManager.networkAddress = args[++i]; break;
                case "--prefs": PlayerPrefs.file = args[++i]; break;
                case "--court": settings.court = int.Parse(args[++i]); break;
                case "--reach": settings.reachToWin = int.Parse(args[++i]); break;
                case "--goal": settings.goal = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--strong": settings.strong = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--offline": settings.online = false; break;
                default: Console.Error.WriteLine(usage); return 2;
            }
        }

        if (settings.whoIAm == 1)
        {
            NetworkManager.StartHost();
            Console.WriteLine("waiting for the client on 127.0.0.1:" + NetworkManager.networkPort);
            while (!NetworkManager.isConnected) Thread.Sleep(50);
        }
        else NetworkManager.StartClient();
        Console.WriteLine("connected");

        var screen = new Touchscreen(MatchScene.Build(settings));
        var lines = new BlockingCollection<string>();
        new Thread(() => Read(lines)) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        for (long frame = 1; ; frame++)
        {
            screen.BeforeFrame();
            Engine.Step();
            while (lines.TryTake(out string line))
                if (line == null || !screen.Apply(line)) { PlayerPrefs.Save(); return 0; }
            long wait = frame * 20 - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
    }

    // Reads the commands; "wait S" holds the next line back S seconds, and the end of input quits.
    static void Read(BlockingCollection<string> lines)
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ');
            if (w[0] == "wait" && w.Length > 1) Thread.Sleep((int)(float.Parse(w[1], CultureInfo.InvariantCulture) * 1000));
            else lines.Add(line);
        }
        lines.Add(null);
    }
}
