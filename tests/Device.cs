using System;
using System.IO;
using UnityEngine;

// One device's match scene, built by the start as the program builds it, run in this process
// with what it prints kept for the test.
public sealed class Device : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public readonly SceneControllerOnlineFinal scene;
    public readonly GameManager gm;
    public readonly Touchscreen screen;

    public Device(MatchSettings settings = null, Action<GameManager> menu = null)
    {
        Engine.Reset();
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Console.SetOut(output);
        scene = MatchScene.Build(settings ?? new MatchSettings());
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

    // Player 1's toss and, after the given delay, the swipe from the serving spot.
    public void Serve(float swipeAfter, string swipe = "swipe 640 200 700 500")
    {
        Do("tap 640 300");
        Run(swipeAfter);
        Do(swipe);
        Run(0.4f);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.file);
        Engine.Reset();
    }
}
