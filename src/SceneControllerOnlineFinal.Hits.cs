/*
 * Turns a player's swipe and tap timing, or a random pick for the computer, into a landing point
 * (Target) and a speed bonus (BONUSTIME) for serves and returns. Each player hit averages the
 * swipe values into a direction and raycasts from a fixed court point against one physics layer.
 * It then pulls the tap time toward PERFECTTIME by the hitter's Goal stat, grades the gap, and
 * shows a cloned rating label. Badly timed hits can set gonnaToCollideWithNet or OUT. An out ball
 * is walked past the court edges and persionisgonnatowin is set, serves also raise FAILED, and UpT
 * turns the distance to Target into TIME_TRAVEL.
 */
using UnityEngine;
using UnityEngine.UI;
public partial class SceneControllerOnlineFinal : MonoBehaviour
{
    // The fields are declared in SceneControllerOnlineFinal.cs; those this part relies on:
    // gonnaToCollideWithNet: Set when a hit is graded so late, or in some cases so early, that the
    // ball goes into the net; returns clear it before grading.
    // TIME_TRAVEL: Flight time written by UpT: distance from the ball to Target divided by 25.
    // TIMEATCLICK: Time of the tap; each hit method overwrites it while pulling it toward
    // PERFECTTIME, so the raw value is first copied to a local.
    // PERFECTTIME: The ideal tap time; grading looks only at the gap between it and the adjusted
    // TIMEATCLICK.
    // BONUSTIME: Shot bonus from the timing grade plus Strong / 150, capped at 0.95 for returns and
    // 0.75 for serves.
    // persionisgonnatowin: Written when a shot is forced out: 1 by PLAYER2RETURN and the computer
    // serve, 2 by the other player hit methods.
    // phasehowtoplay: Tutorial step, read only by PLAYER1RETURN when howtoplay is set; steps 6 and
    // 9 change the shot.
    // chance: Percent compared with a roll of 0 to 99; in online play a roll at or below it gives
    // the computer serve the top bonus.
    // Target: Landing point of the current shot; every path ends by setting y to 0.07, except the
    // tutorial serve, which uses 0.1.
    // Player1NetRushing: Turned on by PLAYER2RETURN when the swipe's normalized z is below -0.7.
    // mx, my, mix, miy: mx and mix are averaged into the swipe's x, and my and miy into its z.
    // OUT: Out-of-court flag; early hits raise it, and the out walks below use it as their loop
    // condition.
    // howgood: Template label: each hit fills it in, clones it under canvas1 and hides it again.

    private void UpT()
    {
        // Example: a Target 10 units from the ball gives 10 / 25 = 0.4.
        TIME_TRAVEL = Vector3.Distance(Target, BALL.transform.position) / 25f;
    }
    /// <summary>
    /// Return hit by player 2: the swipe is mirrored on x and z and cast from (0,0,-6.35), then
    /// graded and scattered using Player2_Goal and Player2_Strong.
    /// </summary>
    private void PLAYER2RETURN()
    {
        BALL.GetComponent<TrailRenderer>().materials[0].color = Color.blue;
        BONUSTIME = 0f;

        // Only the direction of the averaged swipe matters, because it is normalized next.
        Vector3 moveDirection = new Vector3((mx + mix) / 2, 0, (my + miy) / 2);
        moveDirection = moveDirection.normalized;
        // A zero-length swipe normalizes to zero, so it is treated as straight along +z before
        // mirroring.
        if (moveDirection == Vector3.zero)
        {
            moveDirection = new Vector3(0f, 0f, 1f);
        }
        Vector3 v;
        Vector3 v2;
        RaycastHit hitz;
        // A swipe pointing mostly along -z counts as a net rush: it flags the toggle and casts
        // against layer 14, while any other swipe uses layer 10.
        if (moveDirection.z < -0.7f)
        {
            v = new Vector3(0, 0, -6.35f);
            Player1NetRushing.isOn = true;
            moveDirection.z *= -1;
            moveDirection.x *= -1;
            v2 = v + moveDirection;
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 14);
        }
        else
        {
            // Backward-leaning swipes are flattened to z = 0, so after mirroring the ray's z is
            // never positive.
            if (moveDirection.z <= 0)
            {
                moveDirection.z = 0;
            }
            moveDirection.z *= -1;
            moveDirection.x *= -1;
            v = new Vector3(0, 0, -6.35f);
            v2 = moveDirection + v;
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 10);
        }
        // Raw tap time, kept for the early-out test after TIMEATCLICK is changed.
        float rawTimeAtClick = TIMEATCLICK;
        // A tap more than 0.1667 early is clamped to exactly 0.1667 early, so a full Goal pull can
        // bring it all the way to PERFECTTIME.
        if (PERFECTTIME - TIMEATCLICK >= 0.1667f)
        {
            TIMEATCLICK = PERFECTTIME - 0.1667f;
        }
        // Goal pulls an early tap toward PERFECTTIME by up to 0.1667, never past it. Example:
        // Player2_Goal 50 gives 0.5 × 0.1667 = 0.0834, so a tap 0.12 early ends 0.0366 early and
        // rates NOT BAD; at Goal 100 or more every early tap becomes perfect.
        if (TIMEATCLICK <= PERFECTTIME)
        {
            TIMEATCLICK += Mathf.Min(1, GAMEMANAGER.Player2_Goal / 100f) * 0.1667f;
            if (TIMEATCLICK > PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        else
        {
            // Late taps are not clamped first, so a tap 0.3 late at Goal 100 still ends 0.1333
            // late and is graded LATE.
            TIMEATCLICK -= Mathf.Min(1, GAMEMANAGER.Player2_Goal / 100f) * 0.1667f;
            if (TIMEATCLICK < PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        gonnaToCollideWithNet = false;
        OUT = false;
        float diff = PERFECTTIME - TIMEATCLICK;
        // Grades by the adjusted gap: up to 0.005 is perfect, below 0.01 good, below 0.1 not bad,
        // anything else late or early.
        if (Mathf.Abs(diff) <= 0.005f)//perfect
        {
            BONUSTIME = 0.56f;
            // Because moveDirection was mirrored above, this test holds when the swipe's own z was
            // below -0.7, a net rush, and it lowers the bonus.
            if (moveDirection.z > 0.7f)
            {
                BONUSTIME = 0.1f;
            }
            howgood.text = "PERFECT";
            howgood.color = Color.red;
            howgood.fontSize = 79;
            BALL.GetComponent<TrailRenderer>().materials[0].color = Color.red;
        }
        else if (Mathf.Abs(diff) < 0.01f)//GOOD
        {
            BONUSTIME = 0.4f;
            if (moveDirection.z > 0.7f)
            {
                BONUSTIME = -0.3f;
            }
            howgood.text = "GOOD";
            howgood.color = Color.yellow;
        }
        else if (Mathf.Abs(diff) < 0.1f)//NOT BAD
        {
            BONUSTIME = 0.2f;
            if (moveDirection.z > 0.7f)
            {
                BONUSTIME = -0.5f;
            }
            howgood.text = "NOT BAD";
            howgood.fontSize = 79;
            howgood.color = Color.blue;
        }
        else
        {
            BONUSTIME = 0f;
            howgood.fontSize = 79;
            howgood.color = Color.black;
            if (Target.z < -0.8f)
            {
                BONUSTIME = 0f;
            }
            // The side of PERFECTTIME the adjusted tap falls on picks between LATE, which sends
            // the ball into the net, and EARLY.
            if (TIMEATCLICK > PERFECTTIME)
            {
                gonnaToCollideWithNet = true;
                howgood.text = "LATE";
            }
            else
            {
                howgood.color = Color.green;
                // Only the raw tap decides an early ball out: it must be more than 0.16 before
                // PERFECTTIME, and in the net-rush case (mirrored z > 0.7) the ball goes into the
                // net instead.
                if (rawTimeAtClick < PERFECTTIME - 0.16f)
                {
                    OUT = true;
                    if (moveDirection.z > 0.7f)
                    {
                        OUT = false;
                        gonnaToCollideWithNet = true;
                    }
                    howgood.color = Color.black;
                }
                howgood.text = "EARLY";
            }
        }
        // The template is activated just long enough for the clone to start active; the clone is
        // placed under canvas1 and handed to Destroy with a 0.75 second delay.
        howgood.gameObject.SetActive(true);
        Text howgoodtmp = Instantiate(howgood, howgood.transform.position, howgood.transform.rotation);
        howgoodtmp.transform.SetParent(canvas1.transform);
        Destroy(howgoodtmp.gameObject, 0.75f);
        howgood.gameObject.SetActive(false);

        // Scatter: diffrence is the unit vector from (0,0,-5.4) to the ray hit, and Target moves
        // back along it by a random amount up to 3 × (1 - Goal/100). Example: Goal 40 allows up to
        // 1.8 units, and Goal 100 or more allows none.
        Vector3 diffrence = hitz.point - new Vector3(0, 0, -5.4f);
        diffrence = diffrence.normalized;
        Vector3 addition = diffrence * UnityEngine.Random.Range(0, 1 - Mathf.Min(1f, GAMEMANAGER.Player2_Goal / 100f)) * 3;
        Target = hitz.point - addition;
        // Example: a PERFECT 0.56 plus Player2_Strong 90 / 150 = 0.6 gives 1.16, which is capped
        // to 0.95.
        BONUSTIME += GAMEMANAGER.Player2_Strong / 150f;
        BONUSTIME = Mathf.Min(BONUSTIME, 0.95f);
        // An out ball is stepped outward from Target along addition, and the step doubles each
        // time until Target leaves x -3.8 to 3.95 or z -12.5 to 0.
        if (OUT)
        {
            OUT = false;
            // A normalized vector has length 1 or 0, so this fires only when addition is zero and
            // then gives a first step of 0.2. Example: steps of 0.2, 0.4 and 0.8 move Target 0.2,
            // 0.6 and 1.4 units.
            if (addition.normalized.magnitude < 0.2)
            {
                addition = diffrence * 0.2f;
            }
            while (OUT == false)
            {
                Target += addition;
                if (Target.x < -3.8f || Target.x > 3.95f || Target.z < -12.5f || Target.z > 0f)
                {
                    OUT = true;
                    persionisgonnatowin = 1;
                }
                addition *= 2f;
            }
        }

        // Fixes the landing height whatever the y of the hit point.
        Target.y = 0.07f;
        Debug.Log(Target + " dfdfdfd ");
    }
    /// <summary>
    /// Return hit by player 1 from (0,0,6.35), with no mirroring: a swipe with z below -0.7 sets
    /// computerNetRushing and uses layer 13, and other swipes use layer 12. Grading and scatter
    /// follow PLAYER2RETURN but read Player1_Goal_TMP and Player1_Strong_TMP and anchor at
    /// (0,0,5.4).
    /// </summary>
    private void PLAYER1RETURN()
    {
        BALL.GetComponent<TrailRenderer>().materials[0].color = Color.blue;
        BONUSTIME = 0f;

        Vector3 moveDirection = new Vector3((mx + mix) / 2, 0, (my + miy) / 2);
        moveDirection = moveDirection.normalized;
        if (moveDirection == Vector3.zero)
        {
            moveDirection = new Vector3(0f, 0f, 1f);
        }
        Vector3 v;
        Vector3 v2;
        RaycastHit hitz;
        if (moveDirection.z < -0.7f)
        {
            v = new Vector3(0, 0, 6.35f);
            computerNetRushing = true;
            v2 = v + moveDirection;
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 13);
        }
        else
        {
            // Backward-leaning swipes are flattened to z = 0 so this ray never points toward -z.
            if (moveDirection.z <= 0)
            {
                moveDirection.z = 0;
            }
            v = new Vector3(0, 0, 6.35f);
            v2 = moveDirection + v;
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 12);
        }
        float rawTimeAtClick = TIMEATCLICK;
        if (PERFECTTIME - TIMEATCLICK >= 0.1667f)
        {
            TIMEATCLICK = PERFECTTIME - 0.1667f;
        }
        if (TIMEATCLICK <= PERFECTTIME)
        {
            TIMEATCLICK += Mathf.Min(1, GAMEMANAGER.Player1_Goal_TMP / 100f) * 0.1667f;
            if (TIMEATCLICK > PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        else
        {
            TIMEATCLICK -= Mathf.Min(1, GAMEMANAGER.Player1_Goal_TMP / 100f) * 0.1667f;
            if (TIMEATCLICK < PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        gonnaToCollideWithNet = false;
        OUT = false;
        float diff = PERFECTTIME - TIMEATCLICK;
        if (Mathf.Abs(diff) <= 0.005f)//perfect
        {
            BONUSTIME = 0.56f;
            // With no mirroring here, the reduced bonus applies to the net-rush swipe itself, and
            // for GOOD and NOT BAD it becomes negative.
            if (moveDirection.z < -0.7f)
            {
                BONUSTIME = 0.1f;
            }
            howgood.text = "PERFECT";
            howgood.color = Color.red;
            howgood.fontSize = 79;
            BALL.GetComponent<TrailRenderer>().materials[0].color = Color.red;
        }
        else if (Mathf.Abs(diff) < 0.01f)//GOOD
        {
            BONUSTIME = 0.4f;
            if (moveDirection.z < -0.7f)
            {
                BONUSTIME = -0.3f;
            }
            howgood.text = "GOOD";
            howgood.color = Color.yellow;
        }
        else if (Mathf.Abs(diff) < 0.1f)//NOT BAD
        {
            BONUSTIME = 0.2f;
            if (moveDirection.z < -0.7f)
            {
                BONUSTIME = -0.5f;
            }
            howgood.text = "NOT BAD";
            howgood.fontSize = 79;
            howgood.color = Color.blue;
        }
        else
        {
            BONUSTIME = 0f;
            howgood.fontSize = 79;
            howgood.color = Color.black;
            if (Target.z < -0.8f)
            {
                BONUSTIME = 0f;
            }
            if (TIMEATCLICK > PERFECTTIME)
            {
                gonnaToCollideWithNet = true;
                howgood.text = "LATE";
            }
            else
            {
                howgood.color = Color.green;
                // An early tap counts as out only if the raw tap was more than 0.16 before
                // PERFECTTIME; a net-rush swipe goes into the net instead.
                if (rawTimeAtClick < PERFECTTIME - 0.16f)
                {
                    OUT = true;
                    if (moveDirection.z < -0.7f)
                    {
                        OUT = false;
                        gonnaToCollideWithNet = true;
                    }
                    howgood.color = Color.black;
                }
                howgood.text = "EARLY";
            }
        }
        howgood.gameObject.SetActive(true);
        Text howgoodtmp = Instantiate(howgood, howgood.transform.position, howgood.transform.rotation);
        howgoodtmp.transform.SetParent(canvas1.transform);
        Destroy(howgoodtmp.gameObject, 0.75f);
        howgood.gameObject.SetActive(false);
        Vector3 diffrence = hitz.point - new Vector3(0, 0, 5.4f);
        diffrence = diffrence.normalized;
        Vector3 addition = diffrence * UnityEngine.Random.Range(0, 1 - Mathf.Min(1f, GAMEMANAGER.Player1_Goal_TMP / 100f)) * 3;
        Target = hitz.point - addition;
        BONUSTIME += GAMEMANAGER.Player1_Strong_TMP / 150f;
        BONUSTIME = Mathf.Min(BONUSTIME, 0.95f);

        // Tutorial overrides run after scatter and before the out walk, so they can cancel an out
        // ball. Phase 6 moves a shot with z at or below 4 to z = 9 at bonus 0.2, and phase 9 caps
        // z at 2.37 with bonus -0.3.
        if (howtoplay)
        {
            if (phasehowtoplay == 6)
            {
                if (Target.z <= 4)
                {
                    Target.z = 9;
                    BONUSTIME = 0.2f;
                }
                OUT = false;
            }
            if (phasehowtoplay == 9)
            {
                if (Target.z > 2.37)
                {
                    Target.z = 2.37f;
                    BONUSTIME = -0.3f;
                    OUT = false;
                }
            }
        }
        // The out walk matches PLAYER2RETURN, but with bounds x -3.8 to 3.95 and z 0 to 12.5.
        if (OUT)
        {
            OUT = false;

            if (addition.normalized.magnitude < 0.2)
            {
                addition = diffrence * 0.2f;
            }
            while (OUT == false)
            {
                Target += addition;
                if (Target.x < -3.8f || Target.x > 3.95f || Target.z > 12.5f || Target.z < 0f)
                {
                    OUT = true;
                    persionisgonnatowin = 2;
                }
                addition *= 2f;
            }
        }
        Debug.Log(BONUSTIME + " the bonus 1");

        Target.y = 0.07f;
        Debug.Log(Target);
    }
    /// <summary>
    /// Serve by player 1. In the tutorial it lands at a fixed point rated GOOD. Otherwise the swipe
    /// is folded toward +z and cast from (-1,0,5) onto layer 11 when the ball is at x &gt; 0, or
    /// from (1,0,5) onto layer 16.
    /// </summary>
    private void PLAYER1SERVE()
    {
        BALL.GetComponent<TrailRenderer>().materials[0].color = Color.blue;
        // Returns early, so the tap time and swipe are ignored and both fault flags are cleared.
        if (howtoplay)
        {
            Target = new Vector3(-1.4f, 0.1f, 5.8f);
            BONUSTIME = 0.15f;
            OUT = false;
            gonnaToCollideWithNet = false;
            howgood.text = "GOOD";
            howgood.gameObject.SetActive(true);

            Text tutorialtmp = Instantiate(howgood, howgood.transform.position, howgood.transform.rotation);
            Destroy(tutorialtmp.gameObject, 0.75f);
            tutorialtmp.transform.SetParent(canvas1.transform);
            howgood.gameObject.SetActive(false);
            return;
        }

        BONUSTIME = 0f;
        Vector3 moveDirection = new Vector3((mx + mix) / 2, 0, (my + miy) / 2);
        // Backward swipes are folded forward, so a serve always aims toward +z.
        if (moveDirection.z < 0)
        {
            moveDirection.z *= -1;
        }
        moveDirection = moveDirection.normalized;

        Vector3 v, v2;
        RaycastHit hitz;
        if (BALL.transform.position.x > 0)
        {
            // This check comes after normalizing, so any zero-length swipe takes this diagonal.
            if (moveDirection == Vector3.zero)
            {
                moveDirection = new Vector3(-0.7f, 0, 0.7f);
            }
            v = new Vector3(-1, 0, 5);
            v2 = v + moveDirection;
            Debug.DrawRay(v, (v2 - v) * 100f, Color.yellow, 20f);
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 11);
            Target = hitz.point;
            if (moveDirection.x >= 0)
            {
                if (Mathf.Abs(Target.z - 6.3f) > 0.00001)
                {
                    Target.x = Target.x - 0.07f;
                }
                else
                {
                    Target.z = Target.z - 0.07f;
                }
            }
            else
            {
                if (Mathf.Abs(Target.z - 6.3f) < 0.00001)
                {
                    Target.x = Target.x + 0.07f;
                }
                else
                {
                    Target.z = Target.z - 0.07f;
                }
            }
            if (Target.x < -3.6f)
            {
                Target.x = -3.6f;
            }
            if (Target.x > 0.1f)
            {
                Target.x = 0.1f;
            }
        }
        else
        {
            if (moveDirection == Vector3.zero)
            {
                moveDirection = new Vector3(0.7f, 0, 0.7f);
            }
            v = new Vector3(1, 0, 5);
            v2 = v + moveDirection;
            Debug.DrawRay(v, (v2 - v) * 100f, Color.yellow, 20f);
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 16);
            Target = hitz.point;
            if (moveDirection.x >= 0)
            {
                if (Mathf.Abs(Target.z - 6.3f) > 0.00001)
                {
                    Target.x = Target.x - 0.07f;
                }
                else
                {
                    Target.z = Target.z - 0.07f;
                }
            }
            else
            {
                if (Mathf.Abs(Target.z - 6.3f) < 0.00001)
                {
                    Target.x = Target.x + 0.07f;
                }
                else
                {
                    Target.z = Target.z - 0.07f;
                }
            }
            if (Target.x > 3.74f)
            {
                Target.x = 3.74f;
            }
            if (Target.x < -0.1f)
            {
                Target.x = -0.1f;
            }
        }
        // Same tap clamp and Goal pull as the returns, using Player1_Goal_TMP.
        float rawTimeAtClick = TIMEATCLICK;
        if (PERFECTTIME - TIMEATCLICK >= 0.1667f)
        {
            TIMEATCLICK = PERFECTTIME - 0.1667f;
        }
        if (TIMEATCLICK <= PERFECTTIME)
        {
            TIMEATCLICK += Mathf.Min(1, GAMEMANAGER.Player1_Goal_TMP / 100f) * 0.1667f;
            if (TIMEATCLICK > PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        else
        {
            TIMEATCLICK -= Mathf.Min(1, GAMEMANAGER.Player1_Goal_TMP / 100f) * 0.1667f;
            if (TIMEATCLICK < PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        // Serves use the same thresholds as returns but smaller bonuses, and a badly timed serve
        // gets -0.1.
        float diff = PERFECTTIME - TIMEATCLICK;
        if (Mathf.Abs(diff) <= 0.005f)//perfect
        {
            BONUSTIME = 0.5f;
            howgood.text = "PERFECT";
            howgood.color = Color.red;
            BALL.GetComponent<TrailRenderer>().materials[0].color = Color.red;
        }
        else if (Mathf.Abs(diff) < 0.01f)//GOOD
        {
            BONUSTIME = 0.35f;
            howgood.text = "GOOD";
            howgood.color = Color.yellow;
        }
        else if (Mathf.Abs(diff) < 0.1f)//NOT BAD
        {
            BONUSTIME = 0.2f;
            howgood.text = "NOT BAD";
            howgood.color = Color.blue;
        }
        else
        {
            BONUSTIME = -0.1f;
            howgood.color = Color.black;
            if (TIMEATCLICK > PERFECTTIME)
            {
                gonnaToCollideWithNet = true;
                howgood.text = "LATE";
            }
            else
            {
                howgood.color = Color.green;
                // A serve goes out only if the raw tap was more than 0.2 before PERFECTTIME.
                if (rawTimeAtClick < PERFECTTIME - 0.2f)
                {
                    OUT = true;
                    howgood.color = Color.black;
                }
                howgood.text = "EARLY";
            }
        }
        howgood.gameObject.SetActive(true);
        Text howgoodtmp = Instantiate(howgood, howgood.transform.position, howgood.transform.rotation);
        Destroy(howgoodtmp.gameObject, 0.75f);
        howgoodtmp.transform.SetParent(canvas1.transform);
        howgood.gameObject.SetActive(false);
        // Serve scatter runs along the swipe direction itself, up to 2 × (1 - Goal/100) units back
        // from the hit point.
        Vector3 diffrence = moveDirection.normalized;
        Vector3 addition = diffrence * UnityEngine.Random.Range(0, 1 - Mathf.Min(1f, GAMEMANAGER.Player1_Goal_TMP / 100f)) * 2;
        Target = hitz.point - addition;
        BONUSTIME += GAMEMANAGER.Player1_Strong_TMP / 150f;
        BONUSTIME = Mathf.Min(BONUSTIME, 0.75f);

        // A serve already headed into the net skips the out walk.
        if (OUT && !gonnaToCollideWithNet)
        {
            OUT = false;
            if (addition.normalized.magnitude < 0.2)
            {
                addition = diffrence * 0.2f;
            }
            while (OUT == false)
            {
                Target += addition;
                // The walk's box depends on PLAYER1's side: x -3.8 to 0.17 or -0.17 to 3.95, with
                // z 0 to 6.8 in both cases.
                if (PLAYER1.transform.position.x > 0)
                {
                    if (Target.x < -3.8f || Target.x > 0.17f || Target.z > 6.8 || Target.z < 0f)
                    {
                        OUT = true;
                        persionisgonnatowin = 2;
                    }
                }
                else
                {
                    if (Target.x > 3.95f || Target.x < -0.17f || Target.z > 6.8f || Target.z < 0f)
                    {
                        OUT = true;
                        persionisgonnatowin = 2;
                    }
                }
                addition *= 2f;
            }
        }
        Target.y = 0.07f;
        Debug.Log("this target " + Target);
        // Either fault marks the serve as failed.
        if (OUT || gonnaToCollideWithNet)
        {
            FAILED = true;
        }
    }
    /// <summary>
    /// Serve by player 2: like PLAYER1SERVE but with no tutorial branch. The swipe is mirrored on x
    /// and z after its default is chosen, then cast from (-1,0,-5) onto layer 18 or from (1,0,-5)
    /// onto layer 17. Timing, scatter and bonus read Player2_Goal and Player2_Strong, and the out
    /// walk's box, at z -6.8 to 0, is picked by PLAYER2's side.
    /// </summary>
    private void PLAYER2SERVE()
    {
        BALL.GetComponent<TrailRenderer>().materials[0].color = Color.blue;
        BONUSTIME = 0f;
        Vector3 moveDirection = new Vector3((mx + mix) / 2, 0, (my + miy) / 2);
        if (moveDirection.z < 0)
        {
            moveDirection.z *= -1;
        }
        moveDirection = moveDirection.normalized;

        Vector3 v, v2;
        RaycastHit hitz;
        if (BALL.transform.position.x > 0)
        {
            if (moveDirection == Vector3.zero)
            {
                moveDirection = new Vector3(-0.7f, 0, 0.7f);
            }
            // Mirroring after the default keeps the zero-swipe diagonal pointing toward -z as
            // well.
            moveDirection.z *= -1;
            moveDirection.x *= -1;
            v = new Vector3(-1, 0, -5);
            v2 = v + moveDirection;
            Debug.DrawRay(v, (v2 - v) * 100f, Color.yellow, 20f);
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 18);
            Target = hitz.point;
            if (moveDirection.x >= 0)
            {
                if (Mathf.Abs(Target.z + 6.3f) > 0.00001)
                {
                    Target.x = Target.x - 0.07f;
                }
                else
                {
                    Target.z = Target.z - 0.07f;
                }
            }
            else
            {
                if (Mathf.Abs(Target.z + 6.3f) < 0.00001)
                {
                    Target.x = Target.x + 0.07f;
                }
                else
                {
                    Target.z = Target.z - 0.07f;
                }
            }
            if (Target.x < -3.6f)
            {
                Target.x = -3.6f;
            }
            if (Target.x > 0.1f)
            {
                Target.x = 0.1f;
            }
        }
        else
        {
            if (moveDirection == Vector3.zero)
            {
                moveDirection = new Vector3(0.7f, 0, 0.7f);
            }
            moveDirection.z *= -1;
            moveDirection.x *= -1;
            v = new Vector3(1, 0, -5);
            v2 = v + moveDirection;
            Debug.DrawRay(v, (v2 - v) * 100f, Color.yellow, 20f);
            Physics.Raycast(v, v2 - v, out hitz, 100f, 1 << 17);
            Target = hitz.point;
            if (moveDirection.x >= 0)
            {
                if (Mathf.Abs(Target.z + 6.3f) > 0.00001)
                {
                    Target.x = Target.x - 0.07f;
                }
                else
                {
                    Target.z = Target.z + 0.07f;
                }
            }
            else
            {
                if (Mathf.Abs(Target.z + 6.3f) < 0.00001)
                {
                    Target.x = Target.x + 0.07f;
                }
                else
                {
                    Target.z = Target.z + 0.07f;
                }
            }
            if (Target.x > 3.74f)
            {
                Target.x = 3.74f;
            }
            if (Target.x < -0.1f)
            {
                Target.x = -0.1f;
            }
        }
        // Same tap clamp and Goal pull as PLAYER1SERVE.
        float rawTimeAtClick = TIMEATCLICK;
        if (PERFECTTIME - TIMEATCLICK >= 0.1667f)
        {
            TIMEATCLICK = PERFECTTIME - 0.1667f;
        }
        if (TIMEATCLICK <= PERFECTTIME)
        {
            TIMEATCLICK += Mathf.Min(1, GAMEMANAGER.Player2_Goal / 100f) * 0.1667f;
            if (TIMEATCLICK > PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        else
        {
            TIMEATCLICK -= Mathf.Min(1, GAMEMANAGER.Player2_Goal / 100f) * 0.1667f;
            if (TIMEATCLICK < PERFECTTIME)
            {
                TIMEATCLICK = PERFECTTIME;
            }
        }
        float diff = PERFECTTIME - TIMEATCLICK;
        if (Mathf.Abs(diff) <= 0.005f)//perfect
        {
            BONUSTIME = 0.5f;
            howgood.text = "PERFECT";
            howgood.color = Color.red;
            BALL.GetComponent<TrailRenderer>().materials[0].color = Color.red;
        }
        else if (Mathf.Abs(diff) < 0.01f)//GOOD
        {
            BONUSTIME = 0.35f;
            howgood.text = "GOOD";
            howgood.color = Color.yellow;
        }
        else if (Mathf.Abs(diff) < 0.1f)//NOT BAD
        {
            BONUSTIME = 0.2f;
            howgood.text = "NOT BAD";
            howgood.color = Color.blue;
        }
        else
        {
            BONUSTIME = -0.1f;
            howgood.color = Color.black;
            if (TIMEATCLICK > PERFECTTIME)
            {
                gonnaToCollideWithNet = true;
                howgood.text = "LATE";
            }
            else
            {
                howgood.color = Color.green;
                if (rawTimeAtClick < PERFECTTIME - 0.2f)
                {
                    OUT = true;
                    howgood.color = Color.black;
                }
                howgood.text = "EARLY";
            }
        }
        howgood.gameObject.SetActive(true);
        Text howgoodtmp = Instantiate(howgood, howgood.transform.position, howgood.transform.rotation);
        Destroy(howgoodtmp.gameObject, 0.75f);
        howgoodtmp.transform.SetParent(canvas1.transform);
        howgood.gameObject.SetActive(false);
        Vector3 diffrence = moveDirection.normalized;
        Vector3 addition = diffrence * UnityEngine.Random.Range(0, 1 - Mathf.Min(1f, GAMEMANAGER.Player2_Goal / 100f)) * 2;
        Target = hitz.point - addition;
        BONUSTIME += GAMEMANAGER.Player2_Strong / 150f;
        BONUSTIME = Mathf.Min(BONUSTIME, 0.75f);
        if (OUT && !gonnaToCollideWithNet)
        {
            OUT = false;
            if (addition.normalized.magnitude < 0.2)
            {
                addition = diffrence * 0.2f;
            }
            while (OUT == false)
            {
                Target += addition;
                if (PLAYER2.transform.position.x > 0)
                {
                    if (Target.x < -3.8f || Target.x > 0.17f || Target.z < -6.8f || Target.z > 0f)
                    {
                        OUT = true;
                        persionisgonnatowin = 2;
                    }
                }
                else
                {
                    if (Target.x > 3.95f || Target.x < -0.17f || Target.z < -6.8f || Target.z > 0f)
                    {
                        OUT = true;
                        persionisgonnatowin = 2;
                    }
                }
                addition *= 2f;
            }
        }
        Target.y = 0.07f;
        Debug.Log("this target " + Target);
        if (OUT || gonnaToCollideWithNet)
        {
            FAILED = true;
        }
    }
    /// <summary>
    /// Serve by the computer, with no swipe or tap. A landing point is drawn at random, and
    /// Player2_Goal and Player2_Strong set its scatter, its bonus and the odds of an out ball.
    /// </summary>
    private void COMPUTER2SERVE()
    {
        BALL.GetComponent<TrailRenderer>().materials[0].color = Color.blue;
        BONUSTIME = 0f;

        // moveDirection holds a point here, not a direction; its z is drawn between -6.24 and
        // -5.4.
        Vector3 moveDirection = Vector3.zero;
        moveDirection.z = UnityEngine.Random.Range(-5.4f, -6.24f);
        moveDirection.y = 0.07f;
        if (!GAMEMANAGER.STANDINRIGHT)
        {
            // The draw range reaches at least 2 past the box edges, because Max(1, …) is never
            // below 1, and the clamps below pile those draws onto the edges. Example: Goal 50
            // draws from -5.6 to 2, then clamps to -3.6 to 0.1.
            moveDirection.x = UnityEngine.Random.Range(-3.6f - Mathf.Max(1f, GAMEMANAGER.Player2_Goal / 100f) * 2, Mathf.Max(1f, GAMEMANAGER.Player2_Goal / 100f) * 2);
            if (moveDirection.x < -3.6f)
            {
                moveDirection.x = -3.6f;
            }
            if (moveDirection.x > 0.1f)
            {
                moveDirection.x = 0.1f;
            }
        }
        else
        {
            moveDirection.x = UnityEngine.Random.Range(-Mathf.Max(1f, GAMEMANAGER.Player2_Goal / 100f) * 2, 3.74f + Mathf.Max(1f, GAMEMANAGER.Player2_Goal / 100f) * 2);
            if (moveDirection.x > 3.74f)
            {
                moveDirection.x = 3.74f;
            }
            // Values below -0.1 become 0, not -0.1.
            if (moveDirection.x < -0.1f)
            {
                moveDirection.x = -0f;
            }
        }
        Vector3 diffrence;
        if (BALL.transform.position.x > 0)
        {
            diffrence = moveDirection - new Vector3(-2, 0.07f, -4.4f);
        }
        else
        {
            diffrence = moveDirection - new Vector3(2, 0.07f, -4.4f);
        }
        diffrence = diffrence.normalized;
        // 1 - Max(1, Goal/100) is never above 0, so there is no scatter for Goal up to 100; for
        // higher Goal the pick moves away from the anchor at (±2, 0.07, -4.4).
        Vector3 addition = diffrence * UnityEngine.Random.Range(0, 1 - Mathf.Max(1f, GAMEMANAGER.Player2_Goal / 100f)) * 2;
        moveDirection -= addition;
        Target = moveDirection;
        BONUSTIME = GAMEMANAGER.Player2_Strong / 150f;
        // With int arguments Random.Range yields 0 to 99, so the top bonus 0.5666 comes with a
        // chance that rises with Goal. Example: Goal 60 passes on rolls 0 to 30, that is 31 in
        // 100.
        if (UnityEngine.Random.Range(0, 100) <= GAMEMANAGER.Player2_Goal / 2f)
        {
            BONUSTIME = 0.5666f;
        }
        if (GAMEMANAGER.isOnline && UnityEngine.Random.Range(0, 100) <= chance)
        {
            BONUSTIME = 0.5666f;
        }
        // A bonus of 0.5 or more gives the ball a red trail, as a PERFECT player hit does.
        if (BONUSTIME >= 0.5f)
        {
            BALL.GetComponent<TrailRenderer>().materials[0].color = Color.red;
        }
        // The serve goes out when this draw is negative; the negative part of the range shrinks as
        // Player2_Goal grows and is gone at 100.
        float possibilityoutbound = UnityEngine.Random.Range(-4f * (100 - GAMEMANAGER.Player2_Goal) / 100, (GAMEMANAGER.Player2_Goal + 10));
        if (possibilityoutbound < 0)
        {

            if (addition.normalized.magnitude < 0.2)
            {
                addition = diffrence * 0.2f;
            }
            // Here the step doubles before it is added, so the first move is twice addition. The
            // loop ends when Target leaves the box picked by PLAYER2's side: x -3.8 to 0.5 or -0.5
            // to 3.95, with z -6.8 to 0.
            while (OUT == false)
            {
                addition *= 2f;
                Target += addition;
                if (PLAYER2.transform.position.x > 0)
                {
                    if (Target.x < -3.8f || Target.x > 0.5f || Target.z < -6.8f || Target.z > 0f)
                    {
                        OUT = true;
                        persionisgonnatowin = 1;
                    }
                }
                else
                {
                    if (Target.x > 3.95f || Target.x < -0.5f || Target.z < -6.8f || Target.z > 0f)
                    {
                        OUT = true;
                        persionisgonnatowin = 1;
                    }
                }
            }
        }
        Target.y = 0.07f;
        if (UnityEngine.Random.Range(0, 6) > 4)
        {
            gonnaToCollideWithNet = true;
        }
        else
        {
            gonnaToCollideWithNet = false;
        }
        // Either fault marks the computer serve as failed.
        if (OUT || gonnaToCollideWithNet)
        {
            FAILED = true;
        }
    }
}
