/*
 * Builds one Device per test, optionally with MatchSettings and a callback that edits the
 * GameManager. The test then drives it with Run, RunUntil, Do, StartMatch or Serve and checks
 * scene fields, GameManager stats, PlayerPrefs and the printed text. Printed lines take the form
 * "label: value" and accumulate, so Contains also finds earlier values. Time.time and the shared
 * engine carry state between steps within a test.
 */
using UnityEngine;
using Xunit;

// What one device does alone, through the scene the start builds.
public class SceneTests
{
    [Fact]
    public void SceneStartShowsTheCourtSpeedsBarsAndNamesAndResetsTheStats()
    {
        // The preset stats are nonzero so the asserts can show that scene start zeroes them. Speed
        // 80 appears as a bar scaled 80 / 100 = 0.8.
        using var d = new Device(new MatchSettings { court = 2 }, gm => { gm.Player2_Speed = 80f; gm.p1acecount = 3; gm.p2pointwon = 2; });
        d.Run(1f);

        Assert.True(d.scene.c2.activeInHierarchy && !d.scene.c1.activeInHierarchy && !d.scene.c3.activeInHierarchy);
        Assert.Same(d.scene.c2, d.scene.c);
        Assert.Equal(10.5f, d.scene.Player1_Speed, 3);
        Assert.Equal(15f, d.scene.Player2_Speed, 3);
        Assert.Equal(0.8f, d.scene.p2speed.transform.localScale.x, 3);
        Assert.Contains("player1name: Player 1", d.printed);
        Assert.Contains("player2name: Player 2", d.printed);
        Assert.Equal(0, d.gm.p1acecount);
        Assert.Equal(0, d.gm.p2pointwon);
        Assert.Equal(new Vector3(100f, 0f, 0f), d.gm.Player1CurrentCharacter.transform.position);
        Assert.False(d.gm.Player1CurrentCharacter.transform.GetChild(2).gameObject.activeInHierarchy);
        Assert.True(d.gm.Player1CurrentCharacter.transform.GetChild(3).gameObject.activeInHierarchy);
        Assert.False(d.gm.Player2CurrentCharacter.transform.GetChild(3).gameObject.activeInHierarchy);
    }

    [Fact]
    public void DemoBouncesTheBallInTheServersHandFliesTheCameraAndPlaysTheCrowd()
    {
        using var d = new Device();
        d.Run(0.1f);
        Vector3 camera = d.scene.cm.transform.position;
        float lowest = 1f;
        int caught = 0;
        // The banner flag is set again before each of the 150 fixed steps, so every step must
        // clear it once more.
        for (int i = 0; i < 150; i++)
        {
            // A catch counts when the ball goes from non-kinematic to kinematic within one step.
            // Two catches mean at least two bounces back into the hand.
            bool falling = !d.scene.rb.isKinematic;
            AdmobMIRETRA.bannerShown = true;
            d.Run(Engine.fixedStep);
            Assert.False(AdmobMIRETRA.bannerShown);
            lowest = Mathf.Min(lowest, d.scene.BALL.transform.position.y);
            if (falling && d.scene.rb.isKinematic) caught++;
        }

        Assert.True(lowest < 0.2f);
        Assert.True(caught >= 2);
        // Over the run the camera must travel more than 20 units toward negative z.
        Assert.True(d.scene.cm.transform.position.z < camera.z - 20f);
        Assert.True(AudioManager.instance.CROWD.isPlaying);
        Assert.True(d.scene.canvas2.activeInHierarchy);
    }

    [Fact]
    public void ServeGradesTheSwipeAndFliesToTheServiceBoxAtTheSpeedShown()
    {
        using var d = new Device();
        d.StartMatch();
        Assert.Contains("fault_text: Serve Player 1", d.printed);
        d.Serve(0.5f);

        Assert.False(d.scene.FIRST_STAGE);
        Assert.Matches("howgood: (PERFECT|GOOD|NOT BAD)", d.printed);
        Vector3 target = d.scene.Target;
        // The target must fall inside player 1's service box: x from -3.6 to 0.1 and z from 0 to
        // 6.3.
        Assert.InRange(target.x, -3.6f, 0.1f);
        Assert.InRange(target.z, 0f, 6.3f);
        // This is the only serve so far, so the speed shown must equal the recorded fastest speed.
        Assert.Contains("SpeedText: " + d.gm.p1fastestspeed + " mph", d.printed);
        Assert.Equal(1, d.gm.p1firstservecount);
    }

    [Fact]
    public void LateSwipeIsATossFaultAndTheSecondOneADoubleFault()
    {
        using var d = new Device();
        d.StartMatch();
        d.Serve(0.9f);
        Assert.Contains("fault_text: Fault", d.printed);
        Assert.True(d.scene.INFO.gameObject.activeInHierarchy);
        // The 2.5 seconds let the fault notice expire and the serve return to its first stage
        // before the second try.
        d.Run(2.5f);
        Assert.Equal(1, d.scene.number_of_fail);
        Assert.True(d.scene.FIRST_STAGE && !d.scene.INFO.gameObject.activeInHierarchy);

        d.Serve(0.9f);
        Assert.Contains("fault_text: Double Fault", d.printed);
        Assert.Equal(2, d.scene.number_of_fail);
    }

    [Fact]
    public void EarlyServeOffTheCourtGetsALandingMarkerAtItsTarget()
    {
        // With goal 0 the early serve is expected to miss the court.
        using var d = new Device(new MatchSettings { goal = 0f });
        d.StartMatch();
        d.Serve(0.2f, "swipe 700 300 400 320");
        Assert.Contains("howgood: EARLY", d.printed);
        Assert.True(d.scene.OUT);

        var spot = new Vector3(d.scene.Target.x, 0.02f, d.scene.Target.z);
        // The marker is identified by its Shade tag and by lying exactly at the target, lifted to
        // y = 0.02.
        GameObject Marker() => System.Array.Find(GameObject.FindGameObjectsWithTag("Shade"), s => s.transform.position == spot);
        Assert.True(d.RunUntil(() => Marker() != null, 3f));
        // The marker must not appear until at least 0.05 seconds after the computed collision
        // time.
        Assert.True(Time.time >= d.scene.timeToCollide + 0.05f);
        GameObject marker = Marker();
        d.Run(0.55f);
        // The == comparison is Unity's, so a destroyed marker compares equal to null.
        Assert.True(marker == null);
    }

    [Fact]
    public void BoostSpendsEnergyOnPlayerOnesStatsOffline()
    {
        using var d = new Device(new MatchSettings { online = false });
        // Starting from 80, the two boosts leave 10 energy, so each costs 35.
        PlayerPrefs.SetInt("myenergy", 80);
        d.Run(0.1f);
        d.Do("boost 1");
        Assert.Equal(100f, d.gm.Player1_Speed_TMP);
        Assert.Equal(15f, d.scene.Player1_Speed);
        d.Do("boost 3");
        Assert.Equal(100f, d.gm.Player1_Strong_TMP);
        Assert.Equal(10, PlayerPrefs.GetInt("myenergy"));
        // The energy label is checked only after a further frame has run.
        d.Run(0.1f);
        Assert.Contains("energy: 10", d.printed);
    }

    [Fact]
    public void BoostIsRefusedWithoutEnoughEnergyOrOnline()
    {
        using (var offline = new Device(new MatchSettings { online = false }))
        {
            PlayerPrefs.SetInt("myenergy", 40);
            offline.Run(0.1f);
            offline.Do("boost 2");
            offline.Do("boost 1");
            offline.Do("boost 1");
            Assert.Equal(50f, offline.gm.Player1_Goal_TMP);
            Assert.Equal(20, PlayerPrefs.GetInt("myenergy"));
        }

        using var online = new Device();
        PlayerPrefs.SetInt("myenergy", 40);
        online.Run(0.1f);
        online.Do("boost 1");
        Assert.Equal(40, PlayerPrefs.GetInt("myenergy"));
    }

    [Fact]
    public void TauntShowsABubbleOverPlayerTwoForTwoAndAHalfSeconds()
    {
        using var d = new Device();
        d.Run(0.1f);
        // Retries up to 40 taunts, 3.1 seconds apart, and stops at the first printed messageText,
        // since one taunt is not relied on to show a message.
        for (int i = 0; i < 40 && !d.printed.Contains("messageText:"); i++)
        {
            d.Do("taunt");
            d.Run(3.1f);
        }
        Assert.Contains("messageText: ", d.printed);
        GameObject bubble = GameObject.Find("message(Clone)");
        Assert.NotNull(bubble);
        Assert.Same(d.scene.canvas1.transform, bubble.transform.parent);
        // After another 2.5 seconds the bubble clone must be gone.
        d.Run(2.5f);
        Assert.Null(GameObject.Find("message(Clone)"));
    }

    [Fact]
    public void LateServeGoesIntoTheNetDropsBackAndIsAFault()
    {
        // Goal 0 and strength 0 make the late serve head into the net.
        using var d = new Device(new MatchSettings { goal = 0f, strong = 0f });
        d.StartMatch();
        d.Serve(0.72f);
        Assert.Contains("howgood: LATE", d.printed);
        Assert.True(d.scene.gonnaToCollideWithNet && d.scene.FAILED);

        Assert.True(d.RunUntil(() => d.scene.didCollideWithNet, 2f));
        // After hitting the net the ball rebounds at about 2 units per second toward negative z.
        Assert.InRange(d.scene.rb.velocity.magnitude, 1.8f, 2.2f);
        Assert.True(d.scene.rb.velocity.z < 0f);
        Assert.Contains("fault_text: Fault", d.printed);
        d.Run(2.1f);
        Assert.True(d.scene.FIRST_STAGE);
        Assert.Equal(1, d.scene.number_of_fail);
    }

    [Fact]
    public void EarlyServeOutIsAFault()
    {
        using var d = new Device(new MatchSettings { goal = 0f });
        d.StartMatch();
        d.Serve(0.2f);
        Assert.Contains("howgood: EARLY", d.printed);
        Assert.True(d.scene.OUT && d.scene.FAILED);

        Assert.True(d.RunUntil(() => d.printed.Contains("fault_text: Fault"), 2f));
        // The fault must not be announced before 0.1667 seconds past PERFECTTIME.
        Assert.True(Time.time >= d.scene.PERFECTTIME + 0.1667f);
        d.Run(2.1f);
        Assert.True(d.scene.FIRST_STAGE);
        Assert.Equal(1, d.scene.number_of_fail);
    }

    [Fact]
    public void PlayerTwosEarlyServeIsGradedByItsOwnAimAndWalksOutOfTheServiceBox()
    {
        // Player 2 serves here, with its own goal at 0 while player 1's is 100. The grading must
        // therefore follow the server's aim.
        using var d = new Device(new MatchSettings { whoIAm = 2 }, gm => { gm.Player1Turn = false; gm.Player1_Goal = 100f; gm.Player2_Goal = 0f; });
        d.StartMatch();
        d.Serve(0.2f);
        Assert.Contains("howgood: EARLY", d.printed);
        Assert.True(d.scene.OUT && d.scene.FAILED);
        Vector3 target = d.scene.Target;
        // The target must lie outside player 2's service box: x from -0.17 to 3.95 and z from -6.8
        // to 0.
        Assert.False(target.x >= -0.17f && target.x <= 3.95f && target.z >= -6.8f && target.z <= 0f);
    }

    /// <summary>
    /// At speed 50 with a central swipe, the receiver arrives and takes a ready pose. At speed 0
    /// with a wide swipe, it does not arrive and stretches instead.
    /// </summary>
    [Theory]
    [InlineData(50f, "swipe 640 200 700 500", "Ready1|Ready2")]
    [InlineData(0f, "swipe 640 200 900 260", "return123")]
    public void ReceiverRunsToItsSpotAndTakesAReadyPoseOrStretches(float speed, string swipe, string pose)
    {
        using var d = new Device(null, gm => gm.Player2_Speed = speed);
        d.StartMatch();
        d.Serve(0.5f, swipe);
        d.Run(0.5f);

        // The state name is matched whole, so "Ready1|Ready2" accepts either name and nothing
        // longer.
        Assert.Matches("^(" + pose + ")$", d.scene.PLAYER2.GetComponent<Animator>().playedState);
        Assert.Equal(speed > 0f, d.scene.isReachedDestination);
        // In both cases player 1 must end within 0.05 of its own destination.
        Assert.InRange(Vector3.Distance(d.scene.PLAYER1.transform.position, d.scene.PLAYER1DESTINATION), 0f, 0.05f);
    }

    [Fact]
    public void TutorialPromptsAtReadyHidesAtTheTossAndRatesTheFirstServeGood()
    {
        using var d = new Device(null, gm => PlayerPrefs.SetInt("howtoplay", 1));
        d.Run(0.1f);
        // Calls ready() directly instead of StartMatch. While the tutorial shows, the usual "Serve
        // Player 1" prompt must not be printed.
        d.scene.ready();
        d.Run(0.5f);
        Assert.True(d.scene.howtoplaytext.gameObject.activeInHierarchy && d.scene.howtoplayimage.gameObject.activeInHierarchy);
        Assert.DoesNotContain("Serve Player 1", d.printed);

        d.Do("tap 640 300");
        d.Run(0.1f);
        Assert.False(d.scene.howtoplaytext.gameObject.activeInHierarchy || d.scene.howtoplayimage.gameObject.activeInHierarchy);
        d.Run(1.5f);
        d.Do("swipe 640 200 700 500");
        d.Run(0.4f);
        // The tutorial's first serve lands on the fixed target (-1.4, 0.1, 5.8) and is rated GOOD.
        Assert.Equal(new Vector3(-1.4f, 0.1f, 5.8f), d.scene.Target);
        Assert.Contains("howgood: GOOD", d.printed);
    }

    [Fact]
    public void SmoothLookAtCachesItsTransformAndMovesNothing()
    {
        // Uses no Device: a bare engine with a single SmoothLookAt component, stepped 25 times.
        Engine.Reset();
        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(1f, 2f, 3f);
        SmoothLookAt look = camera.AddComponent<SmoothLookAt>();
        look.target = new GameObject("Target").transform;
        for (int i = 0; i < 25; i++) Engine.Step();

        // The cached transform is private, so it is read through reflection.
        var cached = typeof(SmoothLookAt).GetField("_myTransform", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.Same(camera.transform, cached.GetValue(look));
        // Position and rotation stay unchanged even with a target set.
        Assert.Equal(new Vector3(1f, 2f, 3f), camera.transform.position);
        Assert.Equal(Quaternion.identity, camera.transform.rotation);
    }
}
