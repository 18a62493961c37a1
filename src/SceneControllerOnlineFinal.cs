/*
 * Runs the display side of an online match scene. Awake picks out the local networked player's
 * InterfaceDatas component. Start reads the shared GameManager to set up the camera, court,
 * character visibility, player speeds and stat bars, and resets that manager's match statistics.
 * Update sends a sync command through that component every half second, shows breaking-point and
 * match-point banners from the GameManager's scores, and refreshes the energy label and the first
 * player's stat bars. A coroutine sometimes shows a timed chat bubble beside the second player's
 * avatar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

public partial class SceneControllerOnlineFinal : MonoBehaviour
{

    //game objects
    public GameObject canvas1;
    public GameObject canvas2;
    public Texture ima;
    public Rigidbody rb;
    public Text perfectTime;
    public Text timeAtClick;
    public Text deltaTime;
    public GameObject Shade;
    public GameObject PLAYER1;
    public GameObject PLAYER2;
    public GameObject BALL;
    public Camera cm;

    //booleans
    public bool phase_begin;
    public bool phase_toss;
    public bool phase_finish;
    public bool didAdjustBall;
    public bool case3;
    public bool gonnaToCollideWithNet;
    public bool didCollideWithNet;
    public bool toss_ended;
    public bool faultRemember;
    public bool howtoplay;

    //timers
    public float myTimer;
    public float TIME_TRAVEL;
    public float timeDidCollideWithNet;
    public float timehowtoplay;

    //main variables
    public static bool hitted;

    //Vectors
    //Vector
    private Vector3 offsets;

    //Vector3
    public Vector3 a1 = Vector3.zero; //ball acceleration
    public Vector3 default_position;
    public Vector3 walk_destination;
    public Vector3 shot_destination;
    public Vector3 BEGIN_VELOCITY;
    public Vector3 PLAYER1DESTINATION;
    public Vector3 PLAYER2DESTINATION;
    public Vector3 DESTINATION;
    public Vector3 MoveDirection;
    public Vector3 MoveDirectionPlayer1;
    public Vector3 MoveDirectionPlayer2;

    //Vector2
    public Vector2 swipe_beginingpoint;
    public Vector2 swipe_endingpoint;

    //ints
    public int count_begining_stages;
    public int number_of_fail;
    public int persionisgonnatowin;
    public int phasehowtoplay;

    //misc
    public bool click_toss;
    public bool click_swipe;
    public bool FIRST_STAGE;
    public bool atbeginingstage;
    public bool CLICKED;
    public bool DONE;
    public bool FAILED;
    public bool Player1HittingTurn;
    public bool HAVECLICKEDINNEWPHASE;
    public bool DIDANIMATED;
    public bool ANIMATEDWON;
    public bool ANIMATEDLOST;
    public bool computerNetRushing;
    public bool isServe;

    public UnityEngine.UI.Slider Slider;


    //time
    public float t1;
    public float t2;
    public float K;
    public float timeatbeginingstage;
    public float TIMEATCLICK;
    public float PERFECTTIME;
    public float H1;
    public float BONUSTIME;
    public float TIMEDIDANIMATED;
    public float timeToCollide;
    public float thowtoplay;
    public float timeOnline;
    /// <summary>
    /// Found by object name in Start. Nearly every other step in this class reads or writes it, so
    /// a scene without an object named GameManager stops at the first access.
    /// </summary>
    private GameManager GAMEMANAGER;
    public static float yCollision;

    //train purpose
    public float timetest;
    public float Player2_Speed;
    public float Player1_Speed;

    /// <summary>
    /// Set once in Start from the integer overload of Random.Range, so it holds a whole number from
    /// 0 to 99.
    /// </summary>
    public float chance;

    public bool cant;



    public Vector3 a2;
    public Vector3 Target;
    public Toggle Player1NetRushing;
    public Toggle Player2NetRushing;

    //voicebreak
    public AudioClip hitball;
    public AudioClip Out;
    public AudioClip Point30_40;

    GameObject court;
    AudioSource source;

    public float time_detect_out_or_fail; // time out is show after ball goes out of court
    public float z;
    public float mx; //meanx
    public float my; //meany
    public float mix; //mean in
    public float miy; //mean in
    public Image INFO;
    public Image endgameormatch;
    public Text fault_text;
    public Text energy;
    int previous;
    public bool OUT;
    public bool isDemo;
    public bool audience;

    public bool delete;



    public Image SpeedBoard;
    public Image howtoplayimage;
    public Image howtoplayimage2;
    public Image howtoplayimage3;

    public Text SpeedText;
    public Image p1speed;
    public Image p1goal;
    public Image p1strong;
    public Image p2speed;
    public Image p2goal;
    public Image p2strong;
    public Text howgood;
    public Text howtoplaytext;
    public Image message;
    public GameObject messagepanel;
    public GameObject panelhowtoplay;

    /// <summary>
    /// Stays null unless Awake finds a local player. Update calls through it every half second to
    /// send sync commands.
    /// </summary>
    private InterfaceDatas interf = null;
    public bool did1 = false, did2 = false, did3 = false, did4 = false;
    public float timelastclick;
    public int m1 = 0, m2 = 0, m3 = 0, m4 = 0, m5 = 0;





    // update for droping and upping in the last second
    public bool didupdrop = false;


    public Text player1name;
    public Text player2name;
    public Text player1set;
    public Text player2set;
    public Text player1game;
    public Text player2game;
    public Text player1point;
    public Text player2point;
    public Text tmp;

    public UnityEngine.UI.Slider who;








    public GameObject c1;
    public GameObject c2;
    public GameObject c3;
    public GameObject c;









    // audience:
    public GameObject AudienceController;


    public UnityEngine.UI.Button mainmenu;
    public GameObject OnlineInfo;


















    /// <summary>
    /// Scans every object tagged FakePlayer and keeps the InterfaceDatas of the one whose
    /// NetworkIdentity belongs to this client. If several qualify, the last one found wins. Any
    /// tagged object without a NetworkIdentity stops the scan.
    /// </summary>
    private void Awake()
    {
        interf = null;
        timelastclick = -1f;
        //our player prefabs are Fake so we can find it with tag FakePlayer
        foreach (GameObject ob in GameObject.FindGameObjectsWithTag("FakePlayer"))
        {
            if (ob.GetComponent<NetworkIdentity>().isLocalPlayer)
            {
                interf = ob.GetComponent<InterfaceDatas>(); // this is mine
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Records when the scene started. Nothing else in this class reads it.
        timedidupdate = Time.time;

        Player1NetRushing.isOn = false;
        Player2NetRushing.isOn = false;


        chance = UnityEngine.Random.Range(0, 100);


        // Only a stored value of exactly 1 turns the tutorial flag on. A missing key reads as 0
        // and leaves it off.
        if (PlayerPrefs.GetInt("howtoplay") == 1)
            howtoplay = true;
        else
            howtoplay = false;

        isDemo = true;

        faultRemember = false;
        didAdjustBall = true;

        source = GetComponent<AudioSource>();
        GAMEMANAGER = GameObject.Find("GameManager").GetComponent(typeof(GameManager)) as GameManager;

        // The second player in a real online match has the camera's z position mirrored and is
        // given a fixed rotation, so the view faces the court from the other end.
        if (GAMEMANAGER.WhoIAm == 2 && GAMEMANAGER.isOnline && !GAMEMANAGER.fakeOnline)
        {
            cm.transform.position = new Vector3(cm.transform.position.x, cm.transform.position.y, cm.transform.position.z * -1);

            cm.transform.rotation = Quaternion.Euler(new Vector3(157f, -0.5f, 180f));
        }






        //adding character's info
        foreach (Transform child in GAMEMANAGER.Player1CurrentCharacter.transform)
        {
            // Turns off character children by tag. The second character loses three more tags than
            // the first.
            if (child.gameObject.tag == "Untagged" || child.gameObject.tag == "Eye")
                child.gameObject.SetActive(false);
        }
        foreach (Transform child in GAMEMANAGER.Player2CurrentCharacter.transform)
        {
            if (child.gameObject.tag == "Untagged" || child.gameObject.tag == "Eye" || child.gameObject.tag == "TatLeft" || child.gameObject.tag == "TatRight" || child.gameObject.tag == "LeftHandThing")
                child.gameObject.SetActive(false);
        }

        //SETTING TYPE OF COURT
        if (GAMEMANAGER.typeOfCourt <= 1)
        {
            c1.SetActive(true);
            c = c1;
        }
        if (GAMEMANAGER.typeOfCourt == 2)
        {
            c2.SetActive(true);

            c = c2;
        }
        if (GAMEMANAGER.typeOfCourt == 3)
        {
            c3.SetActive(true);

            c = c3;
        }
        //END SETTING TYPE COURT



        //playerspeed
        Player2_Speed = 3f + Mathf.Min(1f, (GAMEMANAGER.Player2_Speed / 100f)) * (15f);
        Player1_Speed = 3f + Mathf.Min(1f, (GAMEMANAGER.Player1_Speed / 100f)) * (15f);








        // Clears both players' per-match counters on the shared manager, so each scene load starts
        // the statistics from zero.
        GAMEMANAGER.p1acecount = 0;
        GAMEMANAGER.p1breakpointcount = 0;
        GAMEMANAGER.p1breakpointsuccesscount = 0;
        GAMEMANAGER.p1fastestspeed = 0;
        GAMEMANAGER.p1firstservecount = 0;
        GAMEMANAGER.p1firstservesuccesscount = 0;
        GAMEMANAGER.p1pointwon = 0;

        GAMEMANAGER.p2acecount = 0;
        GAMEMANAGER.p2breakpointcount = 0;
        GAMEMANAGER.p2breakpointsuccesscount = 0;
        GAMEMANAGER.p2fastestspeed = 0;
        GAMEMANAGER.p2firstservecount = 0;
        GAMEMANAGER.p2firstservesuccesscount = 0;
        GAMEMANAGER.p2pointwon = 0;


        player1name.text = GAMEMANAGER.Player1_Name;
        player2name.text = GAMEMANAGER.Player2_Name;
        // Places both characters 100 units along x, away from the court.
        GAMEMANAGER.Player1CurrentCharacter.GetComponent<CharacterController>().transform.position = Vector3.right * 100f;
        GAMEMANAGER.Player2CurrentCharacter.GetComponent<CharacterController>().transform.position = Vector3.right * 100f;

        // Each bar's x scale is the stat divided by 100, capped at 1. A goal stat of 40 draws the
        // bar at 0.4 width. Only the second player's bars are set here.
        p2speed.transform.localScale = new Vector3(Mathf.Min(1f, GAMEMANAGER.Player2_Speed / 100f), 1f, 1f);
        p2goal.transform.localScale = new Vector3(Mathf.Min(1f, GAMEMANAGER.Player2_Goal / 100f), 1f, 1f);
        p2strong.transform.localScale = new Vector3(Mathf.Min(1f, GAMEMANAGER.Player2_Strong / 100f), 1f, 1f);


        z = -1f;



        // The first sync command goes out half a second after the scene starts.
        deltaupdate = 0.5f;
    }






















    // Update is called once per frame


    void Update()
    {

        AdmobMIRETRA._hideBanner();



        // This countdown limits sync commands to one every 0.5 s instead of one per frame. Player
        // 1 sends CallCmdUpdate2 and everyone else sends CallCmdUpdate.
        deltaupdate -= Time.deltaTime;

        if (deltaupdate <= 0f)
        {
            deltaupdate = 0.5f;
            if (GAMEMANAGER.WhoIAm == 1) interf.CallCmdUpdate2();
            else interf.CallCmdUpdate();
        }



        // if player1 = server //
        if (GAMEMANAGER.Player1Turn)
        {


            // Breaking point means the receiver can win the server's game on the next point. That
            // is the case when the receiver has 40 and the server has less, or the receiver is at
            // 50 against the server's 40.
            if ((GAMEMANAGER.Player2CurrentPoint == 40 && GAMEMANAGER.Player1CurrentPoint < 40) || (GAMEMANAGER.Player2CurrentPoint == 50 && GAMEMANAGER.Player1CurrentPoint == 40))
            {
                endgameormatch.gameObject.SetActive(true);
                endgameormatch.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "breaking point";
            }
        }
        else
        { //player 2 server//
            if ((GAMEMANAGER.Player1CurrentPoint == 40 && GAMEMANAGER.Player2CurrentPoint < 40) || (GAMEMANAGER.Player1CurrentPoint == 50 && GAMEMANAGER.Player2CurrentPoint == 40))
            {
                endgameormatch.gameObject.SetActive(true);
                endgameormatch.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "breaking point";
            }
        }


        // Match point is checked when a player needs one more game, for example 5 games won with
        // reachToWin at 6, and holds the same point lead as above. These checks run after the
        // breaking-point test, so when both apply the banner ends up reading "match point". This
        // method only turns the banner on.
        if (GAMEMANAGER.Player1NumberCurrentWonGames == GAMEMANAGER.reachToWin - 1)
        {
            if ((GAMEMANAGER.Player1CurrentPoint == 40 && GAMEMANAGER.Player2CurrentPoint < 40) || (GAMEMANAGER.Player1CurrentPoint == 50 && GAMEMANAGER.Player2CurrentPoint == 40))
            {
                endgameormatch.gameObject.SetActive(true);
                endgameormatch.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "match point";
            }
        }

        if (GAMEMANAGER.Player2NumberCurrentWonGames == GAMEMANAGER.reachToWin - 1)
        {
            if ((GAMEMANAGER.Player2CurrentPoint == 40 && GAMEMANAGER.Player1CurrentPoint < 40) || (GAMEMANAGER.Player2CurrentPoint == 50 && GAMEMANAGER.Player1CurrentPoint == 40))
            {
                endgameormatch.gameObject.SetActive(true);
                endgameormatch.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "match point";
            }
        }

        // Read from PlayerPrefs every frame, so the label follows changes to the stored energy
        // without any event.
        energy.text = PlayerPrefs.GetInt("myenergy").ToString();















        // A first-player bar is redrawn from its temporary value only while that value differs
        // from the base stat. When the two match, the bar keeps whatever scale it already has.
        if (GAMEMANAGER.Player1_Speed != GAMEMANAGER.Player1_Speed_TMP)
        {
            p1speed.transform.localScale = new Vector3(Mathf.Min(1f, GAMEMANAGER.Player1_Speed_TMP / 100f), 1f, 1f);
        }

        if (GAMEMANAGER.Player1_Goal != GAMEMANAGER.Player1_Goal_TMP)
        {
            p1goal.transform.localScale = new Vector3(Mathf.Min(1f, GAMEMANAGER.Player1_Goal_TMP / 100f), 1f, 1f);
        }

        if (GAMEMANAGER.Player1_Strong != GAMEMANAGER.Player1_Strong_TMP)
        {
            p1strong.transform.localScale = new Vector3(Mathf.Min(1f, GAMEMANAGER.Player1_Strong_TMP / 100f), 1f, 1f);
        }
    }




    /// <summary>
    /// Writes the image's own current scale components back to it, so the scale ends up the same.
    /// </summary>
    void Scale(Image tmp)
    {
        tmp.transform.localScale = new Vector3(tmp.transform.localScale.x, tmp.transform.localScale.y, tmp.transform.localScale.z);
    }

    public void runshowplayer2()
    {
        // Starts the coroutine by its string name, so renaming messagep2 without changing this
        // call silently stops bubbles from appearing.
        StartCoroutine("messagep2");
    }





    IEnumerator messagep2()
    {


        // Random.Range(0, 10) returns an integer from 0 to 9. Values 4 through 9 leave here, so a
        // bubble appears 4 times in 10.
        if (UnityEngine.Random.Range(0, 10) > 3.5f) yield break;

        string[] winmessage = new string[] { "Ohhhhh", "It was Perfect!XD", "I am so good! :)", "My real skill is here",
        "You are unlucky!", "Better next time:)", "I am sorry for this.", "am I insance?", "You should play more",
        "You are so good, But I am better :)", "My shot is unbelieveable real", "My Shot is simple unreturnable :)",
        "You need more level, i think", "I am simple the Champion", "I am the best kkk", "It is your fault", "Not my fault :)", "Never give up :)", "Not you i think", "You are easy for me :p" };
        string[] losemessage = new string[] { "Hmnmmmmmmmmmm", "It was a nice shot", "It was close", "I am unlucky :(", "I will try next time !! ",
        "This is your real identity?", "are u a machine?", "I should play more", "You are good :(", "Your shot is unreal", "My bad :(", "I need more level, i think",
        "I am never the loser", "This is unbelieveable my skill kkk", "It is my fault", "Not my fault :)", "I Never give up :)", "Not me this point", "You are too hard for me :(", "Not think is impossible" };

        // The bubble appears after a random wait of 0.5 to 3 seconds.
        float delay = UnityEngine.Random.Range(0.5f, 3f);
        yield return new WaitForSeconds(delay);


        // The bubble is made from the message template and parented to the first canvas, so its
        // position below is in screen pixels.
        Image bubble = Instantiate(message, Vector3.zero, Quaternion.identity);
        bubble.gameObject.transform.SetParent(canvas1.transform);

        // When persionisgonnatowin is 1, the line comes from the losing set, otherwise from the
        // winning set. A float range cast to int picks index 0 to 19, which matches both arrays of
        // 20 lines.
        if (persionisgonnatowin == 1)
        {
            bubble.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = losemessage[(int)UnityEngine.Random.Range(0.0f, 19.99f)];
        }
        else
        {
            bubble.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = winmessage[(int)UnityEngine.Random.Range(0.0f, 19.99f)];

        }

        // Projects the second player's world position to the screen. The bubble goes 140 px toward
        // the centre line, to the left when the player stands at positive x and to the right
        // otherwise, and 50 px above.
        Vector2 pos = Camera.main.WorldToScreenPoint(PLAYER2.transform.position);
        if (PLAYER2.transform.position.x > 0)
        {
            bubble.transform.position = new Vector3(pos.x - 140, pos.y + 50);
        }
        else
        {
            bubble.transform.position = new Vector3(pos.x + 140, pos.y + 50);

        }


        // The bubble removes itself 2.5 seconds after it appears.
        Destroy(bubble.gameObject, 2.5f);
    }





    public float timedidupdate;
    /// <summary>
    /// Seconds left before the next sync command. Start sets it to 0.5 and Update counts it down.
    /// </summary>
    public float deltaupdate;

    public bool isReachedDestination = false;
}
