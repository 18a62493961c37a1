using UnityEngine;

// The match's settings, set by the menu scenes before this scene loads, and its score.
public class GameManager : MonoBehaviour
{
    // who this device is: 1 hosts, 2 joins
    public int WhoIAm = 1;
    public bool isOnline = true;
    public bool fakeOnline;
    public bool isPlayer2Computer;
    public int typeOfCourt = 1;
    public int reachToWin = 6;

    public string Player1_Name;
    public string Player2_Name;
    public float Player1_Speed = 50f;
    public float Player1_Goal = 50f;
    public float Player1_Strong = 50f;
    public float Player2_Speed = 50f;
    public float Player2_Goal = 50f;
    public float Player2_Strong = 50f;
    // player 1's stats for this point, raised by boosts
    public float Player1_Speed_TMP;
    public float Player1_Goal_TMP;
    public float Player1_Strong_TMP;

    public GameObject Player1CurrentCharacter;
    public GameObject Player2CurrentCharacter;
    public GameObject Ball;

    // the score: points are 0, 15, 30, 40 and 50 for advantage
    public bool Player1Turn = true;
    public bool STANDINRIGHT = true;
    public int Player1CurrentPoint;
    public int Player2CurrentPoint;
    public int Player1NumberCurrentWonGames;
    public int Player2NumberCurrentWonGames;
    public int Player1CurrentWonSets;
    public int Player2CurrentWonSets;
    // the winner of the point just played; 3 means no point pending
    public int WhoWinLastPoint = 3;
    public bool NewPoint = true;
    public bool displayscore;
    public bool displayscore2;

    public int p1acecount;
    public int p1breakpointcount;
    public int p1breakpointsuccesscount;
    public float p1fastestspeed;
    public int p1firstservecount;
    public int p1firstservesuccesscount;
    public int p1pointwon;
    public int p2acecount;
    public int p2breakpointcount;
    public int p2breakpointsuccesscount;
    public float p2fastestspeed;
    public int p2firstservecount;
    public int p2firstservesuccesscount;
    public int p2pointwon;
}
