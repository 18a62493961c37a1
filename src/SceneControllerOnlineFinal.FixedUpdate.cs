/*
 * Runs each physics step of an online two-player tennis match and drives it as a state machine
 * over fields shared across steps. First it checks for an inactive opponent and, once only, adds
 * coins and rating to PlayerPrefs. Then it stops for a finished match, rebuilds players, ball and
 * collision rules when GAMEMANAGER.NewPoint is raised, and plays an idle ball bounce in demo or
 * score screens. After that a series of guarded branches settles a missed ball, a serve fault, a
 * net ball or an out ball, each ending the step with a return. Only then does it run the serve
 * stage (FIRST_STAGE) or the rally stage. In those stages, input is read on the client whose
 * WhoIAm matches the player to act; that client computes the shot and reports it through interf,
 * using an Rpc method on the server and a Cmd method elsewhere.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;  
using System;
using UnityEngine.Analytics;
using UnityEngine.Networking;

public partial class SceneControllerOnlineFinal : MonoBehaviour
{
        /// <summary>
        /// Unity calls this once per physics step, and inside it Time.deltaTime returns the fixed
        /// step length, so per-step movement below advances by speed times that step. Stages
        /// communicate only through fields. For example, PERFECTTIME is the moment the receiver
        /// should strike, Player1HittingTurn names who must hit next, and FAILED, OUT,
        /// gonnaToCollideWithNet and didCollideWithNet select which end-of-point branch takes over.
        /// Because every end-of-point branch returns, at most one of them acts per step and the
        /// serve and rally code never runs for a point already decided.
        /// </summary>
        void FixedUpdate()
        {
                // && binds tighter than ||, so this reads as "not demo and 4 s since
                // timedidupdate" or "demo and 20 s since timedidupdate". Nothing in this block
                // returns. Once the timeout holds, the block runs on every later step and the rest
                // of the method still runs after it. Only the didupdrop flag keeps the payout from
                // repeating.
                if (!isDemo && Time.time - timedidupdate >= 4 || isDemo && Time.time - timedidupdate >= 20)
                {
                        // canvas2 is hidden and OnlineInfo is shown. The message below is written
                        // into the Text on OnlineInfo's first child, so that child must carry a
                        // Text component.
                        canvas2.gameObject.SetActive(false);
                        OnlineInfo.gameObject.SetActive(true);
                        // The local player picks the message and the comparison. WhoIAm 1 reports
                        // player 2 as inactive, and any other WhoIAm value takes the mirrored
                        // branch below. Both branches need didupdrop to be false, so the reward is
                        // granted on the first timeout step only.
                        if (GAMEMANAGER.WhoIAm == 1 && !didupdrop)
                        {
                                // The text is assigned every time this branch runs, but the branch
                                // runs only while didupdrop is false, so in practice it is written
                                // once.
                                OnlineInfo.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text =
                                        "player 2 have been inactive! YOU WON THIS MATCH!";
                                // Player 1 counts as ahead with more games, or with equal games
                                // and more points in the current game. Example: 3–3 in games with
                                // points 30 to 15 takes the larger payout. 3–3 with 15 to 15, or
                                // any deficit in games, takes the smaller payout in the else
                                // branch.
                                if (GAMEMANAGER.Player1NumberCurrentWonGames >
                                    GAMEMANAGER
                                            .Player2NumberCurrentWonGames || (GAMEMANAGER.Player1NumberCurrentWonGames ==
                                        GAMEMANAGER.Player2NumberCurrentWonGames && GAMEMANAGER.Player1CurrentPoint >
                                        GAMEMANAGER.Player2CurrentPoint))
                                {
                                        // whichbet is read from PlayerPrefs, and its values 1 to 7
                                        // select the sum added to mycoins. A missing key reads as
                                        // 0 and matches no case, as does any value outside 1..7.
                                        // In that case no coins are added, while the rating change
                                        // below still happens.
                                        int whichbet = PlayerPrefs.GetInt("whichbet");
                                        switch (whichbet)
                                        {
                                                // Each case reads mycoins, adds a fixed sum and
                                                // writes it back in one expression. Being ahead pays
                                                // exactly twice what the behind branch pays for the
                                                // same bet. Example: bet 3 adds 1000 here and 500 in
                                                // the else branch.
                                                case 1:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 200);
                                                        break;
                                                case 2:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 600);
                                                        break;
                                                case 3:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 1000);
                                                        break;
                                                case 4:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 2000);
                                                        break;
                                                case 5:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 20000);
                                                        break;
                                                case 6:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 200000);
                                                        break;
                                                case 7:
                                                        // The largest case adds 2,000,000. PlayerPrefs
                                                        // stores ints and C# int addition is unchecked by
                                                        // default, so a total pushed past int.MaxValue
                                                        // (about 2.1 billion) would wrap to a negative
                                                        // number.
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 2000000);
                                                        break;
                                        }

                                        // Rating goes up by 50 when player 1 is ahead and by 25 in
                                        // the behind branch. Example: mymmr 1200 becomes 1250
                                        // here, or 1225 in the other branch.
                                        int mmr = PlayerPrefs.GetInt("mymmr");
                                        mmr += 50;
                                        PlayerPrefs.SetInt("mymmr", mmr);
                                        // didupdrop is set inside each payout branch and again
                                        // after the branches. Any one of these assignments closes
                                        // both payout paths for every later step of this scene.
                                        didupdrop = true;
                                }
                                else
                                {
                                        // Behind or level: each bet pays half the ahead amount.
                                        // Example: bet 1 adds 100 instead of 200, and bet 7 adds
                                        // 1,000,000 instead of 2,000,000.
                                        int whichbet = PlayerPrefs.GetInt("whichbet");
                                        switch (whichbet)
                                        {
                                                case 1:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 100);
                                                        break;
                                                case 2:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 300);
                                                        break;
                                                case 3:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 500);
                                                        break;
                                                case 4:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 1000);
                                                        break;
                                                case 5:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 10000);
                                                        break;
                                                case 6:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 100000);
                                                        break;
                                                case 7:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 1000000);
                                                        break;
                                        }

                                        // The smaller rating gain, 25, goes with the smaller coin
                                        // payout. Example: mymmr 900 becomes 925.
                                        int mmr = PlayerPrefs.GetInt("mymmr");
                                        mmr += 25;
                                        PlayerPrefs.SetInt("mymmr", mmr);
                                        didupdrop = true;
                                }
                        }
                        else if (!didupdrop)
                        {
                                // The message names player 1 as the inactive side, because this
                                // branch runs on the client that is not player 1.
                                OnlineInfo.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text =
                                        "player 1 have been inactive! YOU WON THIS MATCH!";
                                // Player 2 counts as ahead with more games, or with equal games
                                // and more points. Equal games with equal points fall to the
                                // smaller payout, just as in player 1's branch.
                                if (GAMEMANAGER.Player2NumberCurrentWonGames >
                                    GAMEMANAGER
                                            .Player1NumberCurrentWonGames || (GAMEMANAGER.Player1NumberCurrentWonGames ==
                                        GAMEMANAGER.Player2NumberCurrentWonGames && GAMEMANAGER.Player1CurrentPoint <
                                        GAMEMANAGER.Player2CurrentPoint))
                                {
                                        // Same bet table as the player 1 ahead case, from 200 for
                                        // bet 1 up to 2,000,000 for bet 7.
                                        int whichbet = PlayerPrefs.GetInt("whichbet");
                                        switch (whichbet)
                                        {
                                                case 1:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 200);
                                                        break;
                                                case 2:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 600);
                                                        break;
                                                case 3:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 1000);
                                                        break;
                                                case 4:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 2000);
                                                        break;
                                                case 5:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 20000);
                                                        break;
                                                case 6:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 200000);
                                                        break;
                                                case 7:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 2000000);
                                                        break;
                                        }

                                        // Here didupdrop is set before the rating update. Both
                                        // statements run in the same step with nothing in between
                                        // that reads the flag, so the order does not change the
                                        // result.
                                        didupdrop = true;
                                        int mmr = PlayerPrefs.GetInt("mymmr");
                                        mmr += 50;
                                        PlayerPrefs.SetInt("mymmr", mmr);
                                }
                                else
                                {
                                        // Behind or level for player 2: half payouts, from 100 for
                                        // bet 1 to 1,000,000 for bet 7.
                                        int whichbet = PlayerPrefs.GetInt("whichbet");
                                        switch (whichbet)
                                        {
                                                case 1:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 100);
                                                        break;
                                                case 2:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 300);
                                                        break;
                                                case 3:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 500);
                                                        break;
                                                case 4:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 1000);
                                                        break;
                                                case 5:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 10000);
                                                        break;
                                                case 6:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 100000);
                                                        break;
                                                case 7:
                                                        PlayerPrefs.SetInt("mycoins",
                                                                PlayerPrefs.GetInt("mycoins") + 1000000);
                                                        break;
                                        }

                                        // The rating gain is 25 in the smaller-payout case for
                                        // player 2 as well.
                                        int mmr = PlayerPrefs.GetInt("mymmr");
                                        mmr += 25;
                                        PlayerPrefs.SetInt("mymmr", mmr);
                                        didupdrop = true;
                                }
                        }

                        // This assignment runs however the branches above went, including when
                        // WhoIAm is 1 and the payout had already happened. It keeps both payout
                        // branches closed from here on.
                        didupdrop = true;
                }

                // The match counts as over once either game count equals reachToWin, or once
                // displayscore2 is set. From then on the step ends here: no new-point reset, no
                // idle bounce and no floor bounce run, so a ball in flight keeps whatever the
                // physics engine does with it.
                if (GAMEMANAGER.displayscore2 || GAMEMANAGER.reachToWin == GAMEMANAGER.Player1NumberCurrentWonGames ||
                    GAMEMANAGER.reachToWin == GAMEMANAGER.Player2NumberCurrentWonGames)
                {
                        return;
                }

                // The last tutorial phase (10) closes one second after thowtoplay. The tutorial
                // flag is cleared in memory and stored as 0 under "howtoplay", a new point is
                // requested, and the tutorial panel is shown. Setting Time.timeScale to 0 stops
                // Time.time and stops Unity from calling FixedUpdate until something restores the
                // scale.
                if (howtoplay && phasehowtoplay == 10 && Time.time - thowtoplay >= 1)
                {
                        howtoplay = false;
                        PlayerPrefs.SetInt("howtoplay", 0);
                        // NewPoint is raised before the reset check that follows, so the court is
                        // rebuilt in this same step, before time stops.
                        GAMEMANAGER.NewPoint = true;
                        Time.timeScale = 0f;
                        panelhowtoplay.gameObject.SetActive(true);
                        howtoplaytext.gameObject.SetActive(false);
                }

                // New-point reset. In this method NewPoint is raised by the serve-fault timer, the
                // four-second toss timeout and the tutorial ending, and it is cleared partway
                // through this block. So each request rebuilds the court exactly once.
                if (GAMEMANAGER.NewPoint)
                {
                        // did1 to did4 make sure each win message goes through interf only once
                        // per point. Clearing them re-arms those messages for the coming point.
                        did1 = did2 = did3 = did4 = false;
                        // Both net-rushing toggles are turned off, so both players start each
                        // point with baseline recovery positions.
                        Player1NetRushing.isOn = false;
                        Player2NetRushing.isOn = false;
                        // Random.Range with int arguments excludes the upper bound, so timeOnline
                        // gets a whole number from 1 to 6.
                        timeOnline = UnityEngine.Random.Range(1, 7);
                        messagepanel.gameObject.SetActive(false);
                        INFO.gameObject.SetActive(false);
                        // Player1HittingTurn is true when player 1 must strike next. At the start
                        // of a point that is the server, so it copies Player1Turn, and it flips
                        // after every serve and return below.
                        Player1HittingTurn = GAMEMANAGER.Player1Turn;
                        // faultRemember is true when this reset follows a single serve fault,
                        // meaning the coming serve is a second serve. In that case speeds, stat
                        // bars and scoreboard texts are left untouched and only the court is
                        // rebuilt.
                        if (!faultRemember)
                        {
                                // Speed maps the stat onto 3 to 18 units per second, with the stat
                                // capped at 100. Example: stat 50 gives 3 + 0.5 × 15 = 10.5, stat
                                // 120 gives 3 + 1 × 15 = 18, and stat 0 gives 3.
                                Player1_Speed = 3f + Mathf.Min(1f, GAMEMANAGER.Player1_Speed / 100f) * 15f;
                                if (howtoplay)
                                {
                                        // In the tutorial the opponent always runs at 15, so the
                                        // scripted rally does not depend on player 2's stat.
                                        Player2_Speed = 15f;
                                }
                                else
                                {
                                        Player2_Speed = 3f + Mathf.Min(1f, GAMEMANAGER.Player2_Speed / 100f) * 15f;
                                }

                                // Player 1's stats are copied into the _TMP fields, and the three
                                // bars below are scaled from these copies.
                                GAMEMANAGER.Player1_Speed_TMP = GAMEMANAGER.Player1_Speed;
                                GAMEMANAGER.Player1_Goal_TMP = GAMEMANAGER.Player1_Goal;
                                GAMEMANAGER.Player1_Strong_TMP = GAMEMANAGER.Player1_Strong;

                                // Each bar's x scale is the stat divided by 100 and capped at 1.
                                // Example: Goal 75 shows a bar at 0.75 width, and any value of 100
                                // or more shows it full.
                                p1speed.transform.localScale =
                                        new Vector3(Mathf.Min(1f, GAMEMANAGER.Player1_Speed_TMP / 100f), 1f, 1f);
                                p1goal.transform.localScale =
                                        new Vector3(Mathf.Min(1f, GAMEMANAGER.Player1_Goal_TMP / 100f), 1f, 1f);
                                p1strong.transform.localScale =
                                        new Vector3(Mathf.Min(1f, GAMEMANAGER.Player1_Strong_TMP / 100f), 1f, 1f);
                                // Sets, games and current points for both players are written as
                                // plain numbers, and the line after this block replaces one of
                                // them with a letter.
                                player1set.text = GAMEMANAGER.Player1CurrentWonSets.ToString();
                                player2set.text = GAMEMANAGER.Player2CurrentWonSets.ToString();
                                player1game.text = GAMEMANAGER.Player1NumberCurrentWonGames.ToString();
                                player2game.text = GAMEMANAGER.Player2NumberCurrentWonGames.ToString();
                                player1point.text = GAMEMANAGER.Player1CurrentPoint.ToString();
                                player2point.text = GAMEMANAGER.Player2CurrentPoint.ToString();
                        }

                        // A point value of 50 is shown as "A". This check sits outside the
                        // faultRemember block, so it also applies on a second serve to whatever
                        // text is already on the board.
                        if (player1point.text == "50")
                        {
                                player1point.text = "A";
                        }

                        if (player2point.text == "50")
                        {
                                player2point.text = "A";
                        }

                        // Every child of AudienceController is switched off, and then those named
                        // exactly "audience" are switched back on. Only those stay active at the
                        // start of the point.
                        audience = false;
                        foreach (Transform item in AudienceController.transform)
                        {
                                item.gameObject.SetActive(false);
                                if (item.name == "audience")
                                {
                                        item.gameObject.SetActive(true);
                                }
                        }

                        // The end-of-game or end-of-match display is hidden for the new point.
                        endgameormatch.gameObject.SetActive(false);

                        // The SpeedBoard's x scale goes to 0, collapsing it until a serve sets its
                        // time.
                        SpeedBoard.transform.localScale = new Vector3(0, 1, 1);
                        // Objects from the previous point are destroyed before new ones are
                        // created. Unity carries out Destroy after the current update loop, so the
                        // old and new objects briefly exist side by side, but the fields point
                        // only at the new ones.
                        if (PLAYER1 != null)
                        {
                                Destroy(PLAYER1);
                        }

                        if (PLAYER2 != null)
                        {
                                Destroy(PLAYER2);
                        }

                        if (BALL != null)
                        {
                                Destroy(BALL);
                        }

                        // New characters are created at the origin and moved into place further
                        // down. Only their root objects are put on layer 3, which several
                        // IgnoreLayerCollision pairs below refer to.
                        PLAYER1 =
                                Instantiate(GAMEMANAGER.Player1CurrentCharacter, new Vector3(0, 0, 0),
                                        Quaternion.identity);
                        PLAYER1.layer = 3;
                        PLAYER2 =
                                Instantiate(GAMEMANAGER.Player2CurrentCharacter, new Vector3(0, 0, 0),
                                        Quaternion.identity);
                        PLAYER2.layer = 3;
                        // Quaternion.Lerp with t = 1 returns the second rotation, so this simply
                        // turns player 2 to face −z, toward player 1's half.
                        Quaternion rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
                        PLAYER2.transform.rotation = Quaternion.Lerp(PLAYER2.transform.rotation, rotation, 1f);

                        BALL = Instantiate(GAMEMANAGER.Ball, new Vector3(0, 0, 0), Quaternion.identity);
                        // rb is looked up again on the new ball each point. All velocity and
                        // kinematic changes below go through it.
                        rb = BALL.GetComponent<Rigidbody>();
                        // Shot state from the last point is cleared. PERFECTTIME −1 means no
                        // strike time is pending, and the missed-ball check requires a different
                        // value. ANIMATEDWON true arms the one-time celebration. didAdjustBall
                        // true keeps the near-net height correction idle until a shot clears it.
                        computerNetRushing = false;
                        PERFECTTIME = -1f;
                        ANIMATEDWON = ANIMATEDLOST = true;
                        didAdjustBall = true;
                        didCollideWithNet = false;
                        case3 = false;
                        // time_detect_out_or_fail −1 disables the two-second serve-fault timer,
                        // which requires any other value. OUT and gonnaToCollideWithNet start
                        // false, so the ball is treated as live.
                        time_detect_out_or_fail = -1;
                        OUT = gonnaToCollideWithNet = false;
                        // number_of_fail counts serve faults within this point. A second serve
                        // starts at 1, so one more fault reaches 2, the double-fault count.
                        number_of_fail = 0;

                        if (faultRemember)
                        {
                                number_of_fail = 1;
                        }

                        // who is set to 1 when player 1 serves and to 0 when player 2 serves.
                        if (GAMEMANAGER.Player1Turn)
                        {
                                who.value = 1f;
                        }
                        else
                        {
                                who.value = 0f;
                        }

                        // NewPoint is cleared only after the new objects exist and the flags above
                        // are reset, so the next step does not repeat the reset. H1 gets a
                        // starting value that every shot below overwrites.
                        GAMEMANAGER.NewPoint = false;
                        H1 = 0.9f;
                        PERFECTTIME = -1f;
                        // TIMEATCLICK starts at the reset time, and isReachedDestination, CLICKED
                        // and DONE start false, so no receiver is treated as in place or already
                        // struck.
                        TIMEATCLICK = Time.time;
                        isReachedDestination = false;
                        CLICKED = false;
                        DONE = false;

                        // Serve layout. Outside the tutorial, or in demo mode, positions depend on
                        // who serves and on STANDINRIGHT. A non-demo tutorial always uses the
                        // layout of player 1 serving with STANDINRIGHT.
                        if (isDemo || !howtoplay)
                        {
                                if (GAMEMANAGER.Player1Turn)
                                {
                                        // The server stands at its baseline (z −12.16 for player
                                        // 1) and the receiver stands diagonally across at z 12.5
                                        // with the opposite sign of x. The ball starts 0.851 above
                                        // the ground just in front of the server. Its position is
                                        // kept in default_position for the toss and the idle
                                        // bounce.
                                        if (GAMEMANAGER.STANDINRIGHT)
                                        {
                                                PLAYER1.transform.position = new Vector3(0.75f, 0, -12.16f);
                                                PLAYER2.transform.position = new Vector3(-3.1f, 0, 12.5f);
                                                PLAYER2.GetComponent<Animator>().SetBool("Idle", true);
                                                BALL.transform.position = new Vector3(1f, 0.851f, -11.435f);
                                                default_position = BALL.transform.position;
                                        }
                                        else
                                        {
                                                PLAYER1.transform.position = new Vector3(-1f, 0, -12.16f);
                                                PLAYER2.transform.position = new Vector3(3.1f, 0, 12.5f);
                                                PLAYER2.GetComponent<Animator>().SetBool("Idle", true);
                                                BALL.transform.position = new Vector3(-0.745f, 0.851f, -11.435f);
                                                default_position = BALL.transform.position;
                                        }

                                        // A kinematic ball holds still until the idle bounce in
                                        // the serve stage releases it 0.637 s later.
                                        rb.isKinematic = true;
                                }
                                else
                                {
                                        // Player 2 serving: every position is the player 1 layout
                                        // mirrored through the origin (x and z negated). The idle
                                        // animation goes to player 1 as receiver.
                                        if (GAMEMANAGER.STANDINRIGHT)
                                        {
                                                PLAYER1.transform.position = new Vector3(3.1f, 0, -12.5f);
                                                PLAYER2.transform.position = new Vector3(-0.75f, 0, 12.16f);
                                                BALL.transform.position = new Vector3(-1f, 0.851f, 11.435f);
                                                PLAYER1.GetComponent<Animator>().SetBool("Idle", true);
                                                default_position = BALL.transform.position;
                                        }
                                        else
                                        {
                                                PLAYER1.transform.position = new Vector3(-3.1f, 0, -12.5f);
                                                PLAYER2.transform.position = new Vector3(1f, 0, 12.16f);
                                                BALL.transform.position = new Vector3(0.745f, 0.851f, 11.435f);
                                                PLAYER1.GetComponent<Animator>().SetBool("Idle", true);
                                                default_position = BALL.transform.position;
                                        }

                                        rb.isKinematic = true;
                                }

                                // Player1HittingTurn is copied again after positioning and holds
                                // the same value as set at the start of the reset.
                                Player1HittingTurn = GAMEMANAGER.Player1Turn;
                        }
                        else
                        {
                                // Tutorial layout: identical coordinates to player 1 serving from
                                // the STANDINRIGHT side, whoever Player1Turn names.
                                PLAYER1.transform.position = new Vector3(0.75f, 0, -12.16f);
                                PLAYER2.transform.position = new Vector3(-3.1f, 0, 12.5f);
                                PLAYER2.GetComponent<Animator>().SetBool("Idle", true);
                                BALL.transform.position = new Vector3(1f, 0.851f, -11.435f);
                                default_position = BALL.transform.position;
                                Player1HittingTurn = GAMEMANAGER.Player1Turn;
                        }

                        // atbeginingstage and its timestamp drive the repeated idle bounce of the
                        // serve stage until the first tap clears atbeginingstage.
                        atbeginingstage = true;
                        timeatbeginingstage = Time.time;

                        // Serve input runs through four flags. click_toss is set by the first tap,
                        // toss_ended once that touch lifts, and click_swipe once the swipe begins.
                        // FIRST_STAGE stays true until a serve passes the height test.
                        click_toss = false;
                        click_swipe = false;
                        FIRST_STAGE = true;
                        toss_ended = false;
                        FAILED = false;
                        // BEGIN_VELOCITY, count_begining_stages, timetest and a1 start each point
                        // at zero.
                        BEGIN_VELOCITY = Vector3.zero;
                        count_begining_stages = 0;
                        timetest = 0f;
                        a1 = Vector3.zero;
                        // These collision settings are global to the physics engine, not per
                        // object. Repeating them each point is harmless and they also affect any
                        // other object on the same layers. Layer 0 is made to ignore every layer
                        // listed here.
                        Physics.IgnoreLayerCollision(0, 9);
                        Physics.IgnoreLayerCollision(0, 10);
                        Physics.IgnoreLayerCollision(0, 11);
                        Physics.IgnoreLayerCollision(0, 16);
                        Physics.IgnoreLayerCollision(0, 12);
                        Physics.IgnoreLayerCollision(0, 3);
                        Physics.IgnoreLayerCollision(0, 15);
                        Physics.IgnoreLayerCollision(0, 17);
                        Physics.IgnoreLayerCollision(0, 18);
                        Physics.IgnoreLayerCollision(0, 14);
                        // Each pair that involves layer 3 stops that layer from touching the
                        // characters' root objects, which were put on layer 3 above. Pairs that
                        // involve 15 are set the same way for every one of these layers.
                        Physics.IgnoreLayerCollision(10, 3);
                        Physics.IgnoreLayerCollision(10, 15);
                        Physics.IgnoreLayerCollision(11, 3);
                        Physics.IgnoreLayerCollision(16, 3);
                        Physics.IgnoreLayerCollision(11, 15);
                        Physics.IgnoreLayerCollision(16, 15);
                        Physics.IgnoreLayerCollision(9, 3);
                        Physics.IgnoreLayerCollision(9, 15);
                        Physics.IgnoreLayerCollision(12, 3);
                        Physics.IgnoreLayerCollision(12, 15);
                        Physics.IgnoreLayerCollision(13, 3);
                        Physics.IgnoreLayerCollision(13, 15);
                        Physics.IgnoreLayerCollision(14, 3);
                        Physics.IgnoreLayerCollision(14, 15);
                        // Layers 13 and 14 are also cut off from layer 0, on top of the layer 0
                        // pairs listed above.
                        Physics.IgnoreLayerCollision(13, 0);
                        Physics.IgnoreLayerCollision(14, 0);
                        Physics.IgnoreLayerCollision(17, 3);
                        Physics.IgnoreLayerCollision(18, 3);
                        // t1 marks the start of the point. The serve tap below is accepted only
                        // 0.3 s after it.
                        t1 = Time.time;
                        FAILED = false;
                        // Demo mode marks the crowd as active, swaps music for crowd sound, shows
                        // canvas2, puts the server in "Prepare" and the receiver in "Idle", and
                        // sets up a camera move.
                        if (isDemo)
                        {
                                audience = true;
                                AudioManager.instance.MUSIC.Stop();
                                AudioManager.instance.CROWD.Play();
                                canvas2.SetActive(true);
                                if (GAMEMANAGER.Player1Turn)
                                {
                                        PLAYER1.GetComponent<Animator>().Play("Prepare");
                                        PLAYER2.GetComponent<Animator>().Play("Idle");
                                }
                                else
                                {
                                        PLAYER2.GetComponent<Animator>().Play("Prepare");
                                        PLAYER1.GetComponent<Animator>().Play("Idle");
                                }

                                timeatbeginingstage = Time.time;
                                // cm is placed behind player 1's baseline and turned toward the
                                // court centre. Its CameraMotor then receives that start position,
                                // a look point, a transition of 0, a 10-second duration and an
                                // offset.
                                cm.transform.position = new Vector3(0.00f, 2f, -21.70f);
                                cm.transform.LookAt(Vector3.zero);
                                cm.GetComponent<CameraMotor>().Begin = cm.transform.position;
                                cm.GetComponent<CameraMotor>().lookAt = new Vector3(0f, 4f, 0.9f);
                                cm.GetComponent<CameraMotor>().transition = 0f;
                                cm.GetComponent<CameraMotor>().animationDuration = 10f;
                                cm.GetComponent<CameraMotor>().Offset = new Vector3(0f, 25.18f, -85.44f);
                        }
                }
                
                // Idle bounce for demo and score screens. The ball is held for 0.637 s and then
                // dropped at 3.5 units per second. The floor bounce below sends it back up, and
                // when it climbs to 0.851 again it is frozen at default_position and the timer
                // restarts.
                if (isDemo || GAMEMANAGER.displayscore)
                {
                        // rb is read here before the BALL null check further down, so this block
                        // relies on a ball having been created by an earlier reset.
                        if (rb.isKinematic && Time.time - timeatbeginingstage >= 0.637)
                        {
                                rb.isKinematic = false;
                                // The downward start speed makes the ball meet the floor quickly.
                                // Each floor contact keeps only 0.75 of the vertical speed.
                                rb.velocity = new Vector3(0, -3.5f, 0);
                        }
                        else if (!rb.isKinematic)
                        {
                                // In the step that releases the ball, the else-if is skipped. By
                                // the next step the ball has already moved below 0.851, so it is
                                // not caught here at the release height and is frozen only after
                                // it comes back up.
                                if (BALL.transform.position.y >= 0.851)
                                {
                                        rb.isKinematic = true;
                                        // The position is first reset to default_position and then
                                        // its y is forced to 0.851. This removes any drift in x or
                                        // z and any overshoot in y from the last physics step.
                                        BALL.transform.position = default_position;
                                        BALL.transform.position = new Vector3(
                                                BALL.transform.position.x,
                                                0.851f,
                                                BALL.transform.position.z
                                        );
                                        // Restarting the timer makes each bounce cycle begin with
                                        // another 0.637 s hold.
                                        timeatbeginingstage = Time.time;
                                }
                        }
                }

                // A Shade marker appears once per shot, 0.05 s after the predicted landing time
                // timeToCollide. It is skipped for a ball headed into the net and while any
                // Shade-tagged object still exists. hitted is set when a shot is launched and
                // cleared here.
                if (Time.time >= timeToCollide + 0.05f && !gonnaToCollideWithNet && hitted &&
                    GameObject.FindGameObjectWithTag("Shade") == null)
                {
                        // Clearing hitted first means a shot that already produced its marker
                        // cannot produce a second one on a later step.
                        hitted = false;
                        // The marker sits at Target's x and z, just above the ground at 0.02.
                        // Quaternion.Euler(Vector3.up) is a one-degree turn about y.
                        GameObject item = Instantiate(Shade,
                                new Vector3(Target.x, 0.02f, Target.z),
                                Quaternion.Euler(Vector3.up));
                        // The marker removes itself after 0.5 s, which frees the tag check for the
                        // next shot.
                        Destroy(item, 0.5f);
                }

                // Everything below reads BALL or its position, so the step ends here when there is
                // no ball object.
                if (BALL == null)
                {
                        return;
                }

                // Floor bounce done by hand. Below y = 0, the vertical velocity is reversed and
                // scaled by 0.75, and the ball is mirrored above the floor. Example: vy −4 becomes
                // +3, and y −0.02 becomes +0.02. The shot predictions below use the same 0.75
                // factor.
                if (BALL.transform.position.y <= 0f)
                {
                        rb.velocity = new Vector3(rb.velocity.x, rb.velocity.y * -1f * 0.75f,
                                rb.velocity.z);
                        BALL.transform.position = new Vector3(BALL.transform.position.x,
                                BALL.transform.position.y * -1f, BALL.transform.position.z);
                }

                // Demo and score-screen steps end here, since the idle bounce and the floor bounce
                // above are all they need.
                if (isDemo || GAMEMANAGER.displayscore)
                {
                        return;
                }

                // Tutorial phase 4 pauses play at thowtoplay. Hint text and images appear, both
                // animators stop (speed 0), the ball's velocity is parked in Target and the ball
                // becomes kinematic. The phase moves to 5, and the first touch accepted in the
                // rally input branch resumes play.
                if (howtoplay && phasehowtoplay == 4 && Time.time >= thowtoplay)
                {
                        howtoplaytext.gameObject.SetActive(true);
                        howtoplayimage2.gameObject.SetActive(true);
                        howtoplayimage.gameObject.SetActive(true);
                        // The second hint image is tilted 75° about z and shifted 30 units right.
                        // The first image's imagemoving component is given type 5.
                        howtoplayimage2.transform.rotation = Quaternion.Euler(new Vector3(-5f, 0, 75f));
                        howtoplayimage2.transform.position = new Vector3(howtoplayimage2.transform.position.x + 30f,
                                howtoplayimage2.transform.position.y, howtoplayimage2.transform.position.z);
                        howtoplayimage.GetComponent<imagemoving>().type = 5;
                        howtoplaytext.text = "Type 1 of return: SWIPE FORWARD THE DIRECTION TO HIT THE BALL";
                        phasehowtoplay = 5;
                        thowtoplay = Time.time;
                        PLAYER1.GetComponent<Animator>().speed = 0;
                        PLAYER2.GetComponent<Animator>().speed = 0;
                        // From here until the resume touch, Target holds the paused velocity
                        // rather than an aim point. The resume code in the rally input branches
                        // writes it straight back into rb.velocity.
                        Target = rb.velocity;
                        rb.isKinematic = true;
                }

                // Tutorial phase 7 is the same pause for the second kind of return. The phase
                // moves to 8, and the resume touch moves it on to 9.
                if (howtoplay && phasehowtoplay == 7 && Time.time >= thowtoplay)
                {
                        howtoplaytext.gameObject.SetActive(true);
                        howtoplayimage2.gameObject.SetActive(true);
                        howtoplayimage.gameObject.SetActive(true);
                        // The second hint image is turned to 250°, and the first image is raised
                        // by 70 units. Its imagemoving component gets y = −1, type 6 and the
                        // raised position as its new origin.
                        howtoplayimage2.transform.rotation = Quaternion.Euler(new Vector3(-5f, 0, 250f));
                        howtoplayimage.transform.position = new Vector3(howtoplayimage.transform.position.x,
                                howtoplayimage.transform.position.y + 70f, howtoplayimage.transform.position.z);
                        howtoplayimage.GetComponent<imagemoving>().y = -1;
                        howtoplayimage.GetComponent<imagemoving>().type = 6;
                        howtoplayimage.GetComponent<imagemoving>().origin = howtoplayimage.transform.position;
                        howtoplaytext.text = "Type 2 of return: SWIPE BACKWARD THE DIRECTION TO HIT THE BALL";
                        phasehowtoplay = 8;
                        thowtoplay = Time.time;
                        PLAYER1.GetComponent<Animator>().speed = 0;
                        PLAYER2.GetComponent<Animator>().speed = 0;
                        // As in the phase 4 pause, the velocity is parked in Target and the ball
                        // is frozen until the resume touch.
                        Target = rb.velocity;
                        rb.isKinematic = true;
                }

                // Every branch below sends its results through interf, so without it the step ends
                // here and no end of point, serve or rally is processed.
                if (interf == null)
                {
                        return;
                }

                // Missed ball: the receiver has not swung (DIDANIMATED false) by 0.3334 s after
                // PERFECTTIME. The ball must be live (not out, no failed serve, not headed into
                // the net), a shot must have been played (PERFECTTIME set) and the serve stage
                // must be over. Example: PERFECTTIME 10.0 triggers this from Time.time 10.3334
                // onward.
                if (!OUT && FAILED == false && !gonnaToCollideWithNet &&
                    Time.time >= PERFECTTIME + 0.3334f && !DIDANIMATED && PERFECTTIME != -1f && !FIRST_STAGE)
                {
                        // During the tutorial a miss is judged only in phase 10. Earlier phases
                        // fall through to the rest of the step.
                        if (!howtoplay || (howtoplay && phasehowtoplay == 10))
                        {
                                // Only the client of the player who had to strike handles the
                                // miss. The other client returns here on every step while the
                                // condition holds, so its own movement and input below are also
                                // skipped until the point is reset.
                                if (Player1HittingTurn)
                                {
                                        if (GAMEMANAGER.WhoIAm == 2)
                                        {
                                                return;
                                        }
                                }
                                else
                                {
                                        if (GAMEMANAGER.WhoIAm == 1)
                                        {
                                                return;
                                        }
                                }

                                // ANIMATEDWON makes the celebration, label and messages run once,
                                // in the first step the miss is seen.
                                if (ANIMATEDWON)
                                {
                                        audience = true;
                                        // Player1HittingTurn names the player who missed, so the
                                        // point goes to the other one. Example: player 1 fails to
                                        // return, so persionisgonnatowin becomes 2.
                                        if (Player1HittingTurn)
                                        {
                                                persionisgonnatowin = 2;
                                        }
                                        else
                                        {
                                                persionisgonnatowin = 1;
                                        }

                                        // A cheer plays on the music source. In online games
                                        // showmessagebutton is also called.
                                        AudioManager.instance.MUSIC.PlayOneShot(AudioManager.instance.cheer);
                                        if (GAMEMANAGER.isOnline)
                                        {
                                                showmessagebutton();
                                        }

                                        // Player 1 missed. A "LATE" label is cloned from the
                                        // howgood template, parented to canvas1 and destroyed
                                        // after 0.75 s, and the template is hidden again. A missed
                                        // serve counts as an ace for player 2.
                                        if (Player1HittingTurn)
                                        {
                                                howgood.gameObject.SetActive(true);
                                                howgood.text = "LATE";
                                                howgood.color = Color.black;
                                                Text label =
                                                        Instantiate(howgood, howgood.transform.position,
                                                                howgood.transform.rotation);
                                                Destroy(label.gameObject, 0.75f);
                                                label.transform.SetParent(canvas1.transform);
                                                howgood.gameObject.SetActive(false);
                                                if (isServe)
                                                {
                                                        GAMEMANAGER.p2acecount++;
                                                }

                                                // Random.Range(0, 10) with ints returns 0 to 9, so ≥
                                                // 5 gives a 50% chance of "Fun" and otherwise
                                                // "Fun2".
                                                if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER2.GetComponent<Animator>()
                                                                .Play("Fun");
                                                }
                                                else
                                                {
                                                        PLAYER2.GetComponent<Animator>()
                                                                .Play("Fun2");
                                                }

                                                PLAYER1.GetComponent<Animator>()
                                                        .Play("Idle");
                                                PLAYER1.GetComponent<Animator>().SetFloat("Speed", 0);
                                                // The loser's reaction draws twice. There is a 50%
                                                // chance of "Angry2". Failing that, a second 50%
                                                // draw gives "Angry" (25% overall). The remaining
                                                // 25% keep the "Idle" played just above.
                                                if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Angry2");
                                                }
                                                else if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Angry");
                                                }

                                                // The player who missed is turned back to face +z,
                                                // toward the net.
                                                PLAYER1.transform.rotation =
                                                        Quaternion.LookRotation(Vector3.forward);
                                                // On the server instance the Rpc method is called,
                                                // and on any other instance the Cmd method. did1
                                                // limits the call to one per point, even though
                                                // ANIMATEDWON already restricts this block to a
                                                // single step.
                                                if (interf.isServer)
                                                {
                                                        if (!did1)
                                                        {
                                                                print("It is fine\n");
                                                                interf.CallRpcwin1();
                                                                did1 = true;
                                                        }
                                                }
                                                else
                                                {
                                                        if (!did1)
                                                        {
                                                                interf.CallCmdwin1();
                                                                did1 = true;
                                                        }
                                                }
                                        }
                                        else
                                        {
                                                // Player 2 missed: the same label and animations
                                                // with roles swapped, and a missed serve counts as
                                                // an ace for player 1.
                                                howgood.gameObject.SetActive(true);
                                                howgood.text = "LATE";
                                                howgood.color = Color.black;
                                                Text label =
                                                        Instantiate(howgood, howgood.transform.position,
                                                                howgood.transform.rotation);
                                                Destroy(label.gameObject, 0.75f);
                                                label.transform.SetParent(canvas1.transform);
                                                howgood.gameObject.SetActive(false);
                                                if (isServe)
                                                {
                                                        GAMEMANAGER.p1acecount++;
                                                }

                                                // Winner's animation: 50% "Fun", otherwise "Fun2".
                                                // The loser's reaction below uses the same two draws
                                                // as in the branch above.
                                                if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER1.GetComponent<Animator>()
                                                                .Play("Fun");
                                                }
                                                else
                                                {
                                                        PLAYER1.GetComponent<Animator>()
                                                                .Play("Fun2");
                                                }

                                                PLAYER2.GetComponent<Animator>()
                                                        .Play("Idle");
                                                PLAYER2.GetComponent<Animator>().SetFloat("Speed", 0);
                                                if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Angry2");
                                                }
                                                else if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Angry");
                                                }

                                                // Player 2 is turned back to face −z, toward the
                                                // net.
                                                PLAYER2.transform.rotation =
                                                        Quaternion.LookRotation(Vector3.back);
                                                // Both miss branches send the same win1 message, so
                                                // the message alone does not say which side missed.
                                                if (interf.isServer)
                                                {
                                                        if (!did1)
                                                        {
                                                                print("It is fine\n");
                                                                interf.CallRpcwin1();
                                                                did1 = true;
                                                        }
                                                }
                                                else
                                                {
                                                        if (!did1)
                                                        {
                                                                interf.CallCmdwin1();
                                                                did1 = true;
                                                        }
                                                }
                                        }

                                        // Clearing ANIMATEDWON here means later steps skip the
                                        // celebration and only wait for the two-second award
                                        // below. The win3 message is sent once under did3.
                                        ANIMATEDWON = false;
                                        if (interf.isServer)
                                        {
                                                if (!did3)
                                                {
                                                        interf.CallRpcwin3();
                                                        did3 = true;
                                                }
                                        }
                                        else
                                        {
                                                if (!did3)
                                                {
                                                        interf.CallCmdwin3();
                                                        did3 = true;
                                                }
                                        }
                                }

                                // Two seconds after PERFECTTIME the point is awarded to the
                                // opponent of the player who missed, and faultRemember is cleared
                                // so the next point starts with a first serve. Example: with
                                // PERFECTTIME 10.0 the celebration runs from 10.3334 and the award
                                // from 12.0. After that, WhoWinLastPoint is written with the same
                                // value on every step.
                                if (Time.time >= PERFECTTIME + 2f)
                                {
                                        faultRemember = false;
                                        if (Player1HittingTurn)
                                        {
                                                GAMEMANAGER.WhoWinLastPoint = 2;
                                        }
                                        else
                                        {
                                                GAMEMANAGER.WhoWinLastPoint = 1;
                                        }

                                        // The win4 message follows the same server/client split
                                        // and is sent once under did4.
                                        if (interf.isServer)
                                        {
                                                if (!did4)
                                                {
                                                        interf.CallRpcwin4();
                                                        did4 = true;
                                                }
                                        }
                                        else
                                        {
                                                if (!did4)
                                                {
                                                        interf.CallCmdwin4();
                                                        did4 = true;
                                                }
                                        }
                                }

                                // This return runs on every step while the miss is pending, so
                                // serve, rally and net code cannot act on a ball that was already
                                // missed.
                                return;
                        }
                }


                // Two seconds after a serve fault was recorded, a second fault gives the point to
                // the receiver, found through Player1Turn. Otherwise a new point is requested with
                // faultRemember set, and the reset turns it into a second serve with
                // number_of_fail starting at 1. Example: a fault at 20.0 s resolves at 22.0 s.
                if (FAILED && Time.time >= time_detect_out_or_fail + 2f && time_detect_out_or_fail != -1f)
                {
                        // ≥ 2 rather than == 2 also settles the point if the count ever went past
                        // two.
                        if (number_of_fail >= 2)
                        {
                                faultRemember = false;
                                if (GAMEMANAGER.Player1Turn)
                                {
                                        GAMEMANAGER.WhoWinLastPoint = 2;
                                }
                                else
                                {
                                        GAMEMANAGER.WhoWinLastPoint = 1;
                                }
                        }
                        else
                        {
                                // A single fault restarts the point. The reset skips stat and
                                // scoreboard refresh while faultRemember is true.
                                GAMEMANAGER.NewPoint = true;
                                faultRemember = true;
                        }

                        // The step ends here every time while a fault is pending, so no serve
                        // input is read during the two-second wait.
                        return;
                }

                // Net ball: the ball has struck the net (didCollideWithNet) after a shot that was
                // meant to hit it, and this is not a failed serve. Both players are turned toward
                // the net on every step from then on.
                if (gonnaToCollideWithNet && didCollideWithNet && !FAILED)
                {
                        PLAYER1.transform.rotation = Quaternion.LookRotation(Vector3.forward);
                        PLAYER2.transform.rotation = Quaternion.LookRotation(Vector3.back);
                        // timeDidCollideWithNet is set at the moment of impact, so this holds
                        // straight away and the celebration runs on the first step after the hit.
                        if (Time.time >= timeDidCollideWithNet)
                        {
                                // As in the other end-of-point branches, ANIMATEDWON lets the
                                // celebration run only once.
                                if (ANIMATEDWON)
                                {
                                        audience = true;
                                        AudioManager.instance.MUSIC.PlayOneShot(AudioManager.instance.cheer);
                                        // Player1HittingTurn flipped when the shot was played, so
                                        // it names the receiver, who wins the point. Example:
                                        // player 2 returns, Player1HittingTurn becomes true, the
                                        // ball hits the net, and player 1 wins.
                                        if (Player1HittingTurn)
                                        {
                                                persionisgonnatowin = 1;
                                        }
                                        else
                                        {
                                                persionisgonnatowin = 2;
                                        }

                                        // The message button appears only in online games.
                                        if (GAMEMANAGER.isOnline)
                                        {
                                                showmessagebutton();
                                        }

                                        if (Player1HittingTurn)
                                        {
                                                // Player 1 celebrates with a 50/50 pick of "Fun" and
                                                // "Fun2". Player 2 drops to "Idle" with speed 0 and
                                                // may react angrily.
                                                if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Fun");
                                                }
                                                else
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Fun2");
                                                }

                                                PLAYER2.GetComponent<Animator>().Play("Idle");
                                                PLAYER2.GetComponent<Animator>().SetFloat("Speed", 0);
                                                // Player 2's reaction uses ≥ 5: 50% "Angry2", 25%
                                                // "Angry", and 25% stays "Idle".
                                                if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Angry2");
                                                }
                                                else if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Angry");
                                                }

                                                PLAYER1.transform.rotation = Quaternion.LookRotation(Vector3.forward);
                                        }
                                        else
                                        {
                                                if (UnityEngine.Random.Range(0, 10) >= 5)
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Fun");
                                                }
                                                else
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Fun2");
                                                }

                                                PLAYER1.GetComponent<Animator>().Play("Idle");
                                                PLAYER1.GetComponent<Animator>().SetFloat("Speed", 0);
                                                // Player 1's reaction here uses ≥ 7 on 0 to 9: 30%
                                                // "Angry2", then 30% of the rest (21%) "Angry", and
                                                // 49% stays "Idle".
                                                if (UnityEngine.Random.Range(0, 10) >= 7)
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Angry2");
                                                }
                                                else if (UnityEngine.Random.Range(0, 10) >= 7)
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Angry");
                                                }

                                                PLAYER2.transform.rotation = Quaternion.LookRotation(Vector3.back);
                                        }

                                        // Clearing ANIMATEDWON leaves only the two-second award to
                                        // run on later steps.
                                        ANIMATEDWON = false;
                                }

                                // Two seconds after the net hit the receiver is recorded as the
                                // point's winner. Example: a net hit at 15.3 s is awarded from
                                // 17.3 s.
                                if (Time.time >= timeDidCollideWithNet + 2f)
                                {
                                        faultRemember = false;
                                        if (Player1HittingTurn)
                                        {
                                                GAMEMANAGER.WhoWinLastPoint = 1;
                                        }
                                        else
                                        {
                                                GAMEMANAGER.WhoWinLastPoint = 2;
                                        }
                                }
                        }


                        // This return runs while a net ball is being settled, so neither rally
                        // branch moves the players again.
                        return;
                }

                // Out ball, handled from 0.1667 s after PERFECTTIME. A served ball that went out
                // (FAILED) is counted as a serve fault. A ball that went out in a rally goes to
                // persionisgonnatowin.
                if (OUT && Time.time >= PERFECTTIME + 0.1667f)
                {
                        // The out serve is left to the serve-fault timer above. This block only
                        // records it and shows the message.
                        if (FAILED)
                        {
                                // The fault is counted once. INFO is activated at the end, and
                                // while it is active later steps skip the counting. The new-point
                                // reset hides INFO again.
                                if (!INFO.gameObject.activeInHierarchy)
                                {
                                        time_detect_out_or_fail = Time.time;
                                        number_of_fail++;
                                        // The second counted fault is a double fault: crowd
                                        // active, winner set to the receiver, cheer and message
                                        // button. A first fault plays the "Out" sound and shows
                                        // "Fault".
                                        if (number_of_fail == 2)
                                        {
                                                audience = true;
                                                if (GAMEMANAGER.Player1Turn)
                                                {
                                                        persionisgonnatowin = 2;
                                                }
                                                else
                                                {
                                                        persionisgonnatowin = 1;
                                                }

                                                AudioManager.instance.MUSIC.PlayOneShot(AudioManager.instance.cheer);

                                                if (GAMEMANAGER.isOnline)
                                                {
                                                        showmessagebutton();
                                                }

                                                // fault_text is the label shown inside INFO when
                                                // INFO is activated below.
                                                fault_text.text = "Double Fault";
                                        }
                                        else
                                        {
                                                AudioManager.instance.INFO.PlayOneShot(AudioManager.instance.Out);

                                                fault_text.text = "Fault";
                                        }

                                        // Activating INFO here is also what stops this fault from
                                        // being counted a second time.
                                        INFO.gameObject.SetActive(true);
                                }

                                // This return runs on every step until the serve-fault timer,
                                // which is checked earlier, takes over two seconds later.
                                return;
                        }

                        // Rally out: a one-time celebration for whoever persionisgonnatowin names.
                        // Both players are turned toward the net first.
                        if (ANIMATEDWON)
                        {
                                PLAYER1.transform.rotation = Quaternion.LookRotation(Vector3.forward);
                                PLAYER2.transform.rotation = Quaternion.LookRotation(Vector3.back);
                                audience = true;
                                AudioManager.instance.MUSIC.PlayOneShot(AudioManager.instance.cheer);
                                if (GAMEMANAGER.isOnline)
                                {
                                        showmessagebutton();
                                }

                                // With persionisgonnatowin 1, player 1 plays "Fun" and player 2
                                // may react (30% "Angry2", then 21% "Angry"). Any other value
                                // plays the mirrored set with player 2 celebrating.
                                if (persionisgonnatowin == 1)
                                {
                                        PLAYER2.GetComponent<Animator>().SetFloat("Speed", 0);
                                        PLAYER1.GetComponent<Animator>().Play("Fun");
                                        if (UnityEngine.Random.Range(0, 10) >= 7)
                                        {
                                                PLAYER2.GetComponent<Animator>().Play("Angry2");
                                        }
                                        else if (UnityEngine.Random.Range(0, 10) >= 7)
                                        {
                                                PLAYER2.GetComponent<Animator>().Play("Angry");
                                        }
                                }
                                else
                                {
                                        if (UnityEngine.Random.Range(0, 10) >= 7)
                                        {
                                                PLAYER1.GetComponent<Animator>().Play("Angry2");
                                        }
                                        else if (UnityEngine.Random.Range(0, 10) >= 7)
                                        {
                                                PLAYER1.GetComponent<Animator>().Play("Angry");
                                        }

                                        PLAYER1.GetComponent<Animator>().SetFloat("Speed", 0);
                                        PLAYER2.GetComponent<Animator>().Play("Fun");
                                }

                                // ANIMATEDWON cleared: later steps only wait for the award.
                                ANIMATEDWON = false;
                        }


                        // Two seconds after PERFECTTIME, persionisgonnatowin is copied into
                        // WhoWinLastPoint and faultRemember is cleared.
                        if (Time.time >= PERFECTTIME + 2f)
                        {
                                faultRemember = false;
                                GAMEMANAGER.WhoWinLastPoint = persionisgonnatowin;
                        }

                        // The step ends here for every out ball, so the rally cannot carry on.
                        return;
                }

                // The serve and rally code runs only while WhoWinLastPoint is 3. Any other value
                // means a winner has been recorded, and the step ends here until something sets it
                // back.
                if (GAMEMANAGER.WhoWinLastPoint != 3)
                {
                        return;
                }

                // Serve stage. It lasts from the new-point reset until a serve passes the height
                // test, and it combines the idle bounce with the server's tap, toss and swipe.
                if (FIRST_STAGE)
                {
                        // The idle bounce repeats until the toss tap clears atbeginingstage.
                        // count_begining_stages counts the completed bounces.
                        if (atbeginingstage)
                        {
                                // Same hold-drop-catch cycle as the demo idle bounce: held 0.637
                                // s, dropped at 3.5, and caught again at 0.851.
                                if (rb.isKinematic && Time.time - timeatbeginingstage >= 0.637)
                                {
                                        rb.isKinematic = false;
                                        rb.velocity = new Vector3(0, -3.5f, 0);
                                }
                                else if (!rb.isKinematic)
                                {
                                        if (BALL.transform.position.y >= 0.851)
                                        {
                                                // Each catch at 0.851 counts one finished bounce
                                                // before the toss.
                                                count_begining_stages++;
                                                rb.isKinematic = true;
                                                BALL.transform.position = default_position;
                                                BALL.transform.position = new Vector3(
                                                        BALL.transform.position.x,
                                                        0.851f,
                                                        BALL.transform.position.z
                                                );

                                                timeatbeginingstage = Time.time;
                                        }
                                }
                        }

                        // Player 1 serves, and only player 1's client (WhoIAm 1) reads the input.
                        // On the other client this serve stage does nothing except the idle bounce
                        // and the toss timeout.
                        if (GAMEMANAGER.Player1Turn)
                        {
                                // Player 2's client skips this block and waits for the serve to
                                // arrive through interf.
                                if (GAMEMANAGER.WhoIAm == 1)
                                {
                                        // The first tap starts the toss. It needs a button-0 press
                                        // (Unity by default reports the first touch as mouse
                                        // button 0), no toss in progress, and 0.3 s since t1,
                                        // which marks the start of the point.
                                        if (Input.GetMouseButtonDown(0) && !click_toss && Time.time - t1 >= 0.3)
                                        {
                                                // Presses at x ≤ 320 and y ≥ 400 in screen pixels
                                                // end the step without a toss, so that corner of the
                                                // screen never starts a serve.
                                                if (Input.mousePosition.x <= 320f &&
                                                    Input.mousePosition.y >= 400f)
                                                {
                                                        return;
                                                }

                                                // Clearing atbeginingstage ends the idle bounce, and
                                                // t1 now holds the toss time for the swipe delay and
                                                // the four-second timeout.
                                                atbeginingstage = false;
                                                click_toss = true;
                                                t1 = Time.time;
                                                // The ball is released from default_position with an
                                                // upward velocity change of 5.9. In free flight it
                                                // stops rising after 5.9 / 9.81 ≈ 0.60 s, at a
                                                // height of about 0.851 + 5.9² / 19.62 ≈ 2.63.
                                                rb.isKinematic = false;
                                                rb.velocity = Vector3.zero;
                                                BALL.transform.position = default_position;
                                                rb.AddForce(new Vector3(0f, 5.9f, 0f), ForceMode.VelocityChange);
                                                // PERFECTTIME is set 0.602 s after the toss, close
                                                // to that rise time. It stays there until a valid
                                                // serve computes the receiver's time.
                                                PERFECTTIME = Time.time + 0.852f - 0.25f;
                                                PLAYER1.GetComponent<Animator>().SetBool("Click", true);
                                                // The toss is reported through interf so the
                                                // opponent's client can replay it.
                                                interf.CallRpcplayer1toss();
                                                if (howtoplay)
                                                {
                                                        howtoplaytext.gameObject.SetActive(false);
                                                        howtoplayimage.gameObject.SetActive(false);
                                                }

                                                // The step ends right after the toss. The swipe code
                                                // below is read from the next step on.
                                                return;
                                        }

                                        // The finger that tapped must lift (touch 0 ended) before
                                        // a swipe can begin. A finger held down never reaches the
                                        // swipe code.
                                        if (Input.touchCount > 0)
                                        {
                                                if (Input.GetTouch(0).phase == TouchPhase.Ended && click_toss)
                                                {
                                                        toss_ended = true;
                                                }
                                        }

                                        // The swipe can begin only after the toss and the lift.
                                        if (click_toss && toss_ended)
                                        {
                                                if (Input.touchCount > 0)
                                                {
                                                        // A new touch starts the swipe at least 0.2 s after
                                                        // the toss, or 1 s in the tutorial. click_swipe
                                                        // stops a second touch from restarting it.
                                                        if (Input.GetTouch(0).phase == TouchPhase.Began && !click_swipe)
                                                        {
                                                                if ((!howtoplay && Time.time - t1 >= 0.2f) || (howtoplay && Time.time - t1 >= 1f))
                                                                {
                                                                        // A tutorial toss paused at phase 2 resumes here.
                                                                        // The hints hide, the animators restart, the parked
                                                                        // velocity returns from Target, and the phase moves
                                                                        // to 3.
                                                                        if (howtoplay && phasehowtoplay == 2)
                                                                        {
                                                                                howtoplaytext.gameObject.SetActive(false);
                                                                                howtoplayimage2.gameObject.SetActive(false);
                                                                                howtoplayimage.gameObject.SetActive(false);
                                                                                // PERFECTTIME becomes now − 0.6 + 0.825 − 0.25,
                                                                                // which is now − 0.025.
                                                                                PERFECTTIME = Time.time - 0.6f + 0.825f - 0.25f;
                                                                                phasehowtoplay = 3;
                                                                                PLAYER1.GetComponent<Animator>().speed = 1;
                                                                                PLAYER2.GetComponent<Animator>().speed = 1;

                                                                                rb.isKinematic = false;
                                                                                rb.velocity = Target;
                                                                        }
                                                                        // The serve animation and sound start at the swipe,
                                                                        // and TIMEATCLICK records when it began.
                                                                        PLAYER1.GetComponent<Animator>().SetBool("Serve", true);
                                                                        AudioManager.instance.MUSIC2.PlayOneShot(AudioManager.instance.serve);
                                                                        click_swipe = true;
                                                                        TIMEATCLICK = Time.time;
                                                                        // The swipe start position is taken from touch 0.
                                                                        // The direction samples below are measured from it.
                                                                        swipe_beginingpoint = Input.GetTouch(0).position;
                                                                        // mx and my are set to −10, a value a normalized
                                                                        // component (always between −1 and 1) cannot take.
                                                                        // The tracker below uses it to recognize its first
                                                                        // sample.
                                                                        mx = my = -10f;
                                                                        interf.CallRpcplayer1serve();
                                                                }
                                                        }
                                                }

                                        }

                                        // For 0.25 s after the swipe begins, each step with touch
                                        // 0 moved, stationary or ended samples the direction from
                                        // the start point. mx and mix keep the largest and
                                        // smallest x seen, and my and miy do the same for y.
                                        if (click_toss && click_swipe &&
                                            Time.time - TIMEATCLICK <= 0.25f)
                                        {
                                                if (Input.touchCount > 0)
                                                {
                                                        if (Input.GetTouch(0).phase == TouchPhase.Ended ||
                                                            Input.GetTouch(0).phase == TouchPhase.Stationary ||
                                                            Input.GetTouch(0).phase == TouchPhase.Moved)
                                                        {
                                                                swipe_endingpoint = Input.GetTouch(0).position;

                                                                // Normalizing gives a unit direction. A vector too
                                                                // small to normalize comes back as (0, 0) in Unity,
                                                                // so a stationary first sample records 0 for both
                                                                // axes. Example: samples (0.6, 0.8) then (0.8, 0.6)
                                                                // give mx 0.8, mix 0.6, my 0.8, miy 0.6.
                                                                Vector2 swipeDirection = swipe_endingpoint - swipe_beginingpoint;
                                                                swipeDirection = swipeDirection.normalized;
                                                                if (mx == -10f)
                                                                {
                                                                        mx = swipeDirection.x;
                                                                        mix = swipeDirection.x;
                                                                }
                                                                else
                                                                {
                                                                        mx = Mathf.Max(mx, swipeDirection.x);
                                                                        mix = Mathf.Min(mix, swipeDirection.x);
                                                                }

                                                                if (my == -10f)
                                                                {
                                                                        my = swipeDirection.y;
                                                                        miy = swipeDirection.y;
                                                                }
                                                                else
                                                                {
                                                                        my = Mathf.Max(my, swipeDirection.y);
                                                                        miy = Mathf.Min(miy, swipeDirection.y);
                                                                }
                                                        }
                                                }
                                        }

                                        // The height test happens once 0.25 s have passed since
                                        // the swipe began, and only while no fault is pending.
                                        // Since the earliest swipe is 0.2 s after the toss, the
                                        // ball's height is read no sooner than 0.45 s into the
                                        // toss, about 2.5 high in free flight.
                                        if (click_toss && click_swipe &&
                                            Time.time - TIMEATCLICK >= 0.25f && !FAILED)
                                        {
                                                if (BALL.transform.position.y >= 2.4f)
                                                {
                                                        // Only the height thresholds 2.4 and 1.5 decide
                                                        // between a valid serve and a fault.
                                                        FIRST_STAGE = false;
                                                        interf.CallRpcplayer1serve5();
                                                }
                                                else if (BALL.transform.position.y >= 1.5f)
                                                {
                                                        FIRST_STAGE = false;
                                                        interf.CallRpcplayer1serve5();
                                                }
                                                else
                                                {
                                                        // A ball under 1.5 at the test is a serve fault.
                                                        // FAILED keeps this test from running again, and the
                                                        // timestamp starts the two-second fault timer. The
                                                        // count decides between "Fault" and "Double Fault"
                                                        // (crowd active and cheer on the second).
                                                        FAILED = true;
                                                        time_detect_out_or_fail = Time.time;
                                                        number_of_fail++;
                                                        if (number_of_fail >= 2)
                                                        {
                                                                audience = true;
                                                                AudioManager.instance.MUSIC.PlayOneShot(
                                                                        AudioManager.instance.cheer);
                                                                fault_text.text = "Double Fault";
                                                        }
                                                        else
                                                        {
                                                                fault_text.text = "Fault";
                                                        }

                                                        INFO.gameObject.SetActive(true);
                                                        // timelastclick records the failed swipe time, and
                                                        // the fault is reported through interf.
                                                        timelastclick = Time.time;
                                                        interf.CallRpcplayer1serve6();
                                                }

                                                // A valid serve: FIRST_STAGE is false only when the
                                                // height test passed in this same step.
                                                if (!FIRST_STAGE)
                                                {
                                                        // These three texts show the swipe time, the current
                                                        // PERFECTTIME (still the toss value) and their
                                                        // difference. Example: a toss at 5.000 gives
                                                        // PERFECTTIME 5.602, and a swipe at 5.300 shows
                                                        // 0.302.
                                                        timeAtClick.text = TIMEATCLICK.ToString();
                                                        perfectTime.text = PERFECTTIME.ToString();
                                                        deltaTime.text = (PERFECTTIME - TIMEATCLICK).ToString();
                                                        PLAYER1.GetComponent<Animator>()
                                                                .SetBool("First_Stage", false);
                                                        // PLAYER1SERVE and then UpT run before the ball's
                                                        // new velocity is built. The code below reads Target
                                                        // and TIME_TRAVEL after those calls.
                                                        PLAYER1SERVE();
                                                        timelastclick = Time.time;
                                                        // isServe marks this shot as a serve, so a miss on
                                                        // it counts as an ace. A return clears it again.
                                                        isServe = true;
                                                        // The SpeedBoard is given a time 0.25 s ahead.
                                                        SpeedBoard.GetComponent<SpeedBoard>().time =
                                                                Time.time + 0.25f;
                                                        // A serve with no fault yet in this point adds to
                                                        // p1firstservecount. A serve after one fault takes
                                                        // one from p1firstservesuccesscount.
                                                        if (number_of_fail == 0)
                                                        {
                                                                GAMEMANAGER.p1firstservecount += 1;
                                                        }
                                                        else
                                                        {
                                                                GAMEMANAGER.p1firstservesuccesscount -=
                                                                        1;
                                                        }

                                                        UpT();
                                                        // The flight time has a floor of 0.35 before the
                                                        // bonus is applied, and 0.1 after. Example: 0.3
                                                        // becomes 0.35, and BONUSTIME 0.1 then gives 0.25. A
                                                        // BONUSTIME of 0.4 would give −0.05, which is raised
                                                        // to 0.1.
                                                        if (TIME_TRAVEL < 0.35f)
                                                        {
                                                                TIME_TRAVEL = 0.35f;
                                                        }

                                                        TIME_TRAVEL -= BONUSTIME;
                                                        TIME_TRAVEL = Mathf.Max(TIME_TRAVEL, 0.1f);

                                                        // hitted arms the one-time Shade marker for this
                                                        // shot.
                                                        hitted = true;
                                                        // The ball gets a velocity computed from Target and
                                                        // TIME_TRAVEL. The prediction below treats Target as
                                                        // the landing point reached after TIME_TRAVEL
                                                        // seconds.
                                                        rb.velocity = BallisticVelocity_time(Target,
                                                                TIME_TRAVEL);
                                                        // The speed shown is magnitude × 2.25, rounded to
                                                        // two decimals, with " mph" appended. Example: a
                                                        // speed of 40 shows "90 mph".
                                                        SpeedText.text =
                                                                Math.Round(rb.velocity.magnitude * 2.25f, 2)
                                                                        .ToString() + " mph";
                                                        // The fastest-speed record is updated only by serves
                                                        // that are neither out nor headed into the net. It
                                                        // is stored already rounded.
                                                        if (!OUT && !gonnaToCollideWithNet)
                                                        {
                                                                if (rb.velocity.magnitude * 2.25f >
                                                                    GAMEMANAGER
                                                                            .p1fastestspeed)
                                                                {
                                                                        GAMEMANAGER.p1fastestspeed =
                                                                                (float)Math.Round(
                                                                                        rb.velocity
                                                                                                .magnitude *
                                                                                        2.25f, 2);
                                                                }
                                                        }

                                                        // Ball out detecter
                                                        yCollision = rb.velocity.y -
                                                                     9.81f * TIME_TRAVEL;
                                                        // yCollision first holds the vertical velocity on
                                                        // landing (vy − 9.81 × TIME_TRAVEL, negative when
                                                        // falling). Multiplying by −0.75 turns it into the
                                                        // upward speed after the bounce, with the same
                                                        // factor as the floor bounce. Example: vy 2 and
                                                        // TIME_TRAVEL 0.5 give −2.905, which becomes 2.18.
                                                        yCollision *= -0.75f;
                                                        // This ratio is the time from the bounce to the top
                                                        // of the rebound. With 2.18 it is about 0.22 s.
                                                        float timeNeedToStayInPerfecetAreaTry1 = yCollision / 9.81f;
                                                        // Both branches give the height 0.17 s after the
                                                        // bounce. Rising only, or rising to the apex and
                                                        // then falling, works out algebraically to the same
                                                        // yCollision × 0.17 − 4.905 × 0.17². With 2.18 that
                                                        // is 0.371 − 0.142 ≈ 0.23.
                                                        if (timeNeedToStayInPerfecetAreaTry1 > 0.17f)
                                                        {
                                                                H1 = yCollision * 0.17f - 0.5f * 9.81f * 0.17f * 0.17f;
                                                        }
                                                        else
                                                        {
                                                                H1 = timeNeedToStayInPerfecetAreaTry1 * yCollision -
                                                                     timeNeedToStayInPerfecetAreaTry1 *
                                                                     timeNeedToStayInPerfecetAreaTry1 * 0.5f * 9.81f;
                                                                H1 -= (0.17f - timeNeedToStayInPerfecetAreaTry1) *
                                                                      (0.17f - timeNeedToStayInPerfecetAreaTry1) *
                                                                      0.5f *
                                                                      9.81f;
                                                        }

                                                        // The strike is planned 0.17 s after the bounce.
                                                        // After the bounce the ball is assumed to move
                                                        // horizontally at 0.75 of its launch speed. Example:
                                                        // vz 20 puts the point 20 × 0.17 × 0.75 = 2.55
                                                        // beyond Target.
                                                        timeNeedToStayInPerfecetAreaTry1 = 0.17f;
                                                        float destinationYTry1 = H1;
                                                        float destinationXTry1 = rb.velocity.x *
                                                                                 timeNeedToStayInPerfecetAreaTry1 *
                                                                                 0.75f;
                                                        float destinationZTry1 = rb.velocity.z *
                                                                                 timeNeedToStayInPerfecetAreaTry1 *
                                                                                 0.75f;
                                                        // DESTINATION is the planned strike point: Target
                                                        // plus that horizontal offset, at height H1.
                                                        DESTINATION = new Vector3(Target.x + destinationXTry1,
                                                                destinationYTry1,
                                                                Target.z + destinationZTry1);
                                                        // PERFECTTIME = now + TIME_TRAVEL + 0.17 − 0.1667,
                                                        // about 0.0033 s after the landing time plus 0.17.
                                                        // Example: TIME_TRAVEL 0.5 gives now + 0.5033. The
                                                        // receiver may strike until PERFECTTIME + 0.1667.
                                                        PERFECTTIME = Time.time + TIME_TRAVEL +
                                                                      timeNeedToStayInPerfecetAreaTry1 - 0.1667f;
                                                        // Reach test: player 2's distance to realtarget(...)
                                                        // divided by Player2_Speed, compared with the time
                                                        // left until PERFECTTIME + 0.1667. Example: 6 units
                                                        // at 10.5 needs 0.571 s. With TIME_TRAVEL 0.5 there
                                                        // are 0.67 s, so the planned point stands.
                                                        if (Vector3.Distance(PLAYER2.transform.position,
                                                                            realtarget(PLAYER2.transform.position,
                                                                                    DESTINATION, 2)) /
                                                            Player2_Speed >
                                                            PERFECTTIME - Time.time + 0.1667f)
                                                        {
                                                                // When the point is too far, the ball is met where
                                                                // it reaches player 2's depth. The time is the
                                                                // remaining z gap divided by |vz|, with no 0.75
                                                                // factor here. Example: player at z 12.5, Target z 8
                                                                // and vz 15 give 0.3 s after the bounce.
                                                                float maxPossibleTimeNeedCanStayInPerfectAreaTry1 =
                                                                        (Mathf.Abs(PLAYER2.transform.position.z) -
                                                                         Mathf.Abs(Target.z)) /
                                                                        Mathf.Abs(rb.velocity.z);
                                                                // timeToApex is the time from the bounce to the
                                                                // apex. If the ball reaches the receiver before the
                                                                // apex, the height is taken on the way up; otherwise
                                                                // it is the apex height minus the fall after it.
                                                                float timeToApex = yCollision / 9.81f;
                                                                // Both heights below add 0.07 to the projectile
                                                                // height at the chosen time. The z and x offsets
                                                                // keep the 0.75 factor.
                                                                if (timeToApex > maxPossibleTimeNeedCanStayInPerfectAreaTry1)
                                                                {
                                                                        DESTINATION = new Vector3(
                                                                                Target.x +
                                                                                rb.velocity.x *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f,
                                                                                yCollision *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 -
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                9.81f /
                                                                                2f+0.07f,
                                                                                Target.z +
                                                                                rb.velocity.z *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f);
                                                                }
                                                                else
                                                                {
                                                                        DESTINATION = new Vector3(
                                                                                Target.x +
                                                                                rb.velocity.x *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f,
                                                                                yCollision * timeToApex -
                                                                                timeToApex * timeToApex *
                                                                                9.81f / 2f + 0.07f - (maxPossibleTimeNeedCanStayInPerfectAreaTry1 - timeToApex) *
                                                                                (maxPossibleTimeNeedCanStayInPerfectAreaTry1 - timeToApex) * 9.81f / 2f,
                                                                                Target.z +
                                                                                rb.velocity.z *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f)
                                                                        ;
                                                                }

                                                                // PERFECTTIME moves to the new strike: now +
                                                                // TIME_TRAVEL + that time − 0.1667. With TIME_TRAVEL
                                                                // 0.5 and 0.3 s this is now + 0.633.
                                                                PERFECTTIME = Time.time +
                                                                              maxPossibleTimeNeedCanStayInPerfectAreaTry1 -
                                                                              0.1667f + TIME_TRAVEL;
                                                        }

                                                        // In this branch the value sent as perfectAreaTime
                                                        // is 0.17, set when the strike was first planned.
                                                        // The reach fallback above does not change it.
                                                        float perfectAreaTime = timeNeedToStayInPerfecetAreaTry1;
                                                        // timeToCollide is the absolute landing time, used
                                                        // by the Shade marker and by the near-net height
                                                        // correction at the end of this method.
                                                        timeToCollide = Time.time + TIME_TRAVEL;
                                                        // t1 now holds the time for the ball to reach the
                                                        // net plane (z = 0), a duration rather than a
                                                        // timestamp. click_toss is cleared below, so the
                                                        // four-second toss timeout no longer applies to it.
                                                        t1 = Mathf.Abs(BALL.transform.position.z /
                                                                       rb.velocity.z);

                                                        // For a ball headed into the net, vy is scaled until
                                                        // the height predicted at the net plane drops below
                                                        // 0.9. A rising ball is slowed (÷ 1.1) and a falling
                                                        // ball is sped downward (÷ 0.9). A value in [0, 0.1)
                                                        // jumps to −0.5 so a nearly flat ball keeps the loop
                                                        // moving. Only rb.velocity.y changes; DESTINATION
                                                        // and PERFECTTIME stay as computed.
                                                        if (gonnaToCollideWithNet)
                                                        {
                                                                while (true)
                                                                {
                                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                                rb.velocity.y / 9.81f;
                                                                        // Height at the net plane: the plain projectile
                                                                        // formula is used when the apex is behind the ball
                                                                        // or after the net, and rise-then-fall otherwise.
                                                                        // Both equal y + vy × t1 − 4.905 × t1².
                                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                                            timeNeedToStayInPerfecetAreaTry1 >= t1)
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y * t1 -
                                                                                        9.81f * t1 * t1 * 0.5f;
                                                                        }
                                                                        else
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y *
                                                                                        timeNeedToStayInPerfecetAreaTry1-
                                                                                        9.81f * timeNeedToStayInPerfecetAreaTry1 *
                                                                                        timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        9.81f *
                                                                                        0.5f;
                                                                        }

                                                                        // The loop ends as soon as the predicted height is
                                                                        // under 0.9.
                                                                        if (destinationYTry1 - 0.9 >=
                                                                            0)
                                                                        {
                                                                                if (timeNeedToStayInPerfecetAreaTry1 >
                                                                                    0)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y / 1.1f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }
                                                                                else
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y / 0.9f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }

                                                                                // This keeps a small non-negative vy from being
                                                                                // divided by 1.1 again and again without crossing
                                                                                // below zero.
                                                                                if (rb.velocity.y < 0.1f &&
                                                                                    rb.velocity.y >= 0f)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                -0.5f,
                                                                                                rb.velocity.z);
                                                                                }
                                                                        }
                                                                        else
                                                                        {
                                                                                break;
                                                                        }
                                                                }
                                                        }
                                                        else
                                                        {
                                                                // For a ball meant to clear, vy is scaled until the
                                                                // predicted height at the net plane exceeds 1.18. A
                                                                // rising ball is multiplied by 1.2 and a falling
                                                                // ball by 0.8 (less steep). A value in (−0.5, 0)
                                                                // jumps to +0.5. Example: from y 2.5 with t1 0.57,
                                                                // vy −3 predicts −0.80 at the net, so vy goes −2.4,
                                                                // −1.92 and onward until the height passes 1.18.
                                                                while (true)
                                                                {
                                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                                rb.velocity.y / 9.81f;
                                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                                            timeNeedToStayInPerfecetAreaTry1 >= t1)
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y * t1 -
                                                                                        9.81f * t1 * t1 * 0.5f;
                                                                        }
                                                                        else
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y *
                                                                                        timeNeedToStayInPerfecetAreaTry1 -
                                                                                        9.81f * timeNeedToStayInPerfecetAreaTry1 *
                                                                                        timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        9.81f *
                                                                                        0.5f;
                                                                        }

                                                                        // The loop ends once the predicted height is above
                                                                        // 1.18.
                                                                        if (destinationYTry1 - 1.18 <= 0)
                                                                        {
                                                                                if (timeNeedToStayInPerfecetAreaTry1 >
                                                                                    0)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y * 1.2f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }
                                                                                else
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y * 0.8f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }

                                                                                // A small negative vy jumps to +0.5, which turns the
                                                                                // ball upward so the rising case (× 1.2) applies on
                                                                                // later passes.
                                                                                if (rb.velocity.y > -0.5f &&
                                                                                    rb.velocity.y < 0f)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                0.5f,
                                                                                                rb.velocity.z);
                                                                                }
                                                                        }
                                                                        else
                                                                        {
                                                                                break;
                                                                        }
                                                                }
                                                        }

                                                        // didAdjustBall false arms the one-time near-net
                                                        // correction for a ball meant to clear.
                                                        // isReachedDestination false makes the receiver
                                                        // arrive again for this shot.
                                                        didAdjustBall = false;
                                                        isReachedDestination = false;
                                                        // Debug rays mark the planned strike point in the
                                                        // Scene view: blue, starting at −H1, for 1.5 s, and
                                                        // green, starting at H1, for 0.5 s, each 100 units
                                                        // long.
                                                        Debug.DrawRay(new Vector3(DESTINATION.x, -1 * H1, DESTINATION.z),
                                                                new Vector3(0, 10f, 0) * 10f,
                                                                Color.blue, 1.5f);
                                                        Debug.DrawRay(new Vector3(DESTINATION.x, H1, DESTINATION.z),
                                                                new Vector3(0, 10f, 0) * 10f,
                                                                Color.green, 0.5f);

                                                        PLAYER2.GetComponent<CharacterController>().Move(Vector3.zero);
                                                        // Clearing click_toss ends serve input for this
                                                        // point. DESTINATION.y 0 turns it into a ground
                                                        // point for movement and side tests. Clearing
                                                        // HAVECLICKEDINNEWPHASE, DIDANIMATED and DONE gives
                                                        // the receiver a fresh swing.
                                                        click_toss = false;
                                                        DESTINATION.y = 0f;
                                                        HAVECLICKEDINNEWPHASE = false;
                                                        isReachedDestination = false;
                                                        DIDANIMATED = false;
                                                        DONE = false;

                                                        // The turn passes to player 2, who must now return
                                                        // the serve.
                                                        Player1HittingTurn = !Player1HittingTurn;
                                                        // If player 2 stands left of the strike point
                                                        // (smaller x), its stand point is DESTINATION +
                                                        // (−0.9, 0, 0.8); otherwise it is DESTINATION +
                                                        // (0.85, 0, 0.85). Either way it stands a little
                                                        // behind the point on its own side at its own
                                                        // height. Example: DESTINATION (2, 0, 10) with
                                                        // player 2 at x 0 gives (1.1, y, 10.8).
                                                        if (PLAYER2.GetComponent<CharacterController>().transform
                                                                    .position.x < DESTINATION.x)
                                                        {
                                                                PLAYER2DESTINATION = DESTINATION +
                                                                                     new Vector3(-0.9f, 0f,
                                                                                             0.8f);
                                                                PLAYER2DESTINATION.y = PLAYER2
                                                                        .GetComponent<CharacterController>()
                                                                        .transform.position.y;
                                                                // Player 1 recovers to the baseline centre (0, y,
                                                                // −12), or to (0, y, −1.5) near the net when
                                                                // Player1NetRushing is on.
                                                                if (!Player1NetRushing.isOn)
                                                                {
                                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                                PLAYER1.GetComponent<CharacterController>()
                                                                                        .transform.position
                                                                                        .y,
                                                                                -12f);
                                                                }
                                                                else
                                                                {
                                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                                PLAYER1.GetComponent<CharacterController>()
                                                                                        .transform.position
                                                                                        .y,
                                                                                -1.5f);
                                                                }
                                                        }
                                                        else
                                                        {
                                                                // Stand point for a receiver right of the strike
                                                                // point: 0.85 further right and 0.85 deeper.
                                                                PLAYER2DESTINATION = DESTINATION + new Vector3(0.85f,
                                                                        0f, 0.85f);
                                                                PLAYER2DESTINATION.y = PLAYER2
                                                                        .GetComponent<CharacterController>()
                                                                        .transform.position.y;
                                                                if (!Player1NetRushing.isOn)
                                                                {
                                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                                PLAYER1.GetComponent<CharacterController>()
                                                                                        .transform.position
                                                                                        .y,
                                                                                -12f);
                                                                }
                                                                else
                                                                {
                                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                                PLAYER1.GetComponent<CharacterController>()
                                                                                        .transform.position
                                                                                        .y,
                                                                                -1.5f);
                                                                }
                                                        }

                                                        // cant is true when the receiver cannot reach its
                                                        // stand point before PERFECTTIME + 0.1667. The
                                                        // movement code then plays a stretch animation from
                                                        // 0.2 s before PERFECTTIME. Example: 8 units at 10.5
                                                        // needs 0.76 s; with 0.67 s left, cant is true.
                                                        if (Vector3.Distance(PLAYER2DESTINATION,
                                                                            PLAYER2.transform.position) /
                                                            Player2_Speed >
                                                            PERFECTTIME - Time.time + 0.1667f)
                                                        {
                                                                cant = true;
                                                        }
                                                        else
                                                        {
                                                                cant = false;
                                                        }

                                                        // Both players are turned toward where they are
                                                        // about to run. The rally movement code turns them
                                                        // to face the net again on arrival.
                                                        PLAYER2.transform.rotation =
                                                                Quaternion.LookRotation(PLAYER2DESTINATION -
                                                                                        PLAYER2.transform.position);
                                                        PLAYER1.transform.rotation =
                                                                Quaternion.LookRotation(PLAYER1DESTINATION -
                                                                                        PLAYER1.transform.position);
                                                                                        // The serve result goes out with everything the
                                                                                        // other client needs to replay it: flight time,
                                                                                        // Target, the out and net flags, strike point, both
                                                                                        // stand points and perfectAreaTime.
                                                                                        interf.CallRpcplayer1serve7(TIME_TRAVEL, Target, OUT, gonnaToCollideWithNet, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
                                                }
                                        }
                                }

                                // Outside the tutorial, the server's animator gets "deltaTime" =
                                // Time.time − t1. During the toss t1 is the toss time, so the
                                // value grows from 0 as the toss goes on.
                                if (!howtoplay)
                                {
                                        PLAYER1.GetComponent<Animator>()
                                                .SetFloat("deltaTime", Time.time - t1);
                                }

                                // If a toss has not become a serve within 4 s, a new point is
                                // requested. No fault is counted and faultRemember is left as it
                                // was, so a second serve stays a second serve. The tutorial is
                                // exempt.
                                if (click_toss &&
                                    Time.time - t1 > 4f && !howtoplay)
                                {
                                        GAMEMANAGER.NewPoint = true;
                                }
                        }
                        else
                        {
                                // Player 2 serves: the mirror of player 1's serve, run on player
                                // 2's client. Messages use the Cmd methods, and the receiver is
                                // player 1 (realtarget side 1, Player1_Speed).
                                if (GAMEMANAGER.WhoIAm == 2)
                                {
                                        // The same tap guard applies: button 0, no toss in
                                        // progress, and 0.3 s since the point began.
                                        if (Input.GetMouseButtonDown(0) && !click_toss && Time.time - t1 >= 0.3)
                                        {
                                                if (Input.mousePosition.x <= 320f &&
                                                    Input.mousePosition.y >= 400f)
                                                {
                                                        return;
                                                }

                                                atbeginingstage = false;
                                                click_toss = true;
                                                t1 = Time.time;
                                                rb.isKinematic = false;
                                                rb.velocity = Vector3.zero;
                                                BALL.transform.position = default_position;
                                                // Same toss: velocity change 5.9 upward from
                                                // default_position. PERFECTTIME lands 0.602 s later,
                                                // near the top of the toss.
                                                rb.AddForce(new Vector3(0f, 5.9f, 0f), ForceMode.VelocityChange);
                                                PERFECTTIME = Time.time + 0.852f - 0.25f;
                                                PLAYER2.GetComponent<Animator>().SetBool("Click", true);
                                                // The toss is reported with the Cmd method, since
                                                // this is player 2's client.
                                                interf.CallCmdplayer2toss();
                                                if (howtoplay)
                                                {
                                                        howtoplaytext.gameObject.SetActive(false);
                                                        howtoplayimage.gameObject.SetActive(false);
                                                }

                                                return;
                                        }

                                        // As for player 1, the tapping finger must lift before a
                                        // swipe can start.
                                        if (Input.touchCount > 0)
                                        {
                                                if (Input.GetTouch(0).phase == TouchPhase.Ended && click_toss)
                                                {
                                                        toss_ended = true;
                                                }
                                        }

                                        if (click_toss && toss_ended)
                                        {
                                                if (Input.touchCount > 0)
                                                {
                                                        // The swipe starts at least 0.2 s after the toss, or
                                                        // 1 s in the tutorial, and click_swipe blocks any
                                                        // restart.
                                                        if (Input.GetTouch(0).phase == TouchPhase.Began && !click_swipe)
                                                        {
                                                                if ((!howtoplay && Time.time - t1 >= 0.2f) || (howtoplay && Time.time - t1 >= 1f))
                                                                {
                                                                        if (howtoplay && phasehowtoplay == 2)
                                                                        {
                                                                                howtoplaytext.gameObject.SetActive(false);
                                                                                howtoplayimage2.gameObject.SetActive(false);
                                                                                howtoplayimage.gameObject.SetActive(false);
                                                                                // Tutorial resume at phase 2: PERFECTTIME = now −
                                                                                // 0.025, both animators restart and the parked
                                                                                // velocity comes back from Target.
                                                                                PERFECTTIME = Time.time - 0.6f + 0.825f - 0.25f;
                                                                                phasehowtoplay = 3;
                                                                                PLAYER1.GetComponent<Animator>().speed = 1;
                                                                                PLAYER2.GetComponent<Animator>().speed = 1;

                                                                                rb.isKinematic = false;
                                                                                rb.velocity = Target;
                                                                        }
                                                                        // Player 2's serve animation and sound start at the
                                                                        // swipe, and the swipe start is recorded with −10
                                                                        // sentinels for the tracker.
                                                                        PLAYER2.GetComponent<Animator>().SetBool("Serve", true);
                                                                        AudioManager.instance.MUSIC2.PlayOneShot(AudioManager.instance.serve);
                                                                        click_swipe = true;
                                                                        TIMEATCLICK = Time.time;
                                                                        swipe_beginingpoint = Input.GetTouch(0).position;
                                                                        mx = my = -10f;
                                                                        // The swipe start is reported through the Cmd
                                                                        // method.
                                                                        interf.CallCmdplayer2serve();
                                                                }
                                                        }
                                                }

                                        }

                                        // Within 0.25 s of the swipe start, direction samples from
                                        // touch 0 widen the min/max ranges kept in mix/mx and
                                        // miy/my.
                                        if (click_toss && click_swipe &&
                                            Time.time - TIMEATCLICK <= 0.25f)
                                        {
                                                if (Input.touchCount > 0)
                                                {
                                                        if (Input.GetTouch(0).phase == TouchPhase.Ended ||
                                                            Input.GetTouch(0).phase == TouchPhase.Stationary ||
                                                            Input.GetTouch(0).phase == TouchPhase.Moved)
                                                        {
                                                                swipe_endingpoint = Input.GetTouch(0).position;

                                                                Vector2 swipeDirection = swipe_endingpoint - swipe_beginingpoint;
                                                                swipeDirection = swipeDirection.normalized;

                                                                // On the first sample mx and mix both take the
                                                                // sample's x, because −10 cannot be a real
                                                                // normalized component. Example: a first sample of
                                                                // (−0.2, 0.98) sets mx = mix = −0.2.
                                                                if (mx == -10f)
                                                                {
                                                                        mx = swipeDirection.x;
                                                                        mix = swipeDirection.x;
                                                                }
                                                                else
                                                                {
                                                                        mx = Mathf.Max(mx, swipeDirection.x);
                                                                        mix = Mathf.Min(mix, swipeDirection.x);
                                                                }

                                                                if (my == -10f)
                                                                {
                                                                        my = swipeDirection.y;
                                                                        miy = swipeDirection.y;
                                                                }
                                                                else
                                                                {
                                                                        my = Mathf.Max(my, swipeDirection.y);
                                                                        miy = Mathf.Min(miy, swipeDirection.y);
                                                                }
                                                        }
                                                }
                                        }

                                        // Player 2's serve is judged by the same ball-height rule
                                        // as player 1's, 0.25 s after the swipe began.
                                        if (click_toss && click_swipe &&
                                            Time.time - TIMEATCLICK >= 0.25f && !FAILED)
                                        {
                                                if (BALL.transform.position.y >= 2.4f)
                                                {
                                                        FIRST_STAGE = false;
                                                        interf.CallCmdplayer2serve5();
                                                }
                                                else if (BALL.transform.position.y >= 1.5f)
                                                {
                                                        FIRST_STAGE = false;
                                                        interf.CallCmdplayer2serve5();
                                                }
                                                else
                                                {
                                                        // Serve fault for player 2: the timer starts, the
                                                        // fault count rises, and the message is chosen by
                                                        // the count. The fault timer earlier in this method
                                                        // then replays the serve or awards the point.
                                                        FAILED = true;
                                                        time_detect_out_or_fail = Time.time;
                                                        number_of_fail++;
                                                        if (number_of_fail >= 2)
                                                        {
                                                                audience = true;
                                                                AudioManager.instance.MUSIC.PlayOneShot(
                                                                        AudioManager.instance.cheer);
                                                                fault_text.text = "Double Fault";
                                                        }
                                                        else
                                                        {
                                                                fault_text.text = "Fault";
                                                        }

                                                        timelastclick = Time.time;
                                                        INFO.gameObject.SetActive(true);
                                                        // The failed serve is reported through the Cmd
                                                        // method.
                                                        interf.CallCmdplayer2serve6();
                                                }

                                                // Valid serve for player 2: the debug texts are
                                                // filled, the serve flag is set and the SpeedBoard
                                                // is given a time 0.25 s ahead.
                                                if (!FIRST_STAGE)
                                                {
                                                        timeAtClick.text = TIMEATCLICK.ToString();
                                                        perfectTime.text = PERFECTTIME.ToString();
                                                        deltaTime.text = (PERFECTTIME - TIMEATCLICK).ToString();
                                                        PLAYER2.GetComponent<Animator>()
                                                                .SetBool("First_Stage", false);
                                                        // PLAYER2SERVE and UpT run before the velocity is
                                                        // built from Target and TIME_TRAVEL.
                                                        PLAYER2SERVE();
                                                        timelastclick = Time.time;
                                                        isServe = true;
                                                        SpeedBoard.GetComponent<SpeedBoard>().time =
                                                                Time.time + 0.25f;
                                                        // A first-attempt serve adds one to
                                                        // p1firstservecount. A serve after a fault takes one
                                                        // from p1firstservesuccesscount.
                                                        if (number_of_fail == 0)
                                                        {
                                                                GAMEMANAGER.p1firstservecount += 1;
                                                        }
                                                        else
                                                        {
                                                                GAMEMANAGER.p1firstservesuccesscount -=
                                                                        1;
                                                        }

                                                        // Same flight-time limits as player 1's serve.
                                                        // Example: 0.5 stays 0.5, and BONUSTIME 0.2 gives
                                                        // 0.3, above the final floor of 0.1.
                                                        UpT();
                                                        if (TIME_TRAVEL < 0.35f)
                                                        {
                                                                TIME_TRAVEL = 0.35f;
                                                        }

                                                        TIME_TRAVEL -= BONUSTIME;
                                                        TIME_TRAVEL = Mathf.Max(TIME_TRAVEL, 0.1f);

                                                        hitted = true;
                                                        // The velocity is built so that the prediction below
                                                        // can treat Target as the landing point reached
                                                        // after TIME_TRAVEL seconds.
                                                        rb.velocity = BallisticVelocity_time(Target,
                                                                TIME_TRAVEL);
                                                        // Example: a speed of 30.5 shows 68.63 mph (30.5 ×
                                                        // 2.25 = 68.625, rounded to 68.63; the value shown
                                                        // can differ by floating-point rounding).
                                                        SpeedText.text =
                                                                Math.Round(rb.velocity.magnitude * 2.25f, 2)
                                                                        .ToString() + " mph";
                                                        if (!OUT && !gonnaToCollideWithNet)
                                                        {
                                                                if (rb.velocity.magnitude * 2.25f >
                                                                    GAMEMANAGER
                                                                            .p1fastestspeed)
                                                                {
                                                                        GAMEMANAGER.p1fastestspeed =
                                                                                (float)Math.Round(
                                                                                        rb.velocity
                                                                                                .magnitude *
                                                                                        2.25f, 2);
                                                                }
                                                        }

                                                        // Ball out detecter
                                                        yCollision = rb.velocity.y -
                                                                     9.81f * TIME_TRAVEL;
                                                        // Upward speed after the bounce. Example: vy 1 and
                                                        // TIME_TRAVEL 0.6 give 1 − 5.886 = −4.886, then ×
                                                        // −0.75 = 3.66.
                                                        yCollision *= -0.75f;
                                                        // With 3.66 the rebound peaks after about 0.37 s,
                                                        // later than 0.17, so the first branch below
                                                        // applies.
                                                        float timeNeedToStayInPerfecetAreaTry1 = yCollision / 9.81f;
                                                        // Height 0.17 s after the bounce. With 3.66 it is
                                                        // 3.66 × 0.17 − 0.142 ≈ 0.48.
                                                        if (timeNeedToStayInPerfecetAreaTry1 > 0.17f)
                                                        {
                                                                H1 = yCollision * 0.17f - 0.5f * 9.81f * 0.17f * 0.17f;
                                                        }
                                                        else
                                                        {
                                                                H1 = timeNeedToStayInPerfecetAreaTry1 * yCollision -
                                                                     timeNeedToStayInPerfecetAreaTry1 *
                                                                     timeNeedToStayInPerfecetAreaTry1 * 0.5f * 9.81f;
                                                                H1 -= (0.17f - timeNeedToStayInPerfecetAreaTry1) *
                                                                      (0.17f - timeNeedToStayInPerfecetAreaTry1) *
                                                                      0.5f *
                                                                      9.81f;
                                                        }

                                                        timeNeedToStayInPerfecetAreaTry1 = 0.17f;
                                                        float destinationYTry1 = H1;
                                                        float destinationXTry1 = rb.velocity.x *
                                                                                 timeNeedToStayInPerfecetAreaTry1 *
                                                                                 0.75f;
                                                        float destinationZTry1 = rb.velocity.z *
                                                                                 timeNeedToStayInPerfecetAreaTry1 *
                                                                                 0.75f;
                                                        // Player 2 serves toward −z, so vz is negative and
                                                        // the 0.75 offset moves the strike point further
                                                        // toward player 1's baseline.
                                                        DESTINATION = new Vector3(Target.x + destinationXTry1,
                                                                destinationYTry1,
                                                                Target.z + destinationZTry1);
                                                        // The strike time again falls about 0.0033 s after
                                                        // the landing time plus 0.17. The receiver's window
                                                        // closes at PERFECTTIME + 0.1667.
                                                        PERFECTTIME = Time.time + TIME_TRAVEL +
                                                                      timeNeedToStayInPerfecetAreaTry1 - 0.1667f;
                                                        // Reach test for player 1 as receiver, using
                                                        // realtarget with side 1 and Player1_Speed.
                                                        if (Vector3.Distance(PLAYER1.transform.position,
                                                                            realtarget(PLAYER1.transform.position,
                                                                                    DESTINATION, 1)) /
                                                            Player1_Speed >
                                                            PERFECTTIME - Time.time + 0.1667f)
                                                        {
                                                                // Fallback to player 1's depth. Example: player at z
                                                                // −12.5, Target z −9 and vz −14 give (12.5 − 9) / 14
                                                                // = 0.25 s after the bounce.
                                                                float maxPossibleTimeNeedCanStayInPerfectAreaTry1 =
                                                                        (Mathf.Abs(PLAYER1.transform.position.z) -
                                                                         Mathf.Abs(Target.z)) /
                                                                        Mathf.Abs(rb.velocity.z);
                                                                // Time from the bounce to the top of the rebound,
                                                                // which decides whether the fallback height is taken
                                                                // on the way up or after the apex.
                                                                float timeToApex = yCollision / 9.81f;
                                                                if (timeToApex > maxPossibleTimeNeedCanStayInPerfectAreaTry1)
                                                                {
                                                                        DESTINATION = new Vector3(
                                                                                Target.x +
                                                                                rb.velocity.x *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f,
                                                                                yCollision *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 -
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                9.81f /
                                                                                2f+0.07f,
                                                                                Target.z +
                                                                                rb.velocity.z *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f);
                                                                }
                                                                else
                                                                {
                                                                        DESTINATION = new Vector3(
                                                                                Target.x +
                                                                                rb.velocity.x *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f,
                                                                                yCollision * timeToApex -
                                                                                timeToApex * timeToApex *
                                                                                9.81f / 2f + 0.07f - (maxPossibleTimeNeedCanStayInPerfectAreaTry1 - timeToApex) *
                                                                                (maxPossibleTimeNeedCanStayInPerfectAreaTry1 - timeToApex) * 9.81f / 2f,
                                                                                Target.z +
                                                                                rb.velocity.z *
                                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry1 *
                                                                                0.75f)
                                                                        ;
                                                                }

                                                                // PERFECTTIME moves to the fallback strike time
                                                                // minus 0.1667.
                                                                PERFECTTIME = Time.time +
                                                                              maxPossibleTimeNeedCanStayInPerfectAreaTry1 -
                                                                              0.1667f + TIME_TRAVEL;
                                                                // The fallback time is also kept as the perfect-area
                                                                // time sent with the serve.
                                                                timeNeedToStayInPerfecetAreaTry1 =
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry1;
                                                        }

                                                        // perfectAreaTime keeps the value sent in the
                                                        // message, because the net loops below reuse the
                                                        // same variable.
                                                        float perfectAreaTime = timeNeedToStayInPerfecetAreaTry1;
                                                        timeToCollide = Time.time + TIME_TRAVEL;
                                                        // t1 becomes the time to the net plane. Example:
                                                        // ball at z 11.4 with vz −20 gives 0.57 s.
                                                        t1 = Mathf.Abs(BALL.transform.position.z /
                                                                       rb.velocity.z);

                                                        // Net-bound serve: vy is scaled until the height
                                                        // predicted at the net plane falls under 0.9, with
                                                        // rising balls ÷ 1.1, falling balls ÷ 0.9, and [0,
                                                        // 0.1) replaced by −0.5.
                                                        if (gonnaToCollideWithNet)
                                                        {
                                                                while (true)
                                                                {
                                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                                rb.velocity.y / 9.81f;
                                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                                            timeNeedToStayInPerfecetAreaTry1 >= t1)
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y * t1 -
                                                                                        9.81f * t1 * t1 * 0.5f;
                                                                        }
                                                                        else
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y *
                                                                                        timeNeedToStayInPerfecetAreaTry1-
                                                                                        9.81f * timeNeedToStayInPerfecetAreaTry1 *
                                                                                        timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        9.81f *
                                                                                        0.5f;
                                                                        }

                                                                        // The loop exits once the predicted net-plane height
                                                                        // is under 0.9. Each pass recomputes the apex time
                                                                        // from the new vy.
                                                                        if (destinationYTry1 - 0.9 >= 0)
                                                                        {
                                                                                
                                                                                if (timeNeedToStayInPerfecetAreaTry1 >
                                                                                    0)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y / 1.1f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }
                                                                                else
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y / 0.9f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }

                                                                                if (rb.velocity.y < 0.1f &&
                                                                                    rb.velocity.y >= 0f)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                -0.5f,
                                                                                                rb.velocity.z);
                                                                                }
                                                                        }
                                                                        else
                                                                        {
                                                                                break;
                                                                        }
                                                                }
                                                        }
                                                        else
                                                        {
                                                                // Clearing serve: vy is scaled (× 1.2 rising, × 0.8
                                                                // falling, (−0.5, 0) replaced by 0.5) until the
                                                                // predicted net-plane height exceeds 1.18.
                                                                while (true)
                                                                {
                                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                                rb.velocity.y / 9.81f;
                                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                                            timeNeedToStayInPerfecetAreaTry1 >= t1)
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y * t1 -
                                                                                        9.81f * t1 * t1 * 0.5f;
                                                                        }
                                                                        else
                                                                        {
                                                                                destinationYTry1 =
                                                                                        BALL.transform.position.y +
                                                                                        rb.velocity.y *
                                                                                        timeNeedToStayInPerfecetAreaTry1 -
                                                                                        9.81f * timeNeedToStayInPerfecetAreaTry1 *
                                                                                        timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        (t1 - timeNeedToStayInPerfecetAreaTry1) *
                                                                                        9.81f *
                                                                                        0.5f;
                                                                        }

                                                                        // The loop exits once the predicted net-plane height
                                                                        // is above 1.18.
                                                                        if (destinationYTry1 - 1.18 <= 0)
                                                                        {
                                                                                if (timeNeedToStayInPerfecetAreaTry1 >
                                                                                    0)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y * 1.2f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }
                                                                                else
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                rb.velocity.y * 0.8f,
                                                                                                rb.velocity.z
                                                                                        );
                                                                                }

                                                                                if (rb.velocity.y > -0.5f &&
                                                                                    rb.velocity.y < 0f)
                                                                                {
                                                                                        rb.velocity = new Vector3(
                                                                                                rb.velocity.x,
                                                                                                0.5f,
                                                                                                rb.velocity.z);
                                                                                }
                                                                        }
                                                                        else
                                                                        {
                                                                                break;
                                                                        }
                                                                }
                                                        }

                                                        // The near-net correction is armed, and the receiver
                                                        // must reach its stand point again before it can
                                                        // swing.
                                                        didAdjustBall = false;
                                                        isReachedDestination = false;
                                                        Debug.DrawRay(new Vector3(DESTINATION.x, -1 * H1, DESTINATION.z),
                                                                new Vector3(0, 10f, 0) * 10f,
                                                                Color.blue, 1.5f);
                                                        Debug.DrawRay(new Vector3(DESTINATION.x, H1, DESTINATION.z),
                                                                new Vector3(0, 10f, 0) * 10f,
                                                                Color.green, 0.5f);

                                                        // Serve input ends. The strike point drops to the
                                                        // ground, and the swing flags are cleared for player
                                                        // 1's return.
                                                        PLAYER2.GetComponent<CharacterController>().Move(Vector3.zero);
                                                        click_toss = false;
                                                        DESTINATION.y = 0f;
                                                        HAVECLICKEDINNEWPHASE = false;
                                                        isReachedDestination = false;
                                                        DIDANIMATED = false;
                                                        DONE = false;

                                                        // The turn passes to player 1, who must now return
                                                        // the serve.
                                                        Player1HittingTurn = !Player1HittingTurn;

                                                        // With a computer player 2, TIMEATCLICK is preset to
                                                        // PERFECTTIME and the click flag is raised. The
                                                        // swing condition in the player 1 branch then holds
                                                        // from PERFECTTIME once isReachedDestination is set,
                                                        // without a touch.
                                                        if (GAMEMANAGER.isPlayer2Computer)
                                                        {
                                                                TIMEATCLICK = PERFECTTIME;
                                                                HAVECLICKEDINNEWPHASE = true;
                                                        }

                                                        // Player 1, left of the strike point (smaller x),
                                                        // stands at DESTINATION − (0.85, 0, 0.85), behind
                                                        // the point on the −z side. Player 2 goes back to
                                                        // (0, y, 12). Example: DESTINATION (1, 0, −10) gives
                                                        // (0.15, y, −10.85).
                                                        if (PLAYER1.GetComponent<CharacterController>().transform
                                                                    .position.x < DESTINATION.x)
                                                        {
                                                                PLAYER1DESTINATION = DESTINATION - new Vector3(0.85f,
                                                                        0f,
                                                                        0.85f);
                                                                PLAYER1DESTINATION.y = PLAYER1.transform.position.y;
                                                                PLAYER2DESTINATION = new Vector3(0,
                                                                        PLAYER2.transform.position
                                                                                .y,
                                                                        12f);
                                                        }
                                                        else
                                                        {
                                                                // Player 1, right of the strike point, stands at
                                                                // DESTINATION + (0.9, 0, −0.8). Player 2 goes back
                                                                // to the baseline centre either way.
                                                                PLAYER1DESTINATION = DESTINATION + new Vector3(0.9f,
                                                                        0f, -0.8f);
                                                                PLAYER1DESTINATION.y = PLAYER1.transform.position.y;
                                                                PLAYER2DESTINATION = new Vector3(0,
                                                                        PLAYER2.transform.position
                                                                                .y,
                                                                        12f);
                                                        }

                                                        // cant is set when player 1 cannot reach its stand
                                                        // point before PERFECTTIME + 0.1667.
                                                        if (Vector3.Distance(PLAYER1DESTINATION,
                                                                            PLAYER1.transform.position) /
                                                            Player1_Speed >
                                                            PERFECTTIME - Time.time + 0.1667f)
                                                        {
                                                                cant = true;
                                                        }
                                                        else
                                                        {
                                                                cant = false;
                                                        }

                                                        // Both players are turned toward their stand points
                                                        // before the serve is reported.
                                                        PLAYER2.transform.rotation =
                                                                Quaternion.LookRotation(PLAYER2DESTINATION -
                                                                                        PLAYER2.transform.position);
                                                        PLAYER1.transform.rotation =
                                                                Quaternion.LookRotation(PLAYER1DESTINATION -
                                                                                        PLAYER1.transform.position);
                                                        // CallCmdtest goes out just before the serve data,
                                                        // and then the serve is reported with all shot
                                                        // values.
                                                        interf.CallCmdtest();
                                                        interf.CallCmdplayer2serve7(TIME_TRAVEL, Target, OUT, gonnaToCollideWithNet, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
                                                }
                                        }
                                }

                                // During player 2's toss, its animator gets the time since the
                                // toss began.
                                if (!howtoplay)
                                {
                                        PLAYER2.GetComponent<Animator>()
                                                .SetFloat("deltaTime", Time.time - t1);
                                }

                                // The four-second toss timeout also applies to player 2 (not in
                                // the tutorial) and requests a new point.
                                if (click_toss &&
                                    Time.time - t1 > 4f && !howtoplay)
                                {
                                        GAMEMANAGER.NewPoint = true;
                                }
                        }
                }

                else if (Player1HittingTurn && !didCollideWithNet)
                {
                        // Rally step with player 1 to strike and no net hit yet. Player 2, who
                        // just hit, walks to its recovery point at half speed, while player 1 runs
                        // to its stand point at full speed. This movement runs on both clients.
                        CharacterController player1 = PLAYER1.GetComponent<CharacterController>();
                        CharacterController player2 = PLAYER2.GetComponent<CharacterController>();
                        // Player 2 moves only while more than 0.05 away. Closer than that, it is
                        // left where it is and its animator is not updated.
                        float dist2 = Vector3.Distance(player2.transform.position, PLAYER2DESTINATION);
                        if (dist2 > 0.05)
                        {
                                MoveDirection = PLAYER2DESTINATION - player2.transform.position;
                                // A half-speed step is Player2_Speed × fixed step × 0.5. Example:
                                // 10.5 × 0.02 × 0.5 = 0.105 units per step with the default fixed
                                // step.
                                MoveDirection = MoveDirection.normalized * Player2_Speed * Time.deltaTime * 0.5f;
                                if (dist2 <= MoveDirection.magnitude)
                                {
                                        // When the step would overshoot, the position is set
                                        // exactly on the target, turned to face −z, and an empty
                                        // Move keeps the controller's state current.
                                        player2.transform.position = PLAYER2DESTINATION;
                                        player2.transform.rotation = Quaternion.LookRotation(Vector3.back);
                                        player2.Move(Vector3.zero);
                                }
                                else
                                {
                                        // CharacterController.Move applies the step as given, with
                                        // no gravity or time scaling. If the move lands within
                                        // 0.05, player 2 is turned to face −z.
                                        player2.Move(MoveDirection);
                                        if (Vector3.Distance(player2.transform.position, PLAYER2DESTINATION) <=
                                            0.05f)
                                        {
                                                player2.transform.rotation = Quaternion.LookRotation(Vector3.back);
                                                player2.Move(Vector3.zero);
                                        }
                                }

                                // The animator's "Speed" comes from the controller's velocity
                                // after this step's move.
                                PLAYER2.GetComponent<Animator>().SetFloat("Speed", player2.velocity.magnitude);
                        }

                        // Player 1 runs until within 0.01 of its stand point, a tighter tolerance
                        // than the recovering player's 0.05.
                        float dist1 = Vector3.Distance(player1.transform.position, PLAYER1DESTINATION);

                        if (dist1 > 0.01f)
                        {
                                MoveDirection = PLAYER1DESTINATION - player1.transform.position;
                                // A full-speed step: Player1_Speed × fixed step. Example: 10.5 ×
                                // 0.02 = 0.21 units.
                                MoveDirection = Player1_Speed * Time.deltaTime * MoveDirection.normalized;
                                // An overshooting step snaps player 1 onto the stand point
                                // instead.
                                if (MoveDirection.magnitude >= dist1)
                                {
                                        player1.transform.position = PLAYER1DESTINATION;
                                        player1.Move(Vector3.zero);
                                }
                                else
                                {
                                        player1.Move(MoveDirection);
                                        if (dist2 - MoveDirection.magnitude <= 0.01f)
                                        {
                                                player1.transform.rotation = Quaternion.LookRotation(Vector3.forward);
                                                player1.Move(Vector3.zero);
                                        }
                                }

                                PLAYER1.GetComponent<Animator>().SetFloat("Speed", player1.velocity.magnitude);
                                // On arrival player 1 faces +z. If the strike window is still
                                // open, it plays "Ready1" when standing right of the strike point
                                // (larger x) or "Ready2" otherwise, and isReachedDestination
                                // allows the swing. Arriving after the window ends plays "Idle",
                                // and the missed-ball check later gives the point away.
                                if (Vector3.Distance(player1.transform.position, PLAYER1DESTINATION) <= 0.01f)
                                {
                                        PLAYER1.GetComponent<Animator>().SetBool("Idle", false);
                                        player1.Move(Vector3.zero);
                                        PLAYER1.GetComponent<Animator>().SetFloat("Speed", player1.velocity.magnitude);
                                        // Lerp with t = 1 again just assigns the +z facing.
                                        Quaternion rotation = Quaternion.LookRotation(new Vector3(0, 0, 1));
                                        PLAYER1.transform.rotation =
                                                Quaternion.Lerp(PLAYER1.transform.rotation, rotation, 1f);
                                        if (Time.time <= PERFECTTIME + 0.1667f)
                                        {
                                                if (PLAYER1.transform.position.x > DESTINATION.x)
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Ready1");
                                                }
                                                else
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Ready2");
                                                }

                                                isReachedDestination = true;
                                        }
                                        else
                                        {
                                                PLAYER1.GetComponent<Animator>().Play("Idle");
                                        }
                                }

                                // When the stand point was out of reach, player 1 plays
                                // "return123" once from 0.2 s before PERFECTTIME, turned toward
                                // the ball. Clearing cant stops the animation from restarting.
                                // Example: PERFECTTIME 40.0 plays it from 39.8.
                                if (cant && Time.time - PERFECTTIME > -0.2)
                                {
                                        PLAYER1.GetComponent<Animator>().Play("return123");
                                        PLAYER1.transform.rotation =
                                                Quaternion.LookRotation(BALL.transform.position - PLAYER1.transform
                                                        .position);
                                        cant = false;
                                }
                        }

                        // Only player 1's own client reads touches for this return, and that
                        // client alone computes and reports the shot.
                        if (GAMEMANAGER.WhoIAm == 1)
                        {
                                // No new touch is taken once the swing has started.
                                if (!DIDANIMATED)
                                {
                                        // Outside the tutorial a touch counts until PERFECTTIME +
                                        // 0.1667, with no earliest time. In tutorial phases 5 and
                                        // 8 it counts from one second after the pause began.
                                        if ((howtoplay && (phasehowtoplay == 5 || phasehowtoplay == 8) && Time.time >= thowtoplay + 1f) ||
                                            (!howtoplay && Time.time <= PERFECTTIME + 0.1667f))
                                        {
                                                if (Input.touchCount > 0)
                                                {
                                                        // Only touch 0 is read, and only in the frame it
                                                        // begins.
                                                        Touch touch = Input.GetTouch(0);
                                                        if (touch.phase == TouchPhase.Began)
                                                        {
                                                                // A tutorial touch resumes play. PERFECTTIME is
                                                                // pushed back by the pause length: paused at 30.0,
                                                                // touched at 33.2, so PERFECTTIME 31.0 becomes 34.2.
                                                                // The animators restart and the parked velocity
                                                                // returns from Target.
                                                                if (howtoplay)
                                                                {
                                                                        if (phasehowtoplay == 5 || phasehowtoplay == 8)
                                                                        {
                                                                                // Phase 5 moves to 6, and phase 8 moves to 9.
                                                                                // Because the two ifs run in this order, a phase
                                                                                // just moved to 6 is not moved again.
                                                                                if (phasehowtoplay == 5)
                                                                                {
                                                                                        phasehowtoplay = 6;
                                                                                        
                                                                                }

                                                                                if (phasehowtoplay == 8)
                                                                                {
                                                                                        phasehowtoplay = 9;
                                                                                }

                                                                                howtoplaytext.gameObject.SetActive(false);
                                                                                howtoplayimage2.gameObject.SetActive(false);
                                                                                howtoplayimage.gameObject.SetActive(false);
                                                                                PERFECTTIME = PERFECTTIME + (Time.time - thowtoplay);
                                                                                PLAYER1.GetComponent<Animator>().speed = 1;
                                                                                PLAYER2.GetComponent<Animator>().speed = 1;

                                                                                rb.isKinematic = false;
                                                                                // Target held the paused velocity since the tutorial
                                                                                // pause. The shot computed below writes a new Target
                                                                                // through PLAYER1RETURN.
                                                                                rb.velocity = Target;
                                                                        }
                                                                }
                                                                
                                                                // Each new touch before the swing replaces the click
                                                                // time and the swipe start, so only the last touch
                                                                // before the swing counts.
                                                                TIMEATCLICK = Time.time;
                                                                HAVECLICKEDINNEWPHASE = true;
                                                                swipe_beginingpoint = Input.GetTouch(0).position;
                                                        }
                                                }
                                        }
                                }

                                // Swipe samples are gathered from the recorded touch until the
                                // shot is launched (DONE) or the window closes. The −10 sentinels
                                // were reset after the previous shot.
                                if (!DONE && Time.time <= PERFECTTIME + 0.1667f &&
                                    HAVECLICKEDINNEWPHASE)
                                {
                                        if (Input.touchCount > 0)
                                        {
                                                if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                                                    Input.GetTouch(0).phase == TouchPhase.Stationary ||
                                                    Input.GetTouch(0).phase == TouchPhase.Ended)
                                                {
                                                        swipe_endingpoint = Input.GetTouch(0).position;

                                                        Vector2 swipeDirection = swipe_endingpoint - swipe_beginingpoint;
                                                        swipeDirection = swipeDirection.normalized;
                                                        if (mx == -10f)
                                                        {
                                                                mx = swipeDirection.x;
                                                                mix = swipeDirection.x;
                                                        }
                                                        else
                                                        {
                                                                mx = Mathf.Max(mx, swipeDirection.x);
                                                                mix = Mathf.Min(mix, swipeDirection.x);
                                                        }

                                                        if (my == -10f)
                                                        {
                                                                my = swipeDirection.y;
                                                                miy = swipeDirection.y;
                                                        }
                                                        else
                                                        {
                                                                my = Mathf.Max(my, swipeDirection.y);
                                                                miy = Mathf.Min(miy, swipeDirection.y);
                                                        }
                                                }
                                        }
                                }

                                // The swing needs the player in place and a recorded touch. An
                                // early touch swings exactly at PERFECTTIME, and a late one swings
                                // at once. Example: PERFECTTIME 40.0 with a touch at 39.8 swings
                                // at 40.0; a touch at 40.1 swings at 40.1.
                                if (isReachedDestination && HAVECLICKEDINNEWPHASE &&
                                    !DIDANIMATED)
                                {
                                        if ((TIMEATCLICK <= PERFECTTIME && Time.time >= PERFECTTIME) ||
                                            (TIMEATCLICK > PERFECTTIME && Time.time >= TIMEATCLICK))
                                        {
                                                // DIDANIMATED stops a second swing and also keeps
                                                // the missed-ball check from firing for this shot.
                                                DIDANIMATED = true;
                                                AudioManager.instance.MUSIC2.PlayOneShot(AudioManager.instance.turn);
                                                TIMEDIDANIMATED = Time.time;
                                                timeAtClick.text = TIMEATCLICK.ToString();
                                                perfectTime.text = PERFECTTIME.ToString();
                                                deltaTime.text = (PERFECTTIME - TIMEATCLICK).ToString();
                                                // Hit1 is played when standing right of the strike
                                                // point (larger x), Hit2 otherwise, the same side
                                                // rule as the Ready animations.
                                                if (PLAYER1.transform.position.x > DESTINATION.x)
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Hit1");
                                                }
                                                else
                                                {
                                                        PLAYER1.GetComponent<Animator>().Play("Hit2");
                                                }
                                                
                                                // The swing is reported through the Rpc method on
                                                // player 1's client, before the shot itself is
                                                // computed.
                                                interf.CallRpcplayer1return();
                                        }
                                }

                                // The ball leaves the racket 0.1667 s after the swing starts.
                                // PLAYER1RETURN and UpT run, and DONE prevents a second launch.
                                if (DIDANIMATED && !DONE && Time.time >= TIMEDIDANIMATED + 0.1667f)
                                {
                                        PLAYER1RETURN();
                                        timelastclick = Time.time;
                                        DONE = true;
                                        UpT();
                                        hitted = true;

                                        // A return has only the 0.1 floor, not the serve's 0.35
                                        // floor before the bonus. Example: 0.8 with BONUSTIME 0.15
                                        // gives 0.65.
                                        TIME_TRAVEL -= BONUSTIME;
                                        TIME_TRAVEL = Mathf.Max(0.1f, TIME_TRAVEL);
                                        // The new velocity sends the ball so that the code below
                                        // treats Target as the landing point after TIME_TRAVEL.
                                        rb.velocity = BallisticVelocity_time(Target, TIME_TRAVEL);

                                        timeToCollide = Time.time + TIME_TRAVEL;
                                        // Upward speed after the bounce, as for serves. Example:
                                        // vy 3 and TIME_TRAVEL 0.7 give 3 − 6.867 = −3.867, so
                                        // 2.90.
                                        yCollision = rb.velocity.y - 9.81f * TIME_TRAVEL;
                                        yCollision *= -0.75f;
                                        // A return is not a serve, so a miss on it is not counted
                                        // as an ace.
                                        isServe = false;

                                        // Unlike the serve prediction, both branches here add 0.07
                                        // to the height 0.17 s after the bounce. With 2.90: 0.493
                                        // − 0.142 + 0.07 ≈ 0.42.
                                        float timeNeedToStayInPerfecetAreaTry1 = yCollision / 9.81f;
                                        if (timeNeedToStayInPerfecetAreaTry1 > 0.17f)
                                        {
                                                H1 = yCollision * 0.17f - 0.5f * 9.81f * 0.17f * 0.17f + 0.07f;
                                        }
                                        else
                                        {
                                                H1 = timeNeedToStayInPerfecetAreaTry1 * yCollision -
                                                     timeNeedToStayInPerfecetAreaTry1 *
                                                     timeNeedToStayInPerfecetAreaTry1 * 0.5f * 9.81f + 0.07f;
                                                H1 -= (0.17f - timeNeedToStayInPerfecetAreaTry1) *
                                                      (0.17f - timeNeedToStayInPerfecetAreaTry1) * 0.5f *
                                                      9.81f;
                                        }

                                        // The planned strike comes 0.17 s after the bounce, with
                                        // horizontal speed taken as 0.75 of launch.
                                        timeNeedToStayInPerfecetAreaTry1 = 0.17f;
                                        float destinationYTry1 = H1;
                                        float destinationXTry1 = rb.velocity.x * timeNeedToStayInPerfecetAreaTry1 *
                                                                 0.75f;
                                        float destinationZTry1 = rb.velocity.z * timeNeedToStayInPerfecetAreaTry1 *
                                                                 0.75f;
                                        DESTINATION = new Vector3(Target.x + destinationXTry1, destinationYTry1,
                                                Target.z + destinationZTry1);

                                        isReachedDestination = false;
                                        // PERFECTTIME for the planned strike. The receiver's
                                        // window closes at PERFECTTIME + 0.1667.
                                        PERFECTTIME = Time.time + TIME_TRAVEL +
                                                      timeNeedToStayInPerfecetAreaTry1 - 0.1667f;
                                        // A strike point deeper than z 17.5 on player 2's side is
                                        // pulled in to z 17.5. The time to reach it after the
                                        // bounce uses the 0.75 horizontal factor. Example: Target
                                        // z 15 and vz 20 give 2.5 / 15 ≈ 0.167 s.
                                        if (DESTINATION.z > 17.5f)
                                        {
                                                // The remaining distance to the limit is measured
                                                // from Target, which lies on player 2's side with
                                                // positive z.
                                                float distanceToLimit = 17.5f - Target.z;
                                                float timeToLimit =
                                                        distanceToLimit / Mathf.Abs(rb.velocity.z * 0.75f);
                                                float timeToApex = yCollision / 9.81f;
                                                // Height at the limit, rising or past the apex, plus
                                                // 0.07.
                                                if (timeToApex > timeToLimit)
                                                {
                                                        DESTINATION = new Vector3(
                                                                Target.x + rb.velocity.x * timeToLimit * 0.75f,
                                                                yCollision * timeToLimit -
                                                                timeToLimit * timeToLimit *
                                                                9.81f / 2f + 0.07f,
                                                                Target.z + rb.velocity.z * timeToLimit * 0.75f);
                                                }
                                                else
                                                {
                                                        DESTINATION = new Vector3(
                                                                Target.x + rb.velocity.x * timeToLimit * 0.75f,
                                                                yCollision * timeToApex - timeToApex * timeToApex *
                                                                9.81f / 2f + 0.07f - (timeToLimit - timeToApex) *
                                                                (timeToLimit - timeToApex) * 9.81f / 2f,
                                                                Target.z + rb.velocity.z * timeToLimit * 0.75f);
                                                }

                                                // PERFECTTIME follows the limited strike, and the
                                                // perfect-area time becomes the time to the limit.
                                                PERFECTTIME = Time.time + timeToLimit - 0.1667f + TIME_TRAVEL;
                                                timeNeedToStayInPerfecetAreaTry1 = timeToLimit;
                                        }

                                        // If player 2 cannot reach the bounce point in time, or
                                        // computerNetRushing is set, earlier strikes are tried.
                                        // The first is the ball in the air 0.175 s before it would
                                        // land (T1Try2 = TIME_TRAVEL − 0.175), measured from the
                                        // ball's current position.
                                        if (Vector3.Distance(PLAYER2.transform.position,
                                                            realtarget(PLAYER2.transform.position, DESTINATION, 2)) /
                                            Player2_Speed >
                                            PERFECTTIME - Time.time + 0.1667f || computerNetRushing)
                                        {
                                                // Example: TIME_TRAVEL 0.6 gives a strike 0.425 s
                                                // after the hit.
                                                float T1Try2 = TIME_TRAVEL - 0.175f;
                                                float maxPossibleTimeNeedCanStayInPerfectAreaTry2 = rb.velocity.y / 9.81f;
                                                float destinationYTry2;

                                                // The height term splits at the apex but equals y +
                                                // vy × T1Try2 − 4.905 × T1Try2² whatever the sign of
                                                // the apex time.
                                                Vector3 desTmpTry2 = new Vector3(
                                                        BALL.transform.position.x + rb.velocity.x * T1Try2,
                                                        BALL.transform.position.y + rb.velocity.y * maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                        0.5f * maxPossibleTimeNeedCanStayInPerfectAreaTry2 * maxPossibleTimeNeedCanStayInPerfectAreaTry2 * 9.81f
                                                        - (T1Try2 - maxPossibleTimeNeedCanStayInPerfectAreaTry2) * (T1Try2 - maxPossibleTimeNeedCanStayInPerfectAreaTry2) * 9.81f * 0.5f,
                                                        BALL.transform.position.z + rb.velocity.z * T1Try2);
                                                // The variable is reused for player 2's travel time
                                                // to that air point.
                                                maxPossibleTimeNeedCanStayInPerfectAreaTry2 = Vector3.Distance(PLAYER2.transform.position,
                                                                            realtarget(PLAYER2.transform.position,
                                                                                    desTmpTry2, 2)) /
                                                               Player2_Speed;
                                                // The air point is taken when player 2 can reach it
                                                // by then. The perfect-area time becomes −0.175,
                                                // which is negative because the strike comes before
                                                // the bounce.
                                                if (maxPossibleTimeNeedCanStayInPerfectAreaTry2 <=
                                                    T1Try2)
                                                {
                                                        DESTINATION = desTmpTry2;
                                                        PERFECTTIME = Time.time + T1Try2 - 0.1667f;
                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                T1Try2 - TIME_TRAVEL;
                                                }

                                                // If the receiver is still out of reach (or
                                                // net-rushing), the point 0.5 units past the net
                                                // plane is tried. Its time is (|z| + 0.5) / |vz|.
                                                // Example: ball at z −11 with vz 20 gives 11.5 / 20
                                                // = 0.575 s.
                                                if (Vector3.Distance(PLAYER2.transform.position,
                                                        realtarget(PLAYER2.transform.position,
                                                                DESTINATION, 2)) /
                                                    Player2_Speed >
                                                    PERFECTTIME - Time.time + 0.1667f || computerNetRushing)
                                                {
                                                        // This uses the ball's current distance to the net,
                                                        // since the ball has only just been struck.
                                                        T1Try2 = Mathf.Abs(BALL.transform.position.z) + 0.5f;
                                                        T1Try2 = T1Try2 / Mathf.Abs(rb.velocity.z);
                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 =
                                                                rb.velocity.y / 9.81f;

                                                        // Height there, rising only or past the apex; both
                                                        // forms equal plain projectile height from the
                                                        // current position.
                                                        if (maxPossibleTimeNeedCanStayInPerfectAreaTry2 > T1Try2)
                                                        {
                                                                destinationYTry2 =
                                                                        rb.transform.position.y +
                                                                        rb.velocity.y * T1Try2 -
                                                                        T1Try2 * T1Try2 * 0.5f * 9.81f;
                                                        }
                                                        else
                                                        {
                                                                destinationYTry2 =
                                                                        rb.transform.position.y +
                                                                        rb.velocity.y *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.5f * 9.81f -
                                                                        (T1Try2 -
                                                                         maxPossibleTimeNeedCanStayInPerfectAreaTry2) *
                                                                        (T1Try2 -
                                                                         maxPossibleTimeNeedCanStayInPerfectAreaTry2) *
                                                                        0.5f *
                                                                        9.81f;
                                                        }

                                                        // rb.transform is the ball's own transform, so this
                                                        // is the same position BALL.transform gives.
                                                        desTmpTry2 = new Vector3(
                                                                rb.transform.position.x +
                                                                rb.velocity.x * T1Try2,
                                                                destinationYTry2,
                                                                rb.transform.position.z +
                                                                rb.velocity.z * T1Try2);
                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 =
                                                                Vector3.Distance(PLAYER2.transform.position,
                                                                    realtarget(PLAYER2.transform.position,
                                                                        desTmpTry2, 2)) /
                                                                Player2_Speed;
                                                        // This check accepts only a strictly shorter travel
                                                        // time than the ball's, unlike the ≤ used for the
                                                        // first air point.
                                                        if (maxPossibleTimeNeedCanStayInPerfectAreaTry2 <
                                                            T1Try2)
                                                        {
                                                                DESTINATION = desTmpTry2;
                                                                PERFECTTIME = Time.time + T1Try2 - 0.1667f;
                                                                timeNeedToStayInPerfecetAreaTry1 =
                                                                        T1Try2 - TIME_TRAVEL;
                                                        }
                                                }

                                                // If neither air point works, the strike moves to
                                                // where the bounced ball reaches player 2's depth,
                                                // as in the serve fallback. This replaces an
                                                // accepted air point only when that point is also
                                                // out of reach.
                                                if (Vector3.Distance(PLAYER2.transform.position,
                                                        realtarget(PLAYER2.transform.position,
                                                                DESTINATION, 2)) /
                                                    Player2_Speed >
                                                    PERFECTTIME - Time.time + 0.1667f)
                                                {
                                                        // Example: player 2 at z 12, Target z 9 and vz 18
                                                        // give 3 / 18 ≈ 0.167 s after the bounce.
                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 =
                                                                (Mathf.Abs(
                                                                         PLAYER2.transform.position.z) -
                                                                 Mathf.Abs(
                                                                         Target.z)) /
                                                                Mathf.Abs(rb.velocity.z);
                                                        float timeToApex =
                                                                yCollision / 9.81f;
                                                        // The height is taken on the rise if the rebound has
                                                        // not peaked by then, otherwise after the apex, plus
                                                        // 0.07 either way.
                                                        if (timeToApex >
                                                            maxPossibleTimeNeedCanStayInPerfectAreaTry2)
                                                        {
                                                                DESTINATION = new Vector3(
                                                                        Target.x +
                                                                        rb.velocity.x *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f,
                                                                        yCollision *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        9.81f / 2f +
                                                                        0.07f,
                                                                        Target.z +
                                                                        rb.velocity.z *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f)
                                                                    ;
                                                        }
                                                        else
                                                        {
                                                                DESTINATION = new Vector3(
                                                                        Target.x +
                                                                        rb.velocity.x *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f,
                                                                        yCollision * timeToApex - timeToApex * timeToApex *
                                                                        9.81f / 2f + 0.07f - (maxPossibleTimeNeedCanStayInPerfectAreaTry2 - timeToApex) *
                                                                        (maxPossibleTimeNeedCanStayInPerfectAreaTry2 - timeToApex) * 9.81f / 2f,
                                                                        Target.z +
                                                                        rb.velocity.z *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f)
                                                                    ;
                                                        }

                                                        // PERFECTTIME follows this last fallback, while the
                                                        // perfect-area time keeps its earlier value.
                                                        PERFECTTIME = Time.time +
                                                                      maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                                      0.1667f + TIME_TRAVEL;
                                                }
                                        }

                                        // perfectAreaTime is taken here, before the net loops
                                        // reuse the variable for apex times.
                                        float perfectAreaTime = timeNeedToStayInPerfecetAreaTry1;
                                        // timeToNet is the time for the ball to reach the net plane from
                                        // its current position. The net-height loops below use it
                                        // in place of t1.
                                        float timeToNet = Mathf.Abs(BALL.transform.position.z /
                                                              rb.velocity.z);
                                        // Net-bound return: vy is reduced until the net-plane
                                        // height falls below 0.9 (÷ 1.1 rising, ÷ 0.9 falling, [0,
                                        // 0.1) replaced by −0.5).
                                        if (gonnaToCollideWithNet)
                                        {
                                                while (true)
                                                {
                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                rb.velocity.y / 9.81f;
                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                            timeNeedToStayInPerfecetAreaTry1 >= timeToNet)
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y * timeToNet -
                                                                                   9.81f * timeToNet * timeToNet *
                                                                                   0.5f;
                                                        }
                                                        else
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y *
                                                                                   timeNeedToStayInPerfecetAreaTry1 -
                                                                                   9.81f *
                                                                                   timeNeedToStayInPerfecetAreaTry1 *
                                                                                   timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   9.81f *
                                                                                   0.5f;
                                                        }

                                                        // The loop stops once the ball is predicted under
                                                        // 0.9 at the net plane.
                                                        if (destinationYTry1 - 0.9 >= 0)
                                                        {
                                                                if (timeNeedToStayInPerfecetAreaTry1 > 0)
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y / 1.1f,
                                                                                rb.velocity.z);
                                                                }
                                                                else
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y / 0.9f,
                                                                                rb.velocity.z);
                                                                }

                                                                if (rb.velocity.y < 0.1f &&
                                                                    rb.velocity.y >= 0f)
                                                                {
                                                                        rb.velocity = new Vector3(
                                                                                rb.velocity.x,
                                                                                -0.5f,
                                                                                rb.velocity.z);
                                                                }
                                                        }
                                                        else
                                                        {
                                                                break;
                                                        }
                                                }
                                        }
                                        else
                                        {
                                                // Clearing return: vy is raised until the net-plane
                                                // height passes 1.18 (× 1.2 rising, × 0.8 falling,
                                                // (−0.5, 0) replaced by 0.5).
                                                while (true)
                                                {
                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                rb.velocity.y / 9.81f;
                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                            timeNeedToStayInPerfecetAreaTry1 >= timeToNet)
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y * timeToNet -
                                                                                   9.81f * timeToNet * timeToNet *
                                                                                   0.5f;
                                                        }
                                                        else
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y *
                                                                                   timeNeedToStayInPerfecetAreaTry1 -
                                                                                   9.81f *
                                                                                   timeNeedToStayInPerfecetAreaTry1 *
                                                                                   timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   9.81f *
                                                                                   0.5f;
                                                        }

                                                        // The loop stops once the ball is predicted above
                                                        // 1.18 at the net plane.
                                                        if (destinationYTry1 - 1.18 <= 0)
                                                        {
                                                                if (timeNeedToStayInPerfecetAreaTry1 > 0)
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y * 1.2f,
                                                                                rb.velocity.z);
                                                                }
                                                                else
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y * 0.8f,
                                                                                rb.velocity.z);
                                                                }

                                                                if (rb.velocity.y > -0.5f &&
                                                                    rb.velocity.y < 0f)
                                                                {
                                                                        rb.velocity = new Vector3(
                                                                                rb.velocity.x,
                                                                                0.5f,
                                                                                rb.velocity.z);
                                                                }
                                                        }
                                                        else
                                                        {
                                                                break;
                                                        }
                                                }
                                        }

                                        // The strike point drops to ground level for movement and
                                        // side tests. mx and my go back to the −10 sentinel for
                                        // the next swipe.
                                        DESTINATION.y = 0f;
                                        // didCollideWithNet, the swing flags and the arrival flag
                                        // are cleared so player 2 starts the next phase fresh.
                                        mx = my = -10f;
                                        HAVECLICKEDINNEWPHASE = false;
                                        didCollideWithNet = false;
                                        didAdjustBall = false;
                                        isReachedDestination = false;
                                        DIDANIMATED = false;
                                        DONE = false;

                                        // The turn passes to player 2.
                                        Player1HittingTurn = !Player1HittingTurn;
                                        // With a computer player 2, its click is preset to
                                        // PERFECTTIME, so the swing condition can hold as soon as
                                        // it has arrived.
                                        if (GAMEMANAGER.isPlayer2Computer)
                                        {
                                                TIMEATCLICK = PERFECTTIME;
                                                HAVECLICKEDINNEWPHASE = true;
                                        }

                                        // Debug rays mark the new strike point in the Scene view.
                                        Debug.DrawRay(new Vector3(DESTINATION.x, -1 * H1, DESTINATION.z),
                                                new Vector3(0, 10f, 0) * 10f, Color.blue, 1.5f);
                                        Debug.DrawRay(new Vector3(DESTINATION.x, H1, DESTINATION.z),
                                                new Vector3(0, 10f, 0) * 10f, Color.green, 0.5f);
                                        // Player 2's stand point depends on its side of the strike
                                        // point, exactly as after a serve.
                                        if (PLAYER2.GetComponent<CharacterController>().transform.position.x <
                                            DESTINATION.x)
                                        {
                                                PLAYER2DESTINATION = DESTINATION + new Vector3(-0.9f, 0f, 0.8f);
                                                PLAYER2DESTINATION.y = PLAYER2
                                                        .GetComponent<CharacterController>().transform.position.y;
                                                // Player 1 recovers to (0, y, −12), or to (0, y,
                                                // −1.5) while Player1NetRushing is on.
                                                if (!Player1NetRushing.isOn)
                                                {
                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                PLAYER1.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                -12f);
                                                }
                                                else
                                                {
                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                PLAYER1.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                -1.5f);
                                                }
                                        }
                                        else
                                        {
                                                PLAYER2DESTINATION = DESTINATION + new Vector3(0.85f, 0f, 0.85f);
                                                PLAYER2DESTINATION.y = PLAYER2
                                                        .GetComponent<CharacterController>()
                                                        .transform.position.y;
                                                if (!Player1NetRushing.isOn)
                                                {
                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                PLAYER1.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                -12f);
                                                }
                                                else
                                                {
                                                        PLAYER1DESTINATION = new Vector3(0,
                                                                PLAYER1.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                -1.5f);
                                                }
                                        }

                                        // cant is set when player 2 cannot reach its stand point
                                        // before PERFECTTIME + 0.1667.
                                        if (Vector3.Distance(PLAYER2DESTINATION, PLAYER2.transform.position) /
                                            Player2_Speed >
                                            PERFECTTIME - Time.time + 0.1667f)
                                        {
                                                cant = true;
                                        }
                                        else
                                        {
                                                cant = false;
                                        }

                                        // Both players face their run direction until arrival.
                                        PLAYER2.transform.rotation =
                                                Quaternion.LookRotation(PLAYER2DESTINATION -
                                                                        PLAYER2.transform.position);
                                        PLAYER1.transform.rotation =
                                                Quaternion.LookRotation(PLAYER1DESTINATION -
                                                                        PLAYER1.transform.position);
                                        // The return is reported through the Rpc method with the
                                        // full shot data, just like the serve message.
                                        interf.CallRpcplayer1return2(TIME_TRAVEL, Target, OUT, gonnaToCollideWithNet, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
                                }
                        }
                }
                else if (!Player1HittingTurn && !didCollideWithNet)
                {
                        // Rally step with player 2 to strike: player 1 recovers at half speed and
                        // player 2 runs at full speed.
                        CharacterController player1 = PLAYER1.GetComponent<CharacterController>();
                        CharacterController player2 = PLAYER2.GetComponent<CharacterController>();
                        // Player 1 moves while at least 0.05 away, using ≥ where the other branch
                        // uses >.
                        float dist1 = Vector3.Distance(player1.transform.position, PLAYER1DESTINATION);
                        if (dist1 >= 0.05f)
                        {
                                MoveDirection = PLAYER1DESTINATION - player1.transform.position;
                                // Example: Player1_Speed 15 gives 15 × 0.02 × 0.5 = 0.15 units per
                                // step.
                                MoveDirection = MoveDirection.normalized * Player1_Speed * Time.deltaTime * 0.5f;
                                if (dist1 <= MoveDirection.magnitude)
                                {
                                        player1.transform.position = PLAYER1DESTINATION;
                                        player1.Move(Vector3.zero);
                                        PLAYER1.transform.rotation = Quaternion.LookRotation(Vector3.forward);
                                }
                                else
                                {
                                        player1.Move(MoveDirection);
                                        if (Vector3.Distance(player1.transform.position, PLAYER1DESTINATION) <=
                                            0.05f)
                                        {
                                                player1.Move(Vector3.zero);
                                                PLAYER1.transform.rotation = Quaternion.LookRotation(Vector3.forward);
                                        }
                                }

                                PLAYER1.GetComponent<Animator>().SetFloat("Speed", player1.velocity.magnitude);
                        }

                        float dist2 = Vector3.Distance(player2.transform.position, PLAYER2DESTINATION);

                        // Player 2 runs until within 0.01, snapping onto the point when the step
                        // would overshoot.
                        if (dist2 > 0.01f)
                        {
                                MoveDirection = PLAYER2DESTINATION - player2.transform.position;
                                // Example: Player2_Speed 18 gives 0.36 units per step at the
                                // default fixed step.
                                MoveDirection = Player2_Speed * Time.deltaTime * MoveDirection.normalized;
                                if (MoveDirection.magnitude >= dist2)
                                {
                                        player2.transform.position = PLAYER2DESTINATION;
                                        player2.Move(Vector3.zero);
                                }
                                else
                                {
                                        player2.Move(MoveDirection);
                                }

                                PLAYER2.GetComponent<Animator>().SetFloat("Speed", player2.velocity.magnitude);
                                // On arrival player 2 stops, faces −z and readies within the
                                // window. "Ready2" is played for larger x and "Ready1" for smaller
                                // x, the reverse of player 1, since player 2 faces the other way.
                                if (Vector3.Distance(player2.transform.position, PLAYER2DESTINATION) <= 0.01f)
                                {
                                        PLAYER2.GetComponent<Animator>().SetFloat("Speed", 0);
                                        Quaternion rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
                                        PLAYER2.transform.rotation =
                                                Quaternion.Lerp(PLAYER2.transform.rotation, rotation, 1f);
                                        // Past the window, player 2's "Idle" flag is set instead.
                                        if (Time.time <= PERFECTTIME + 0.1667f)
                                        {
                                                if (PLAYER2.transform.position.x > DESTINATION.x)
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Ready2");
                                                }
                                                else
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Ready1");
                                                }

                                                isReachedDestination = true;
                                                // TIMEATCLICK is written on every step while player
                                                // 2 stands in place inside the window. It runs
                                                // before the touch code below, so a touch in this
                                                // step still sets its own time, but a touch from an
                                                // earlier step is replaced.
                                                TIMEATCLICK = Time.time;
                                        }
                                        else
                                        {
                                                // The Idle bool is set rather than the Idle state
                                                // being played, unlike player 1's branch.
                                                PLAYER2.GetComponent<Animator>().SetBool("Idle", true);
                                        }
                                }

                                // Player 2's stretch animation plays once from 0.2 s before
                                // PERFECTTIME, without turning toward the ball.
                                if (cant && Time.time - PERFECTTIME > -0.2)
                                {
                                        PLAYER2.GetComponent<Animator>().Play("return123");
                                        cant = false;
                                }
                        }

                        // Only player 2's client reads touches for this return and computes the
                        // shot.
                        if (GAMEMANAGER.WhoIAm == 2)
                        {
                                if (!DIDANIMATED)
                                {
                                        // Same window rule as for player 1: until PERFECTTIME +
                                        // 0.1667, or in tutorial phases 5 and 8 from one second
                                        // after the pause.
                                        if ((howtoplay && (phasehowtoplay == 5 || phasehowtoplay == 8) && Time.time >= thowtoplay + 1f) ||
                                            (!howtoplay && Time.time <= PERFECTTIME + 0.1667f))
                                        {
                                                if (Input.touchCount > 0)
                                                {
                                                        Touch touch = Input.GetTouch(0);
                                                        if (touch.phase == TouchPhase.Began)
                                                        {
                                                                // Tutorial resume with the pause length added to
                                                                // PERFECTTIME and the parked velocity restored.
                                                                if (howtoplay)
                                                                {
                                                                        if (phasehowtoplay == 5 || phasehowtoplay == 8)
                                                                        {
                                                                                if (phasehowtoplay == 5)
                                                                                {
                                                                                        phasehowtoplay = 6;
                                                                                        
                                                                                }

                                                                                if (phasehowtoplay == 8)
                                                                                {
                                                                                        phasehowtoplay = 9;
                                                                                }
                                                                                
                                                                                howtoplaytext.gameObject.SetActive(false);
                                                                                howtoplayimage2.gameObject.SetActive(false);
                                                                                howtoplayimage.gameObject.SetActive(false);
                                                                                // Example: PERFECTTIME 12.0, paused at 11.4 and
                                                                                // touched at 13.9, becomes 14.5.
                                                                                PERFECTTIME = PERFECTTIME + (Time.time - thowtoplay);
                                                                                PLAYER1.GetComponent<Animator>().speed = 1;
                                                                                PLAYER2.GetComponent<Animator>().speed = 1;

                                                                                rb.isKinematic = false;
                                                                                rb.velocity = Target;
                                                                        }
                                                                }
                                                                
                                                                // The last touch before the swing sets the click
                                                                // time and the swipe start.
                                                                TIMEATCLICK = Time.time;
                                                                HAVECLICKEDINNEWPHASE = true;
                                                                swipe_beginingpoint = Input.GetTouch(0).position;
                                                        }
                                                }
                                        }
                                }

                                // Swipe samples widen mx/mix and my/miy until the shot is launched
                                // or the window closes.
                                if (!DONE && Time.time <= PERFECTTIME + 0.1667f &&
                                    HAVECLICKEDINNEWPHASE)
                                {
                                        if (Input.touchCount > 0)
                                        {
                                                if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                                                    Input.GetTouch(0).phase == TouchPhase.Stationary ||
                                                    Input.GetTouch(0).phase == TouchPhase.Ended)
                                                {
                                                        swipe_endingpoint = Input.GetTouch(0).position;

                                                        Vector2 swipeDirection = swipe_endingpoint - swipe_beginingpoint;
                                                        swipeDirection = swipeDirection.normalized;
                                                        if (mx == -10f)
                                                        {
                                                                mx = swipeDirection.x;
                                                                mix = swipeDirection.x;
                                                        }
                                                        else
                                                        {
                                                                mx = Mathf.Max(mx, swipeDirection.x);
                                                                mix = Mathf.Min(mix, swipeDirection.x);
                                                        }

                                                        if (my == -10f)
                                                        {
                                                                my = swipeDirection.y;
                                                                miy = swipeDirection.y;
                                                        }
                                                        else
                                                        {
                                                                my = Mathf.Max(my, swipeDirection.y);
                                                                miy = Mathf.Min(miy, swipeDirection.y);
                                                        }
                                                }
                                        }
                                }

                                // The swing happens at PERFECTTIME for an early touch, or at
                                // TIMEATCLICK for a late one, once player 2 is in place.
                                if (isReachedDestination && HAVECLICKEDINNEWPHASE &&
                                    !DIDANIMATED)
                                {
                                        // Since TIMEATCLICK is refreshed to the current time on
                                        // each step player 2 stands in place, after PERFECTTIME
                                        // the second test holds straight away.
                                        if ((TIMEATCLICK <= PERFECTTIME && Time.time >= PERFECTTIME) ||
                                            (TIMEATCLICK > PERFECTTIME && Time.time >= TIMEATCLICK))
                                        {
                                                DIDANIMATED = true;
                                                AudioManager.instance.MUSIC2.PlayOneShot(AudioManager.instance.turn);
                                                TIMEDIDANIMATED = Time.time;
                                                timeAtClick.text = TIMEATCLICK.ToString();
                                                perfectTime.text = PERFECTTIME.ToString();
                                                deltaTime.text = (PERFECTTIME - TIMEATCLICK).ToString();

                                                // Hit2 for larger x and Hit1 otherwise, matching the
                                                // Ready choice above.
                                                if (PLAYER2.transform.position.x > DESTINATION.x)
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Hit2");
                                                }
                                                else
                                                {
                                                        PLAYER2.GetComponent<Animator>().Play("Hit1");
                                                }

                                                // The swing is reported through the Cmd method.
                                                interf.CallCmdplayer2return();
                                        }
                                }

                                // The ball leaves 0.1667 s after the swing: PLAYER2RETURN and UpT
                                // run, and DONE blocks a repeat.
                                if (DIDANIMATED && !DONE && Time.time >= TIMEDIDANIMATED + 0.1667f)
                                {
                                        PLAYER2RETURN();
                                        timelastclick = Time.time;
                                        DONE = true;
                                        UpT();
                                        hitted = true;

                                        // Flight time minus BONUSTIME, with a floor of 0.1.
                                        // Example: 0.12 with BONUSTIME 0.05 gives 0.07, raised to
                                        // 0.1.
                                        TIME_TRAVEL -= BONUSTIME;
                                        TIME_TRAVEL = Mathf.Max(0.1f, TIME_TRAVEL);
                                        rb.velocity = BallisticVelocity_time(Target, TIME_TRAVEL);

                                        timeToCollide = Time.time + TIME_TRAVEL;
                                        // Upward speed after the bounce. Example: vy 4 and
                                        // TIME_TRAVEL 0.9 give 4 − 8.829 = −4.829, so 3.62.
                                        yCollision = rb.velocity.y - 9.81f * TIME_TRAVEL;
                                        yCollision *= -0.75f;
                                        isServe = false;

                                        // Height 0.17 s after the bounce plus 0.07, both branches
                                        // equal. With 3.62: 0.615 − 0.142 + 0.07 ≈ 0.54.
                                        float timeNeedToStayInPerfecetAreaTry1 = yCollision / 9.81f;
                                        if (timeNeedToStayInPerfecetAreaTry1 > 0.17f)
                                        {
                                                H1 = yCollision * 0.17f - 0.5f * 9.81f * 0.17f * 0.17f + 0.07f;
                                        }
                                        else
                                        {
                                                H1 = timeNeedToStayInPerfecetAreaTry1 * yCollision -
                                                     timeNeedToStayInPerfecetAreaTry1 *
                                                     timeNeedToStayInPerfecetAreaTry1 * 0.5f * 9.81f + 0.07f;
                                                H1 -= (0.17f - timeNeedToStayInPerfecetAreaTry1) *
                                                      (0.17f - timeNeedToStayInPerfecetAreaTry1) * 0.5f *
                                                      9.81f;
                                        }

                                        // The strike is planned 0.17 s after the bounce, with
                                        // horizontal speed at 0.75 of launch.
                                        timeNeedToStayInPerfecetAreaTry1 = 0.17f;
                                        float destinationYTry1 = H1;
                                        float destinationXTry1 = rb.velocity.x * timeNeedToStayInPerfecetAreaTry1 *
                                                                 0.75f;
                                        float destinationZTry1 = rb.velocity.z * timeNeedToStayInPerfecetAreaTry1 *
                                                                 0.75f;
                                        DESTINATION = new Vector3(Target.x + destinationXTry1, destinationYTry1,
                                                Target.z + destinationZTry1);

                                        isReachedDestination = false;
                                        // The strike window for player 1 closes at PERFECTTIME +
                                        // 0.1667.
                                        PERFECTTIME = Time.time + TIME_TRAVEL +
                                                      timeNeedToStayInPerfecetAreaTry1 - 0.1667f;

                                        // Depth limit on player 1's side: a strike point past z
                                        // −17.5 is pulled in to −17.5.
                                        if (DESTINATION.z < -17.5f)
                                        {
                                                // Target.z is negative here, so 17.5 + Target.z is
                                                // the distance left. Example: Target z −15.5 with vz
                                                // −24 gives 2.0 / 18 ≈ 0.111 s.
                                                float distanceToLimit = 17.5f + Target.z;
                                                float timeToLimit =
                                                        distanceToLimit / Mathf.Abs(rb.velocity.z * 0.75f);
                                                float timeToApex = yCollision / 9.81f;
                                                // Height at the limit, either on the rise or after
                                                // the apex, plus 0.07.
                                                if (timeToApex > timeToLimit)
                                                {
                                                        DESTINATION = new Vector3(
                                                                Target.x + rb.velocity.x * timeToLimit * 0.75f,
                                                                yCollision * timeToLimit -
                                                                timeToLimit * timeToLimit *
                                                                9.81f / 2f + 0.07f,
                                                                Target.z + rb.velocity.z * timeToLimit * 0.75f);
                                                }
                                                else
                                                {
                                                        DESTINATION = new Vector3(
                                                                Target.x + rb.velocity.x * timeToLimit * 0.75f,
                                                                yCollision * timeToApex - timeToApex * timeToApex *
                                                                9.81f / 2f + 0.07f - (timeToLimit - timeToApex) *
                                                                (timeToLimit - timeToApex) * 9.81f / 2f,
                                                                Target.z + rb.velocity.z * timeToLimit * 0.75f);
                                                }

                                                // PERFECTTIME follows the limited point, and the
                                                // perfect-area time becomes the time to the limit.
                                                PERFECTTIME = Time.time + timeToLimit - 0.1667f + TIME_TRAVEL;
                                                timeNeedToStayInPerfecetAreaTry1 = timeToLimit;
                                        }

                                        // If player 1 cannot reach the planned point, or
                                        // computerNetRushing is set, the air strike 0.175 s before
                                        // landing is tried first.
                                        if (Vector3.Distance(PLAYER1.transform.position,
                                                            realtarget(PLAYER1.transform.position, DESTINATION, 1)) /
                                            Player1_Speed >
                                            PERFECTTIME - Time.time + 0.1667f || computerNetRushing)
                                        {
                                                // Example: TIME_TRAVEL 0.5 gives an air strike 0.325
                                                // s after the hit.
                                                float T1Try2 = TIME_TRAVEL - 0.175f;
                                                float maxPossibleTimeNeedCanStayInPerfectAreaTry2 = rb.velocity.y / 9.81f;
                                                float destinationYTry2;
                                                // The height term is projectile height from the
                                                // ball's current position at T1Try2.
                                                Vector3 desTmpTry2 = new Vector3(
                                                        BALL.transform.position.x + rb.velocity.x * T1Try2,
                                                        BALL.transform.position.y +
                                                        rb.velocity.y * maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                        0.5f * maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 * 9.81f
                                                        - (T1Try2 - maxPossibleTimeNeedCanStayInPerfectAreaTry2) *
                                                        (T1Try2 - maxPossibleTimeNeedCanStayInPerfectAreaTry2) *
                                                        9.81f * 0.5f,
                                                        BALL.transform.position.z + rb.velocity.z * T1Try2);

                                                maxPossibleTimeNeedCanStayInPerfectAreaTry2 = Vector3.Distance(
                                                                           PLAYER1.transform.position,
                                                                           realtarget(
                                                                                   PLAYER1.transform.position,
                                                                                   desTmpTry2, 1)) /
                                                                   Player1_Speed;
                                                // The air point is taken when player 1 can get there
                                                // in time, and the perfect-area time becomes −0.175.
                                                if (maxPossibleTimeNeedCanStayInPerfectAreaTry2 <=
                                                    T1Try2)
                                                {
                                                        DESTINATION = desTmpTry2;
                                                        PERFECTTIME = Time.time + T1Try2 - 0.1667f;
                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                T1Try2 - TIME_TRAVEL;
                                                }

                                                // If the receiver is still out of reach, the point
                                                // 0.5 past the net plane is tried. Example: ball at
                                                // z 9 with vz −18 gives 9.5 / 18 ≈ 0.53 s.
                                                if (Vector3.Distance(
                                                            PLAYER1.transform.position,
                                                            realtarget(PLAYER1.transform.position, DESTINATION,
                                                                    1)) /
                                                    Player1_Speed >
                                                    PERFECTTIME - Time.time + 0.1667f || computerNetRushing)
                                                {
                                                        // This uses the distance from the ball's current
                                                        // position to 0.5 beyond the net.
                                                        T1Try2 = Mathf.Abs(BALL.transform.position.z) + 0.5f;
                                                        T1Try2 = T1Try2 / Mathf.Abs(rb.velocity.z);
                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 =
                                                                rb.velocity.y / 9.81f;

                                                        // Both height forms equal y + vy × t − 4.905 × t².
                                                        if (maxPossibleTimeNeedCanStayInPerfectAreaTry2 > T1Try2)
                                                        {
                                                                destinationYTry2 =
                                                                        rb.transform.position.y +
                                                                        rb.velocity.y * T1Try2 -
                                                                        T1Try2 * T1Try2 * 0.5f * 9.81f;
                                                        }
                                                        else
                                                        {
                                                                destinationYTry2 =
                                                                        rb.transform.position.y +
                                                                        rb.velocity.y *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.5f * 9.81f -
                                                                        (T1Try2 -
                                                                         maxPossibleTimeNeedCanStayInPerfectAreaTry2) *
                                                                        (T1Try2 -
                                                                         maxPossibleTimeNeedCanStayInPerfectAreaTry2) *
                                                                        0.5f *
                                                                        9.81f;
                                                        }

                                                        desTmpTry2 = new Vector3(
                                                                rb.transform.position.x +
                                                                rb.velocity.x * T1Try2,
                                                                destinationYTry2,
                                                                rb.transform.position.z +
                                                                rb.velocity.z * T1Try2);

                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 =
                                                                Vector3.Distance(PLAYER1.transform.position,
                                                                    realtarget(
                                                                            PLAYER1.transform.position,
                                                                            desTmpTry2, 1)) /
                                                                Player1_Speed;
                                                        // Accepted only when player 1 needs strictly less
                                                        // time than the ball.
                                                        if (maxPossibleTimeNeedCanStayInPerfectAreaTry2 <
                                                            T1Try2)
                                                        {
                                                                DESTINATION = desTmpTry2;
                                                                PERFECTTIME = Time.time + T1Try2 - 0.1667f;
                                                                timeNeedToStayInPerfecetAreaTry1 =
                                                                        T1Try2 - TIME_TRAVEL;
                                                        }
                                                }

                                                // Last fallback: the bounced ball at player 1's
                                                // depth, used only if the chosen point is still out
                                                // of reach.
                                                if (Vector3.Distance(
                                                            PLAYER1.transform.position,
                                                            realtarget(PLAYER1.transform.position, DESTINATION,
                                                                    1)) /
                                                    Player1_Speed >
                                                    PERFECTTIME - Time.time + 0.1667f)
                                                {
                                                        // Example: player 1 at z −12, Target z −10 and vz
                                                        // −16 give 2 / 16 = 0.125 s after the bounce.
                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 =
                                                                (Mathf.Abs(
                                                                         PLAYER1.transform.position.z) -
                                                                 Mathf.Abs(
                                                                         Target.z)) /
                                                                Mathf.Abs(rb.velocity.z);
                                                        float timeToApex =
                                                                yCollision / 9.81f;
                                                        if (timeToApex >
                                                            maxPossibleTimeNeedCanStayInPerfectAreaTry2)
                                                        {
                                                                DESTINATION = new Vector3(
                                                                        Target.x +
                                                                        rb.velocity.x *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f,
                                                                        yCollision *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        9.81f / 2f +
                                                                        0.07f,
                                                                        Target.z +
                                                                        rb.velocity.z *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f)
                                                                    ;
                                                        }
                                                        else
                                                        {
                                                                DESTINATION = new Vector3(
                                                                        Target.x +
                                                                        rb.velocity.x *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f,
                                                                        yCollision * timeToApex - timeToApex * timeToApex *
                                                                        9.81f / 2f + 0.07f - (maxPossibleTimeNeedCanStayInPerfectAreaTry2 - timeToApex) *
                                                                        (maxPossibleTimeNeedCanStayInPerfectAreaTry2 - timeToApex) * 9.81f / 2f,
                                                                        Target.z +
                                                                        rb.velocity.z *
                                                                        maxPossibleTimeNeedCanStayInPerfectAreaTry2 *
                                                                        0.75f)
                                                                    ;
                                                        }

                                                        // PERFECTTIME follows the fallback strike, and the
                                                        // perfect-area time takes the fallback time.
                                                        PERFECTTIME = Time.time +
                                                                      maxPossibleTimeNeedCanStayInPerfectAreaTry2 -
                                                                      0.1667f + TIME_TRAVEL;
                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                maxPossibleTimeNeedCanStayInPerfectAreaTry2;
                                                }
                                        }

                                        // perfectAreaTime is captured before the loops below reuse
                                        // the variable.
                                        float perfectAreaTime = timeNeedToStayInPerfecetAreaTry1;
                                        // Time for the ball to reach the net plane from where it
                                        // was just struck.
                                        float timeToNet = Mathf.Abs(BALL.transform.position.z /
                                                              rb.velocity.z);
                                        // Net-bound: vy is scaled until the net-plane height is
                                        // under 0.9.
                                        if (gonnaToCollideWithNet)
                                        {
                                                while (true)
                                                {
                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                rb.velocity.y / 9.81f;
                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                            timeNeedToStayInPerfecetAreaTry1 >= timeToNet)
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y * timeToNet -
                                                                                   9.81f * timeToNet * timeToNet *
                                                                                   0.5f;
                                                        }
                                                        else
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y *
                                                                                   timeNeedToStayInPerfecetAreaTry1 -
                                                                                   9.81f *
                                                                                   timeNeedToStayInPerfecetAreaTry1 *
                                                                                   timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   9.81f *
                                                                                   0.5f;
                                                        }

                                                        // The loop exits once the net-plane prediction is
                                                        // under 0.9.
                                                        if (destinationYTry1 - 0.9 >= 0)
                                                        {
                                                                if (timeNeedToStayInPerfecetAreaTry1 > 0)
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y / 1.1f,
                                                                                rb.velocity.z);
                                                                }
                                                                else
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y / 0.9f,
                                                                                rb.velocity.z);
                                                                }

                                                                if (rb.velocity.y < 0.1f &&
                                                                    rb.velocity.y >= 0f)
                                                                {
                                                                        rb.velocity = new Vector3(
                                                                                rb.velocity.x,
                                                                                -0.5f,
                                                                                rb.velocity.z);
                                                                }
                                                        }
                                                        else
                                                        {
                                                                break;
                                                        }
                                                }
                                        }
                                        else
                                        {
                                                // Clearing: vy is scaled until the net-plane height
                                                // exceeds 1.18.
                                                while (true)
                                                {
                                                        timeNeedToStayInPerfecetAreaTry1 =
                                                                rb.velocity.y / 9.81f;
                                                        if (timeNeedToStayInPerfecetAreaTry1 < 0 ||
                                                            timeNeedToStayInPerfecetAreaTry1 >= timeToNet)
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y * timeToNet -
                                                                                   9.81f * timeToNet * timeToNet *
                                                                                   0.5f;
                                                        }
                                                        else
                                                        {
                                                                destinationYTry1 = BALL.transform.position.y +
                                                                                   rb.velocity.y *
                                                                                   timeNeedToStayInPerfecetAreaTry1 -
                                                                                   9.81f *
                                                                                   timeNeedToStayInPerfecetAreaTry1 *
                                                                                   timeNeedToStayInPerfecetAreaTry1 * 0.5f -
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   (timeToNet - timeNeedToStayInPerfecetAreaTry1) *
                                                                                   9.81f *
                                                                                   0.5f;
                                                        }

                                                        // The loop exits once the net-plane prediction is
                                                        // over 1.18.
                                                        if (destinationYTry1 - 1.18 <= 0)
                                                        {
                                                                if (timeNeedToStayInPerfecetAreaTry1 > 0)
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y * 1.2f,
                                                                                rb.velocity.z);
                                                                }
                                                                else
                                                                {
                                                                        rb.velocity = new Vector3(rb.velocity.x,
                                                                                rb.velocity.y * 0.8f,
                                                                                rb.velocity.z);
                                                                }

                                                                if (rb.velocity.y > -0.5f &&
                                                                    rb.velocity.y < 0f)
                                                                {
                                                                        rb.velocity = new Vector3(
                                                                                rb.velocity.x,
                                                                                0.5f,
                                                                                rb.velocity.z);
                                                                }
                                                        }
                                                        else
                                                        {
                                                                break;
                                                        }
                                                }
                                        }

                                        // The strike point drops to the ground, the sentinels are
                                        // reset, and the net, adjust, arrival and swing flags are
                                        // cleared for player 1's next return.
                                        DESTINATION.y = 0f;
                                        mx = my = -10f;
                                        HAVECLICKEDINNEWPHASE = false;
                                        didCollideWithNet = false;
                                        didAdjustBall = false;
                                        isReachedDestination = false;
                                        DIDANIMATED = false;
                                        DONE = false;

                                        // The turn passes back to player 1.
                                        Player1HittingTurn = !Player1HittingTurn;

                                        Debug.DrawRay(new Vector3(DESTINATION.x, -1 * H1, DESTINATION.z),
                                                new Vector3(0, 10f, 0) * 10f, Color.blue, 1.5f);
                                        Debug.DrawRay(new Vector3(DESTINATION.x, H1, DESTINATION.z),
                                                new Vector3(0, 10f, 0) * 10f, Color.green, 0.5f);
                                        // Player 1's stand point: DESTINATION − (0.85, 0, 0.85)
                                        // when left of the strike point, or + (0.9, 0, −0.8) when
                                        // right. Either way it is a little behind the point on the
                                        // −z side.
                                        if (PLAYER1.GetComponent<CharacterController>().transform.position.x <
                                            DESTINATION.x)
                                        {
                                                PLAYER1DESTINATION = DESTINATION - new Vector3(0.85f, 0f, 0.85f);
                                                PLAYER1DESTINATION.y = PLAYER2
                                                        .GetComponent<CharacterController>().transform.position.y;
                                                // Player 2 recovers to (0, y, 12), or to (0, y, 1.5)
                                                // near the net when computerNetRushing is set.
                                                if (!computerNetRushing)
                                                {
                                                        PLAYER2DESTINATION = new Vector3(0,
                                                                PLAYER2.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                12f);
                                                }
                                                else
                                                {
                                                        PLAYER2DESTINATION = new Vector3(0,
                                                                PLAYER2.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                1.5f);
                                                }
                                        }
                                        else
                                        {
                                                // Example: DESTINATION (−1, 0, −9) with player 1 at
                                                // x 0 gives (−0.1, y, −9.8).
                                                PLAYER1DESTINATION = DESTINATION + new Vector3(0.9f, 0f, -0.8f);
                                                PLAYER1DESTINATION.y = PLAYER1
                                                        .GetComponent<CharacterController>()
                                                        .transform.position.y;
                                                if (!computerNetRushing)
                                                {
                                                        PLAYER2DESTINATION = new Vector3(0,
                                                                PLAYER2.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                12f);
                                                }
                                                else
                                                {
                                                        PLAYER2DESTINATION = new Vector3(0,
                                                                PLAYER2.GetComponent<CharacterController>()
                                                                        .transform
                                                                        .position.y,
                                                                1.5f);
                                                }
                                        }

                                        // cant is set when player 1 cannot reach its stand point
                                        // in time.
                                        if (Vector3.Distance(PLAYER1DESTINATION, PLAYER1.transform.position) /
                                            Player1_Speed >
                                            PERFECTTIME - Time.time + 0.1667f)
                                        {
                                                cant = true;
                                        }
                                        else
                                        {
                                                cant = false;
                                        }

                                        // Both players face their run directions.
                                        PLAYER2.transform.rotation =
                                                Quaternion.LookRotation(PLAYER2DESTINATION -
                                                                        PLAYER2.transform.position);
                                        PLAYER1.transform.rotation =
                                                Quaternion.LookRotation(PLAYER1DESTINATION -
                                                                        PLAYER1.transform.position);
                                        // The return is reported through the Cmd method with the
                                        // full shot data.
                                        interf.CallCmdplayer2return2(TIME_TRAVEL, Target, OUT, gonnaToCollideWithNet, DESTINATION, PLAYER1DESTINATION, PLAYER2DESTINATION, perfectAreaTime);
                                }
                        }
                }

                // Net contact for a ball flagged to hit the net, handled once per shot when the
                // ball first comes within 0.3 of z = 0.
                if (gonnaToCollideWithNet)
                {
                        // The 0.3 band is wide enough that a fast ball still lands inside it in at
                        // least one step. Example: at 20 units per second and 0.02 s per step the
                        // ball moves 0.4, which cannot jump the 0.6-wide band.
                        if (Mathf.Abs(BALL.transform.position.z) <= 0.3f && !didCollideWithNet)
                        {
                                // The player due to strike is turned to face the net and stopped,
                                // and the ball is sent back at speed 2.
                                if (Player1HittingTurn)
                                {
                                        PLAYER1.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1));
                                        PLAYER1.GetComponent<Animator>().SetFloat("Speed", 0);
                                        // Reflecting off a plane with normal along z flips only
                                        // the z component, and the result is the same for
                                        // Vector3.forward and Vector3.back. Example: (1, 0, 20)
                                        // becomes (1, 0, −20), which normalized and scaled to 2 is
                                        // about (0.1, 0, −2.0).
                                        rb.velocity =
                                                Vector3.Reflect(rb.velocity, Vector3.forward).normalized * 2F;
                                }
                                else
                                {
                                        PLAYER2.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
                                        PLAYER2.GetComponent<Animator>().SetFloat("Speed", 0);
                                        rb.velocity =
                                                Vector3.Reflect(rb.velocity, Vector3.back).normalized * 2F;
                                }

                                // didCollideWithNet stops this block from repeating and halts both
                                // rally branches, which require it to be false. From the next step
                                // the net outcome branch near the top takes over, unless the ball
                                // belonged to a failed serve.
                                didCollideWithNet = true;
                                // The impact time drives the net outcome's celebration and
                                // two-second award.
                                timeDidCollideWithNet = Time.time;
                                // A failed serve that also hits the net is counted as a fault here
                                // and restarts the two-second fault timer.
                                if (FAILED)
                                {
                                        time_detect_out_or_fail = Time.time;
                                        number_of_fail++;
                                        // A second fault makes a double fault: crowd active, the
                                        // receiver set as winner, cheer, and the message button
                                        // online.
                                        if (number_of_fail == 2)
                                        {
                                                audience = true;
                                                fault_text.text = "Double Fault";
                                                if (GAMEMANAGER.Player1Turn)
                                                {
                                                        persionisgonnatowin = 2;
                                                }
                                                else
                                                {
                                                        persionisgonnatowin = 1;
                                                }

                                                AudioManager.instance.MUSIC.PlayOneShot(
                                                        AudioManager.instance.cheer);
                                                if (GAMEMANAGER.isOnline)
                                                {
                                                        showmessagebutton();
                                                }
                                        }
                                        else
                                        {
                                                // A first fault plays the "let" sound and shows
                                                // "Fault".
                                                AudioManager.instance.INFO.PlayOneShot(AudioManager.instance.let);
                                                fault_text.text = "Fault";
                                        }
                                        
                                        // INFO shows the fault message until the new-point reset
                                        // hides it.
                                        INFO.gameObject.SetActive(true);
                                }
                        }
                }
                else
                {
                        // For a ball meant to clear the net, once per shot when it comes within
                        // 0.3 of z = 0, vy is recomputed so the ball reaches height 0.07 exactly
                        // at timeToCollide.
                        if (!didAdjustBall)
                        {
                                // didAdjustBall is set first, so the correction runs only once
                                // even though the ball stays in the band for several steps.
                                if (Mathf.Abs(BALL.transform.position.z) <= 0.3f)
                                {
                                        didAdjustBall = true;
                                        // w is how far gravity alone would drop the ball in the
                                        // time left, τ = timeToCollide − Time.time.
                                        float w = (timeToCollide - Time.time) *
                                                  (timeToCollide - Time.time) *
                                                  0.5f *
                                                  9.81f;
                                        float h;
                                        // With Δ = height − 0.07, both branches give vy = (w − Δ)
                                        // / τ. When w ≤ Δ the ball has to be pushed down, so vy is
                                        // negative or zero. Example: τ 0.4 and height 1.5 give Δ
                                        // 1.43 and w 0.785, so vy = (0.785 − 1.43) / 0.4 ≈ −1.61.
                                        if (w <= BALL.transform.position.y - 0.07f)
                                        {
                                                // Check: 1.5 − 1.61 × 0.4 − 0.785 ≈ 0.07, the target
                                                // height at landing.
                                                h = -((BALL.transform.position.y - 0.07f -
                                                       (timeToCollide - Time.time) *
                                                       (timeToCollide - Time.time) * 0.5f *
                                                       9.81f) / (timeToCollide - Time.time));
                                                rb.velocity = new Vector3(rb.velocity.x, h,
                                                        rb.velocity.z);
                                        }
                                        else
                                        {
                                                // Here gravity alone would drop the ball too far, so
                                                // vy is slightly upward. h is vy / 9.81 (19.62 is 2
                                                // × 9.81) and is multiplied back on the next line.
                                                // Example: τ 0.5 and height 1.0 give Δ 0.93 and w
                                                // 1.226, so h ≈ 0.0604 and vy ≈ 0.59.
                                                h = ((timeToCollide - Time.time) *
                                                     (timeToCollide - Time.time) * 9.81f
                                                     - 2f * (BALL.transform.position.y - 0.07f)) /
                                                    (19.62f * (timeToCollide - Time.time));
                                                // Multiplying by 9.81 undoes the division built into
                                                // h, so vy again equals (w − Δ) / τ.
                                                rb.velocity = new Vector3(rb.velocity.x, h * 9.81f,
                                                        rb.velocity.z);
                                        }
                                }
                        }
                }
        }
}
