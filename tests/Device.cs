using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

// One device's match scene, built by the start as the program builds it, run in this process
// with what it prints kept for the test. With a peer, the other device is a start process of its
// own, joined through the transport, and this one runs at the pace of real time.
public sealed class Device : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public readonly SceneControllerOnlineFinal scene;
    public readonly GameManager gm;
    public readonly Touchscreen screen;
    public readonly Peer peer;

    public Device(MatchSettings settings = null, Action<GameManager> menu = null, bool withPeer = false, params string[] peerOptions)
    {
        Engine.Reset();
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        settings = settings ?? new MatchSettings();
        if (withPeer && settings.whoIAm == 1)
        {
            NetworkManager.networkPort = 0;
            NetworkManager.StartHost();
            peer = new Peer("client", NetworkManager.networkPort, peerOptions);
            for (int i = 0; i < 200 && !NetworkManager.isConnected; i++) Thread.Sleep(50);
        }
        else if (withPeer)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            NetworkManager.networkPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            peer = new Peer("host", NetworkManager.networkPort, peerOptions);
            NetworkManager.StartClient();
        }
        Console.SetOut(output);
        scene = MatchScene.Build(settings);
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        menu?.Invoke(gm);
        screen = new Touchscreen(scene);
    }

    public string printed => output.ToString();

    public void Do(string command) => screen.Apply(command);

    public void Run(float seconds)
    {
        for (float end = Time.time + seconds - 0.001f; Time.time < end;)
        {
            screen.BeforeFrame();
            Engine.Step();
            if (peer != null) Thread.Sleep(20);
        }
    }

    // Runs until the condition holds, for at most the given seconds; false if it never did.
    public bool RunUntil(Func<bool> condition, float seconds = 10f)
    {
        for (float end = Time.time + seconds; !condition(); Run(Engine.fixedStep))
            if (Time.time >= end) return false;
        return true;
    }

    // Ready on this device alone starts its match; the serve can begin once "Serve" has gone.
    public void StartMatch()
    {
        Run(0.1f);
        scene.ready();
        Run(2.2f);
    }

    // Player 1's toss and, after the given delay, the swipe from the serving spot, run until the
    // serve is made or faulted.
    public void Serve(float swipeAfter, string swipe = "swipe 640 200 700 500")
    {
        Do("tap 640 300");
        Run(swipeAfter);
        Do(swipe);
        RunUntil(() => !scene.FIRST_STAGE || scene.FAILED, 0.4f);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        peer?.Dispose();
        File.Delete(PlayerPrefs.file);
        Engine.Reset();
    }
}
