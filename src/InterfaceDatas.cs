/*
 * Carries the match's events between the two devices and applies them to
 * SceneControllerOnlineFinal's public fields and to the GameManager. Each Call method hands its
 * handler's name and arguments to SendCommand or SendRPC. Most Cmd and Rpc pairs then run one
 * shared helper, so the host and the client make the same change. A serve runs toss, swing, then
 * Accepted or TossFault, then Flight, and a return runs ReturnSwing then Flight. Flight hands
 * Player1HittingTurn to the other player, and Missed and PointToHitter read it afterwards to tell
 * who lost the ball.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

// On each FakePlayer: what one device does in the match is sent to the other through the local
// player's copy, the client's as commands to the host and the host's as RPCs to the client, and
// each handler does on this device what the sender did around its call.
public class InterfaceDatas : NetworkBehaviour
{
    // the chat phrases, the winner's (set 1) and the loser's (set 2), as the scene offers them
    static readonly string[] winphrases = { "Ohhhhh", "It was Perfect!XD", "I am so good! :)", "My real skill is here", "You are unlucky!", "Better next time:)",
        "I am sorry for this.", "am I insance?", "You should play more", "You are so good, But I am better :)", "My shot is unbelieveable real", "My Shot is simple unreturnable :)",
        "You need more level, i think", "I am simple the Champion", "I am the best kkk", "It is your fault", "Not my fault :)", "Never give up :)", "Not you i think", "You are easy for me :p" };
    /// <summary>
    /// The receiver gets only an index from 0 to 19, so both arrays must keep the same 20 phrases
    /// in the same order as the copies in showmessagebutton, or the two devices show different
    /// text.
    /// </summary>
    static readonly string[] losephrases = { "Hmnmmmmmmmmmm", "It was a nice shot", "It was close", "I am unlucky :(", "I will try next time !! ",
        "This is your real identity?", "are u a machine?", "I should play more", "You are good :(", "Your shot is unreal", "My bad :(", "I need more level, i think",
        "I am never the loser", "This is unbelieveable my skill kkk", "It is my fault", "Not my fault :)", "I Never give up :)", "Not me this point", "You are too hard for me :(", "Not think is impossible" };

    /// <summary>
    /// Every read runs FindObjectOfType, which searches the scene, so the helpers read it once into
    /// a local s.
    /// </summary>
    SceneControllerOnlineFinal scene => FindObjectOfType<SceneControllerOnlineFinal>();
    /// <summary>
    /// Looked up by object name on every read; the object must be named exactly "GameManager".
    /// </summary>
    GameManager gm => GameObject.Find("GameManager").GetComponent<GameManager>();

    // the keepalive: each side's arrival tells the other it is still there

    public void CallCmdUpdate()
    {
        // The handler is named by a string, so renaming CmdUpdate or any other handler breaks its
        // link without a compile error.
        SendCommand("CmdUpdate");
    }

    [Command]
    public void CmdUpdate()
    {
        // On the host, this stamps when the client's keepalive arrived.
        scene.timedidupdate = Time.time;
    }

    public void CallCmdUpdate2()
    {
        SendCommand("CmdUpdate2");
    }

    [Command]
    public void CmdUpdate2()
    {
        // The host answers with an RPC, so the client's own timedidupdate is refreshed only when
        // the round trip from client to host and back completes.
        CallRpcUpdate2();
    }

    public void CallRpcUpdate2()
    {
        SendRPC("RpcUpdate2");
    }

    [ClientRpc]
    public void RpcUpdate2()
    {
        scene.timedidupdate = Time.time;
    }

    // the chat bubble over the sender's player: player 1's from the host, player 2's from the client

    public void CallCmdmessage(int phraseset, int phrase)
    {
        SendCommand("Cmdmessage", phraseset, phrase);
    }

    [Command]
    public void Cmdmessage(int phraseset, int phrase)
    {
        // The host's phrase is relayed as an RPC so that the client draws it over PLAYER1.
        CallRpcmessage(phraseset, phrase);
    }

    public void CallRpcmessage(int phraseset, int phrase)
    {
        SendRPC("Rpcmessage", phraseset, phrase);
    }

    [ClientRpc]
    public void Rpcmessage(int phraseset, int phrase)
    {
        Bubble(scene.PLAYER1, phraseset, phrase);
    }

    public void CallCmdmessage2(int phraseset, int phrase)
    {
        SendCommand("Cmdmessage2", phraseset, phrase);
    }

    [Command]
    public void Cmdmessage2(int phraseset, int phrase)
    {
        // The client's phrase is drawn on the host directly over PLAYER2, with no relay back.
        Bubble(scene.PLAYER2, phraseset, phrase);
    }

    /// <summary>
    /// Uses the same layout as messagepress. Phrase set 1 picks winphrases and any other value
    /// picks losephrases.
    /// </summary>
    void Bubble(GameObject player, int phraseset, int phrase)
    {
        SceneControllerOnlineFinal s = scene;
        Image bubble = Instantiate(s.message, Vector3.zero, Quaternion.identity);
        bubble.gameObject.transform.SetParent(s.canvas1.transform);
        bubble.gameObject.transform.GetChild(0).GetComponent<Text>().text = phraseset == 1 ? winphrases[phrase] : losephrases[phrase];
        Vector2 pos = Camera.main.WorldToScreenPoint(player.transform.position);
        // The bubble moves 140 px toward the centre and 100 px up. For example, a player at x = 2
        // seen at screen point (500, 300) gets a bubble at (360, 400).
        if (player.transform.position.x > 0)
            bubble.transform.position = new Vector3(pos.x - 140, pos.y + 100);
        else
            bubble.transform.position = new Vector3(pos.x + 140, pos.y + 100);
        // The bubble removes itself after 3.5 s, so no caller needs to clean it up.
        Destroy(bubble.gameObject, 3.5f);
    }

    // the serve: the toss, the swing, the accepted serve or the toss fault, and the flight

    public void CallCmdplayer2toss()
    {
        SendCommand("Cmdplayer2toss");
    }

    [Command]
    public void Cmdplayer2toss()
    {
        Toss(scene.PLAYER2);
    }

    public void CallRpcplayer1toss()
    {
        SendRPC("Rpcplayer1toss");
    }

    [ClientRpc]
    public void Rpcplayer1toss()
    {
        Toss(scene.PLAYER1);
    }

    void Toss(GameObject server)
    {
        SceneControllerOnlineFinal s = scene;
        s.atbeginingstage = false;
        s.click_toss = true;
        s.t1 = Time.time;
        // The ball must be non-kinematic for the force and gravity to move it.
        s.rb.isKinematic = false;
        // Velocity is cleared before the ball is placed, because VelocityChange adds to whatever
        // motion is left over.
        s.rb.velocity = Vector3.zero;
        s.BALL.transform.position = s.default_position;
        // VelocityChange ignores mass and sets the upward speed to 5.9.
        s.rb.AddForce(new Vector3(0f, 5.9f, 0f), ForceMode.VelocityChange);
        // The sum works out to 0.602 s after the toss, close to the 5.9 / 9.81 ≈ 0.60 s the ball
        // takes to stop rising under 9.81 gravity.
        s.PERFECTTIME = Time.time + 0.852f - 0.25f;
        server.GetComponent<Animator>().SetBool("Click", true);
    }

    public void CallCmdplayer2serve()
    {
        SendCommand("Cmdplayer2serve");
    }

    [Command]
    public void Cmdplayer2serve()
    {
        Swing(scene.PLAYER2);
    }

    public void CallRpcplayer1serve()
    {
        SendRPC("Rpcplayer1serve");
    }

    [ClientRpc]
    public void Rpcplayer1serve()
    {
        Swing(scene.PLAYER1);
    }

    void Swing(GameObject server)
    {
        server.GetComponent<Animator>().SetBool("Serve", true);
        AudioManager.instance.MUSIC2.PlayOneShot(AudioManager.instance.serve);
        scene.click_swipe = true;
        // TIMEATCLICK records when the swing started, for the scene's own timing.
        scene.TIMEATCLICK = Time.time;
    }

    public void CallCmdplayer2serve5()
    {
        SendCommand("Cmdplayer2serve5");
    }

    [Command]
    public void Cmdplayer2serve5()
    {
        Accepted(scene.PLAYER2);
    }

    public void CallRpcplayer1serve5()
    {
        SendRPC("Rpcplayer1serve5");
    }

    [ClientRpc]
    public void Rpcplayer1serve5()
    {
        Accepted(scene.PLAYER1);
    }

    void Accepted(GameObject server)
    {
        SceneControllerOnlineFinal s = scene;
        s.FIRST_STAGE = false;
        server.GetComponent<Animator>().SetBool("First_Stage", false);
        s.isServe = true;
        // The speed board's time is set 0.25 s ahead of now.
        s.SpeedBoard.GetComponent<SpeedBoard>().time = Time.time + 0.25f;
    }

    public void CallCmdplayer2serve6()
    {
        SendCommand("Cmdplayer2serve6");
    }

    [Command]
    public void Cmdplayer2serve6()
    {
        TossFault();
    }

    public void CallRpcplayer1serve6()
    {
        SendRPC("Rpcplayer1serve6");
    }

    [ClientRpc]
    public void Rpcplayer1serve6()
    {
        TossFault();
    }

    void TossFault()
    {
        SceneControllerOnlineFinal s = scene;
        s.FAILED = true;
        s.time_detect_out_or_fail = Time.time;
        // number_of_fail counts the faults of the current point. The second one is a double fault,
        // which brings the cheer and the audience, and the first one only shows "Fault".
        s.number_of_fail++;
        if (s.number_of_fail >= 2)
        {
            s.audience = true;
            AudioManager.instance.MUSIC.PlayOneShot(AudioManager.instance.cheer);
            s.fault_text.text = "Double Fault";
        }
        else
        {
            s.fault_text.text = "Fault";
        }
        // INFO is shown for both kinds of fault.
        s.INFO.gameObject.SetActive(true);
    }

    public void CallCmdplayer2serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendCommand("Cmdplayer2serve7", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [Command]
    public void Cmdplayer2serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        Flight(TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime, true);
    }

    public void CallRpcplayer1serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendRPC("Rpcplayer1serve7", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [ClientRpc]
    public void Rpcplayer1serve7(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        Flight(TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime, true);
    }

    // Sent before player 2's serve data; the host has nothing to do with it.
    public void CallCmdtest()
    {
        SendCommand("Cmdtest");
    }

    [Command]
    public void Cmdtest()
    {
    }

    // the return: the swing, then the flight

    public void CallCmdplayer2return()
    {
        SendCommand("Cmdplayer2return");
    }

    [Command]
    public void Cmdplayer2return()
    {
        SceneControllerOnlineFinal s = scene;
        // The animation names are mirrored between the two players. When both stand right of
        // DESTINATION.x, PLAYER2 plays Hit2 and PLAYER1 plays Hit1.
        ReturnSwing(s.PLAYER2, s.PLAYER2.transform.position.x > s.DESTINATION.x ? "Hit2" : "Hit1");
    }

    public void CallRpcplayer1return()
    {
        SendRPC("Rpcplayer1return");
    }

    [ClientRpc]
    public void Rpcplayer1return()
    {
        SceneControllerOnlineFinal s = scene;
        ReturnSwing(s.PLAYER1, s.PLAYER1.transform.position.x > s.DESTINATION.x ? "Hit1" : "Hit2");
    }

    void ReturnSwing(GameObject hitter, string animation)
    {
        scene.DIDANIMATED = true;
        scene.TIMEDIDANIMATED = Time.time;
        AudioManager.instance.MUSIC2.PlayOneShot(AudioManager.instance.turn);
        hitter.GetComponent<Animator>().Play(animation);
    }

    public void CallCmdplayer2return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendCommand("Cmdplayer2return2", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [Command]
    public void Cmdplayer2return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        Flight(TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime, false);
    }

    public void CallRpcplayer1return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        SendRPC("Rpcplayer1return2", TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
    }

    [ClientRpc]
    public void Rpcplayer1return2(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime)
    {
        Flight(TIME_TRAVEL, Target, OUT, net, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime, false);
    }

    // The shot's flight rebuilt here from its target and time, with the hitter's predictions,
    // and the turn passed to the other player.
    void Flight(float TIME_TRAVEL, Vector3 Target, bool OUT, bool net, Vector3 DESTINATION, Vector3 PLAYER1DESTINATION, Vector3 PLAYER2DESTINATION, float perfectAreaTime, bool serve)
    {
        SceneControllerOnlineFinal s = scene;
        s.TIME_TRAVEL = TIME_TRAVEL;
        s.Target = Target;
        s.OUT = OUT;
        s.gonnaToCollideWithNet = net;
        s.DESTINATION = DESTINATION;
        s.PLAYER1DESTINATION = PLAYER1DESTINATION;
        s.PLAYER2DESTINATION = PLAYER2DESTINATION;
        // The sender's velocity is not passed on. Each device rebuilds it from Target and
        // TIME_TRAVEL, starting from its own ball position.
        s.rb.velocity = s.BallisticVelocity_time(Target, TIME_TRAVEL);
        SceneControllerOnlineFinal.hitted = true;
        // This equals 0.75 × (9.81·T − vy), three quarters of the downward speed at landing. For
        // example, vy = 3.905 and T = 1 give 4.43.
        SceneControllerOnlineFinal.yCollision = (s.rb.velocity.y - 9.81f * TIME_TRAVEL) * -0.75f;
        s.timeToCollide = Time.time + TIME_TRAVEL;
        // For example, T = 1 and perfectAreaTime = 0.5 set PERFECTTIME to now + 1.333.
        s.PERFECTTIME = Time.time + TIME_TRAVEL + perfectAreaTime - 0.1667f;
        // This must run before the turn flips at the end of the method, while Player1HittingTurn
        // still names the hitter. An out from player 1 gives the point to 2.
        if (OUT) s.persionisgonnatowin = s.Player1HittingTurn ? 2 : 1;
        s.isServe = serve;
        if (serve)
        {
            s.FAILED = OUT || net;
            s.click_toss = false;
            // The speed is the magnitude × 2.25, rounded to 2 places. For example, 20 shows "45
            // mph".
            s.SpeedText.text = System.Math.Round(s.rb.velocity.magnitude * 2.25f, 2).ToString() + " mph";
        }
        else
        {
            // Only returns reset the net-collision flag; for a serve, the net instead counts as a
            // failure.
            s.didCollideWithNet = false;
        }
        // These per-shot flags are cleared so that the scene treats the next shot as new.
        s.didAdjustBall = false;
        s.isReachedDestination = false;
        s.HAVECLICKEDINNEWPHASE = false;
        s.DIDANIMATED = false;
        s.DONE = false;
        // From here on, Player1HittingTurn names the receiver, who must reach the ball next.
        s.Player1HittingTurn = !s.Player1HittingTurn;
        GameObject receiver = s.Player1HittingTurn ? s.PLAYER1 : s.PLAYER2;
        Vector3 spot = s.Player1HittingTurn ? PLAYER1DESTINATION : PLAYER2DESTINATION;
        // The right side equals TIME_TRAVEL + perfectAreaTime. For example, a distance of 6 at
        // speed 10 takes 0.6 s, which is more than 0.5, so cant is true. A speed of 0 with any
        // distance also makes it true.
        s.cant = Vector3.Distance(spot, receiver.transform.position) / (s.Player1HittingTurn ? s.Player1_Speed : s.Player2_Speed) > s.PERFECTTIME - Time.time + 0.1667f;
        s.PLAYER1.transform.rotation = Quaternion.LookRotation(PLAYER1DESTINATION - s.PLAYER1.transform.position);
        s.PLAYER2.transform.rotation = Quaternion.LookRotation(PLAYER2DESTINATION - s.PLAYER2.transform.position);
    }

    // the ball the receiver missed: its label and animations, the celebration done, the point

    public void CallCmdwin1()
    {
        SendCommand("Cmdwin1");
    }

    [Command]
    public void Cmdwin1()
    {
        Missed();
    }

    public void CallRpcwin1()
    {
        SendRPC("Rpcwin1");
    }

    [ClientRpc]
    public void Rpcwin1()
    {
        Missed();
    }

    void Missed()
    {
        SceneControllerOnlineFinal s = scene;
        // Flight has already flipped the turn, so true here means player 1 was the receiver and
        // missed.
        bool player1Missed = s.Player1HittingTurn;
        GameObject winner = player1Missed ? s.PLAYER2 : s.PLAYER1;
        GameObject loser = player1Missed ? s.PLAYER1 : s.PLAYER2;
        s.audience = true;
        s.persionisgonnatowin = player1Missed ? 2 : 1;
        AudioManager.instance.MUSIC.PlayOneShot(AudioManager.instance.cheer);
        // The chat buttons are offered only in online matches.
        if (gm.isOnline)
            s.showmessagebutton();
        s.howgood.gameObject.SetActive(true);
        s.howgood.text = "LATE";
        s.howgood.color = Color.black;
        // The clone takes the text, colour and active state just set on the template. The template
        // is then hidden again and the clone lasts 0.75 s.
        Text label = Instantiate(s.howgood, s.howgood.transform.position, s.howgood.transform.rotation);
        Destroy(label.gameObject, 0.75f);
        label.transform.SetParent(s.canvas1.transform);
        s.howgood.gameObject.SetActive(false);
        // a missed serve is an ace for the server
        if (s.isServe)
        {
            if (player1Missed) gm.p2acecount++;
            else gm.p1acecount++;
        }
        // Integer Range(0, 10) gives 0 to 9, so each celebration has a 50% chance.
        winner.GetComponent<Animator>().Play(Random.Range(0, 10) >= 5 ? "Fun" : "Fun2");
        loser.GetComponent<Animator>().Play("Idle");
        loser.GetComponent<Animator>().SetFloat("Speed", 0);
        // Angry2 plays half the time, Angry a quarter of the time, and for the remaining quarter
        // only Idle stays.
        if (Random.Range(0, 10) >= 5)
            loser.GetComponent<Animator>().Play("Angry2");
        else if (Random.Range(0, 10) >= 5)
            loser.GetComponent<Animator>().Play("Angry");
        // A losing player 1 turns to face forward and a losing player 2 faces back.
        loser.transform.rotation = Quaternion.LookRotation(player1Missed ? Vector3.forward : Vector3.back);
    }

    public void CallCmdwin3()
    {
        SendCommand("Cmdwin3");
    }

    [Command]
    public void Cmdwin3()
    {
        scene.ANIMATEDWON = false;
    }

    public void CallRpcwin3()
    {
        SendRPC("Rpcwin3");
    }

    [ClientRpc]
    public void Rpcwin3()
    {
        scene.ANIMATEDWON = false;
    }

    public void CallCmdwin4()
    {
        SendCommand("Cmdwin4");
    }

    [Command]
    public void Cmdwin4()
    {
        PointToHitter();
    }

    public void CallRpcwin4()
    {
        SendRPC("Rpcwin4");
    }

    [ClientRpc]
    public void Rpcwin4()
    {
        PointToHitter();
    }

    void PointToHitter()
    {
        scene.faultRemember = false;
        // Player1HittingTurn names the receiver after the flip, so the point goes to the last
        // hitter. GameManager.Update scores it on a later frame because the value is 1 or 2.
        gm.WhoWinLastPoint = scene.Player1HittingTurn ? 2 : 1;
    }

    // the match-ready flag of the client, kept on the host

    public void CallCmdmatchreadyclient()
    {
        SendCommand("Cmdmatchreadyclient");
    }

    [Command]
    public void Cmdmatchreadyclient()
    {
        // The value is written through the property, which calls SetSyncVar so that the flag
        // reaches the client. Datas.Update starts the match once both flags are set.
        GameObject.Find("Datas").GetComponent<Datas>().Networkmatchreadyclient = true;
    }
}
