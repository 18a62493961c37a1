// The touch screen's and the buttons' stand-in: typed commands, one a line, turned into the
// touches of the coming frames or into the buttons' calls.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Touchscreen
{
    readonly SceneControllerOnlineFinal scene;
    readonly Queue<(TouchPhase, Vector2)> touches = new Queue<(TouchPhase, Vector2)>();

    public Touchscreen(SceneControllerOnlineFinal scene)
    {
        this.scene = scene;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Applies one command; false for quit. Screen pixels have their origin at the bottom left.
    public bool Apply(string line)
    {
        string[] w = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        switch (w.Length == 0 ? "" : w[0])
        {
            case "tap":
                touches.Enqueue((TouchPhase.Began, new Vector2(F(w[1]), F(w[2]))));
                touches.Enqueue((TouchPhase.Ended, new Vector2(F(w[1]), F(w[2]))));
                break;
            case "swipe":
                var from = new Vector2(F(w[1]), F(w[2]));
                var to = new Vector2(F(w[3]), F(w[4]));
                touches.Enqueue((TouchPhase.Began, from));
                for (int i = 1; i <= 3; i++) touches.Enqueue((TouchPhase.Moved, Vector3.Lerp(from, to, i / 4f)));
                touches.Enqueue((TouchPhase.Ended, to));
                break;
            case "ready": scene.matchready(); break;
            case "boost": scene.Increase(int.Parse(w[1])); break;
            case "chat": scene.messagepress(int.Parse(w[1])); break;
            case "taunt": scene.runshowplayer2(); break;
            case "quit": return false;
            case "": break;
            default: Debug.Log("unknown command: " + line); break;
        }
        return true;
    }

    // Sets the touch of the coming frame, if one is waiting.
    public void BeforeFrame()
    {
        if (touches.Count > 0)
        {
            var (phase, position) = touches.Dequeue();
            Input.SetTouch(phase, position);
        }
    }
}
