// The start's part that Unity's scene file would hold: the match scene's objects, components and
// wiring, with the settings the menu scenes would have left in the GameManager.
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MatchSettings
{
    /// <summary>
    /// whoIAm picks the local player in Build: 1 makes FakePlayer1 local, 2 makes FakePlayer2
    /// local, and any other value leaves neither one local.
    /// </summary>
    public int whoIAm = 1;
    public int court = 1;
    public int reachToWin = 6;
    public bool online = true;
    /// <summary>
    /// goal and strong are each copied to both players alike, so the two sides start even.
    /// </summary>
    public float goal = 50f;
    public float strong = 50f;
}

public static class MatchScene
{
    /// <summary>
    /// Builds the match in a fixed order: network objects, shade and ball, a GameManager holding
    /// the settings, audio, camera, court colliders, crowd and canvas, and last the scene
    /// controller, whose fields are wired to the objects made before it; the controller is
    /// returned.
    /// </summary>
    public static SceneControllerOnlineFinal Build(MatchSettings settings)
    {
        // Each device holds the same network objects; its own player is the local one.
        NetworkObject("FakePlayer1", 1, settings.whoIAm == 1).AddComponent<InterfaceDatas>();
        NetworkObject("FakePlayer2", 2, settings.whoIAm == 2).AddComponent<InterfaceDatas>();
        // Datas takes net id 3 and is never local, so ids 1 to 3 stay distinct across the three
        // network objects.
        NetworkObject("Datas", 3, false).AddComponent<Datas>();

        // One shade instance is shared: the ball's collision handler and the scene controller both
        // receive this same object.
        GameObject shade = GameObject.Prefab("Shade");
        shade.tag = "Shade";
        GameObject ball = GameObject.Prefab("Ball");
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<BoxCollider>().size = new Vector3(0.14f, 0.14f, 0.14f);
        ball.AddComponent<TrailRenderer>();
        ball.AddComponent<BallOnCollisionEnter>().Shade = shade;

        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.WhoIAm = settings.whoIAm;
        gm.isOnline = settings.online;
        gm.typeOfCourt = settings.court;
        gm.reachToWin = settings.reachToWin;
        gm.Player1_Goal = gm.Player2_Goal = settings.goal;
        gm.Player1_Strong = gm.Player2_Strong = settings.strong;
        gm.Player1_Name = "Player 1";
        gm.Player2_Name = "Player 2";
        gm.Player1CurrentCharacter = Character("Player1Character");
        gm.Player2CurrentCharacter = Character("Player2Character");
        gm.Ball = ball;

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        // Each public AudioSource field of AudioManager gets a child object named after the field,
        // carrying its own AudioSource, and each AudioClip field gets a clip with the field's
        // name; fields of other types are left untouched.
        foreach (FieldInfo f in typeof(AudioManager).GetFields())
        {
            if (f.FieldType == typeof(AudioSource)) f.SetValue(audio, Child(audio.gameObject, f.Name).AddComponent<AudioSource>());
            if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, new AudioClip { name = f.Name });
        }

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 17.14f, -44.34f);
        camera.transform.rotation = Quaternion.Euler(23.31f, 0f, 0f);
        camera.AddComponent<CameraMotor>();

        // The court: its floor within the lines, and the boxes on layers 10 to 18 that the serve and return rays
        // hit, each a back line and two side lines around the area a shot may land in.
        Box("Court", 0, new Vector3(-3.67f, -1f, -11.9f), new Vector3(3.81f, 0f, 11.9f));
        // Each call makes a back line at zBack and side lines from zFrom. For example, layer 11
        // spans x -3.67 to 0.17 from z 0 to 6.3, and layer 16 spans -0.17 to 3.81 over the same z.
        // Layers 12 and 10 span the full width out to ±11.9, and layers 13 and 14 run from ±6.35
        // back to ±2.
        Lines(11, -3.67f, 0.17f, 0f, 6.3f);
        Lines(16, -0.17f, 3.81f, 0f, 6.3f);
        Lines(18, -3.67f, 0.17f, 0f, -6.3f);
        Lines(17, -0.17f, 3.81f, 0f, -6.3f);
        Lines(12, -3.67f, 3.81f, 0f, 11.9f);
        Lines(10, -3.67f, 3.81f, 0f, -11.9f);
        Lines(13, -3.67f, 3.81f, 6.35f, 2f);
        Lines(14, -3.67f, 3.81f, -6.35f, -2f);

        var audience = new GameObject("AudienceController");
        audience.AddComponent<audiencecontroller>();
        // The child names matter: audiencecontroller shows every child while the scene's audience
        // flag is set, and its delete keeps only the child named audience, so cheering starts
        // hidden here.
        Child(audience, "audience");
        Child(audience, "cheering").SetActive(false);

        var canvas = new GameObject("Canvas");
        GameObject info = Child(canvas, "INFO", false);
        GameObject onlineInfo = Child(canvas, "OnlineInfo", false);
        Child(onlineInfo, "OnlineInfoText").AddComponent<Text>();
        GameObject banner = Child(canvas, "endgameormatch", false);
        Child(banner, "endgameormatchText").AddComponent<Text>();
        GameObject panel = Child(canvas, "messagepanel", false);
        // Builds phrase0 to phrase3 under messagepanel, each holding a child named phrase0Text to
        // phrase3Text with a Text.
        for (int i = 0; i < 4; i++) Child(Child(panel, "phrase" + i), "phrase" + i + "Text").AddComponent<Text>();
        GameObject bubble = GameObject.Prefab("message");
        Child(bubble, "messageText").AddComponent<Text>();

        var sc = new GameObject("SceneControllerOnline");
        sc.AddComponent<AudioSource>();
        SceneControllerOnlineFinal scene = sc.AddComponent<SceneControllerOnlineFinal>();
        scene.canvas1 = canvas;
        scene.canvas2 = new GameObject("ReadyCanvas");
        scene.cm = camera.AddComponent<Camera>();
        scene.Shade = shade;
        // c1, c2 and c3 have no parent and start inactive.
        scene.c1 = Child(null, "c1", false);
        scene.c2 = Child(null, "c2", false);
        scene.c3 = Child(null, "c3", false);
        scene.AudienceController = audience;
        scene.OnlineInfo = onlineInfo;
        scene.messagepanel = panel;
        scene.message = bubble.AddComponent<Image>();
        scene.panelhowtoplay = Child(canvas, "panelhowtoplay", false);
        scene.INFO = info.AddComponent<Image>();
        scene.fault_text = Child(info, "fault_text").AddComponent<Text>();
        scene.endgameormatch = banner.AddComponent<Image>();
        scene.SpeedBoard = Child(canvas, "SpeedBoard").AddComponent<Image>();
        // SpeedBoard lives on the same object as the Image and sets its scale to one once its time
        // has passed.
        scene.SpeedBoard.gameObject.AddComponent<SpeedBoard>();
        scene.howgood = Child(canvas, "howgood", false).AddComponent<Text>();
        scene.howtoplaytext = Child(canvas, "howtoplaytext", false).AddComponent<Text>();
        scene.howtoplayimage = Child(canvas, "howtoplayimage", false).AddComponent<Image>();
        // imagemoving reads its origin in Start from this object's position.
        scene.howtoplayimage.gameObject.AddComponent<imagemoving>();
        scene.howtoplayimage2 = Child(canvas, "howtoplayimage2", false).AddComponent<Image>();
        // The loop that follows fills only UI fields that are still null, so any field assigned
        // above keeps its own object and gets no second one.
        scene.mainmenu = Child(canvas, "mainmenu", false).AddComponent<Button>();
        // Every other UI field gets an object of its own on the canvas, named after it.
        foreach (FieldInfo f in typeof(SceneControllerOnlineFinal).GetFields())
            if (f.GetValue(scene) == null && f.FieldType.Namespace == "UnityEngine.UI")
                f.SetValue(scene, Child(canvas, f.Name).AddComponent(f.FieldType));
        return scene;
    }

    static GameObject NetworkObject(string name, int netId, bool local)
    {
        // Names starting with FakePlayer get the FakePlayer tag; all other names are Untagged.
        var o = new GameObject(name) { tag = name.StartsWith("FakePlayer") ? "FakePlayer" : "Untagged" };
        NetworkIdentity id = o.AddComponent<NetworkIdentity>();
        id.netId = netId;
        id.isLocalPlayer = local;
        return o;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        // A null parent leaves the object at the root; active sets whether it starts shown and
        // defaults to true.
        var o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform);
        o.SetActive(active);
        return o;
    }

    // A character as the menu leaves it: animated, moved by its controller, dressed in tagged parts.
    static GameObject Character(string name)
    {
        var o = new GameObject(name);
        o.AddComponent<Animator>();
        o.AddComponent<CharacterController>();
        foreach (string tag in new[] { "Body", "Untagged", "Eye", "TatLeft", "TatRight", "LeftHandThing" })
            Child(o, tag).tag = tag;
        return o;
    }

    static void Box(string name, int layer, Vector3 a, Vector3 b)
    {
        var o = new GameObject(name) { layer = layer };
        // The corners may come in any order: min and max are taken per axis, and the centre is
        // their mean. For example, Court from (-3.67,-1,-11.9) to (3.81,0,11.9) is centred at
        // (0.07,-0.5,0) with size (7.48,1,23.8).
        var min = new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
        var max = new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
        o.transform.position = (min + max) / 2f;
        o.AddComponent<BoxCollider>().size = max - min;
    }

    // A back line across x0..x1 at zBack, and side lines at x0 and x1 from zFrom to zBack.
    static void Lines(int layer, float x0, float x1, float zFrom, float zBack)
    {
        // outward pushes the 0.1-thick back line beyond zBack, away from zFrom. With zBack 6.3 it
        // spans z 6.3 to 6.4, and with -6.3 it spans -6.3 to -6.4.
        float outward = zBack > zFrom ? 0.1f : -0.1f;
        Box("back" + layer, layer, new Vector3(x0 - 0.1f, -1f, zBack), new Vector3(x1 + 0.1f, 1f, zBack + outward));
        // The side lines sit 0.1 outside x0 and x1, from y -1 to 1, so any shot that lands between
        // them stays clear of both lines.
        Box("left" + layer, layer, new Vector3(x0 - 0.1f, -1f, zFrom), new Vector3(x0, 1f, zBack));
        Box("right" + layer, layer, new Vector3(x1, -1f, zFrom), new Vector3(x1 + 0.1f, 1f, zBack));
    }
}
