/*
 * Each test builds a Device joined to a peer process, drives both through Ready, then plays a
 * serve, a return, a chat or a silence and compares what each side printed or holds. The peer is
 * steered by text commands and read back through its printed log, from which Logged parses
 * vectors; this device is read directly from its scene and GameManager. With whoIAm 2 this device
 * starts as the client and the peer as the host. Tests that pass goal and strong also hand the
 * same values to the peer through its options.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The two devices play one match: one in this process, the other a start process of its own,
// joined through the transport.
public class MatchTests
{
    // Both players press Ready; the serve can begin once "Serve" has gone.
    static void Ready(Device d)
    {
        d.Run(0.5f);
        d.peer.Do("ready");
        d.scene.matchready();
        Assert.True(d.RunUntil(() => !d.scene.isDemo, 5f));
        d.Run(2.2f);
    }

    // The last vector the peer logged on a line with the given mark.
    static Vector3 Logged(Peer peer, string mark)
    {
        Assert.True(peer.Printed(mark));
        // The first alternative takes a vector earlier on the line than the mark, as in "(1.5,
        // 0.0, -3.2) this target". The second takes the mark followed by a vector. The first fills
        // groups 1 to 3 and the second fills groups 4 to 6, which is why F falls back to i + 3.
        MatchCollection all = Regex.Matches(peer.printed, @"\((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)[^\n]*" + mark + "|" + mark + @" \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
        // The last match is used, so a mark logged again later wins.
        GroupCollection g = all[all.Count - 1].Groups;
        // The invariant culture reads "." as the decimal point whatever the machine's locale.
        float F(int i) => float.Parse(g[i].Success ? g[i].Value : g[i + 3].Value, CultureInfo.InvariantCulture);
        return new Vector3(F(1), F(2), F(3));
    }

    // The peer, player 1 on the host, tosses and swipes half a second later.
    static void PeerServes(Device d)
    {
        d.peer.Do("tap 640 300");
        // The half-second wait and the swipe repeat Device.Serve's defaults, so the peer serves as
        // this device would.
        d.peer.Do("wait 0.5");
        d.peer.Do("swipe 640 200 700 500");
    }

    static void AssertNear(Vector3 expected, Vector3 actual) => Assert.InRange(Vector3.Distance(expected, actual), 0f, 0.01f);

    [Fact]
    public void ReadyOnBothDevicesStartsBothAndTheKeepaliveHoldsThem()
    {
        using var d = new Device(new MatchSettings { whoIAm = 2 }, withPeer: true);
        Ready(d);
        Assert.Contains("fault_text: Serve Player 1", d.printed);
        Assert.True(d.peer.Printed("fault_text: Serve Player 1"));
        // The camera position is compared exactly, with no tolerance.
        Assert.Equal(new Vector3(0f, 17.14f, 44.34f), d.scene.cm.transform.position);

        // 4.5 seconds with no play must not set off the inactivity notice on either side.
        d.Run(4.5f);
        Assert.False(d.scene.OnlineInfo.activeInHierarchy);
        Assert.DoesNotContain("inactive", d.peer.printed);
    }

    [Fact]
    public void ServeMadeOnOneDeviceFliesOnTheOtherWithTheSameTargetAndTurn()
    {
        using var d = new Device(new MatchSettings { whoIAm = 2 }, withPeer: true);
        Ready(d);
        PeerServes(d);
        Assert.True(d.RunUntil(() => !d.scene.FIRST_STAGE, 3f));
        // The extra 0.04 seconds gives the flight time to start on this device before it is
        // compared.
        d.Run(0.04f);

        AssertNear(Logged(d.peer, "this target"), d.scene.Target);
        // False means player 2 is next to hit after player 1's serve.
        Assert.False(d.scene.Player1HittingTurn);
        Animator server = d.scene.PLAYER1.GetComponent<Animator>();
        Assert.True(server.GetBool("Click") && server.GetBool("Serve"));
        Assert.True(d.scene.rb.velocity.z > 20f);
    }

    [Fact]
    public void ReturnMadeOnOneDeviceFliesOnTheOtherWithTheSameTargetAndTurn()
    {
        using var d = new Device(withPeer: true);
        Ready(d);
        d.Serve(0.5f);
        d.peer.Do("swipe 640 200 600 500");
        Assert.True(d.RunUntil(() => d.peer.printed.Contains("dfdfdfd"), 2f));
        d.Run(0.04f);

        AssertNear(Logged(d.peer, "dfdfdfd"), d.scene.Target);
        Assert.True(d.scene.Player1HittingTurn && !d.scene.DIDANIMATED);
        Assert.Matches("Hit[12]", d.scene.PLAYER2.GetComponent<Animator>().playedState);
    }

    [Fact]
    public void MissedServeGivesBothDevicesTheSamePointAndTheAce()
    {
        using var d = new Device(withPeer: true);
        Ready(d);
        d.Serve(0.5f);
        Assert.True(d.RunUntil(() => d.gm.Player1CurrentPoint == 15, 4f));
        // Each side must show the same score: 15 for player 1 here, read from the peer's log.
        Assert.True(d.peer.Printed("player1point: 15"));
        Assert.Contains("howgood: LATE", d.printed);
        Assert.Equal(1, d.gm.p1acecount);
        Assert.Equal(0, d.gm.Player2CurrentPoint);
    }

    [Fact]
    public void ChatPhraseShowsOverTheSendersPlayerOnTheOtherDevice()
    {
        using var d = new Device(withPeer: true);
        Ready(d);
        d.Serve(0.5f);
        Assert.True(d.RunUntil(() => d.scene.messagepanel.activeInHierarchy, 4f));
        Assert.True(d.peer.Printed("phrase1Text: "));

        // The phrase shown in the first button of this device's panel is the one "chat 0" sends.
        string mine = d.scene.messagepanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
        d.Do("chat 0");
        Assert.True(d.peer.Printed("messageText: " + mine, 2f));

        string theirs = Regex.Match(d.peer.printed, "phrase1Text: (.*)").Groups[1].Value.TrimEnd();
        d.peer.Do("chat 1");
        Assert.True(d.RunUntil(() => d.printed.Contains("messageText: " + theirs), 2f));
        // The bubble's name comes from Instantiate adding "(Clone)".
        GameObject bubble = GameObject.Find("message(Clone)");
        Assert.True(bubble.transform.position.y > 360f);
    }

    [Theory]
    [InlineData(15, 1000, 50)]
    [InlineData(0, 500, 25)]
    public void SilentPeerLosesByInactivityOnce(int player1Point, int coins, int ranking)
    {
        using var d = new Device(withPeer: true);
        // These prefs are set after the Device made its own temporary prefs file, so they only
        // touch this test.
        PlayerPrefs.SetInt("whichbet", 3);
        PlayerPrefs.SetInt("mycoins", 100);
        PlayerPrefs.SetInt("mymmr", 1000);
        Ready(d);
        d.gm.Player1CurrentPoint = player1Point;
        d.peer.Quit();
        Assert.True(d.RunUntil(() => d.scene.OnlineInfo.activeInHierarchy, 5f));
        Assert.Contains("OnlineInfoText: player 2 have been inactive! YOU WON THIS MATCH!", d.printed);
        // The extra second gives a repeated award time to show, and the exact sums below would
        // then fail.
        d.Run(1f);
        Assert.Equal(100 + coins, PlayerPrefs.GetInt("mycoins"));
        Assert.Equal(1000 + ranking, PlayerPrefs.GetInt("mymmr"));
    }

    [Theory]
    [InlineData("swipe 640 200 640 500", 0.56f)]
    [InlineData("swipe 640 500 640 200", 0.1f)]
    public void PlayerTwosPerfectReturnLosesItsBonusOnlyWhenRushingTheNet(string swipe, float bonus)
    {
        using var d = new Device(new MatchSettings { whoIAm = 2, goal = 100f, strong = 0f }, null, true, "--goal", "0", "--strong", "0");
        Ready(d);
        PeerServes(d);
        Assert.True(d.RunUntil(() => !d.scene.FIRST_STAGE && !d.scene.Player1HittingTurn, 3f));
        Assert.True(d.RunUntil(() => d.scene.isReachedDestination, 1f));
        // The two swipes differ only in the direction of travel along y.
        d.Do(swipe);

        Assert.True(d.RunUntil(() => d.printed.Contains("howgood: PERFECT"), 1f));
        Assert.Equal(bonus, d.scene.BONUSTIME, 3);
    }

    [Theory]
    [InlineData(0.12f, "swipe 640 200 640 500", 1, "LATE")]
    [InlineData(-0.25f, "swipe 640 200 940 400", 1, "EARLY")]
    public void RallyBallIntoTheNetOrOutGivesBothDevicesTheSamePoint(float swingAfterPerfect, string swipe, int winner, string grade)
    {
        // A late return goes into the net and an early slanted one goes out: either way the point
        // goes to the other side.
        using var d = new Device(new MatchSettings { whoIAm = 2, goal = 0f, strong = 0f }, null, true, "--goal", "0", "--strong", "0");
        Ready(d);
        PeerServes(d);
        Assert.True(d.RunUntil(() => !d.scene.FIRST_STAGE && !d.scene.Player1HittingTurn, 3f));
        Assert.True(d.RunUntil(() => d.scene.isReachedDestination, 1f));
        // This stops one fixed step ahead of the offset from PERFECTTIME, because the swipe only
        // takes effect in the frame that follows, before Engine.Step.
        Assert.True(d.RunUntil(() => Time.time >= d.scene.PERFECTTIME + swingAfterPerfect - Engine.fixedStep, 1f));
        d.Do(swipe);

        Assert.True(d.RunUntil(() => d.printed.Contains("howgood: " + grade), 1f));
        Assert.True(d.RunUntil(() => (winner == 1 ? d.gm.Player1CurrentPoint : d.gm.Player2CurrentPoint) == 15, 5f));
        Assert.True(d.peer.Printed("player" + winner + "point: 15"));
    }
}
