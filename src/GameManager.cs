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

    // points played in the current game, which set the side the server stands on
    int pointsInGame;

    // Scores the point the scene has given: the point to its winner, the game with the serve
    // passing to the other player, the side for the next point, and the set once a player
    // reaches reachToWin games. Then a new point is pending.
    void Update()
    {
        if (WhoWinLastPoint != 1 && WhoWinLastPoint != 2)
            return;
        bool player1Won = WhoWinLastPoint == 1;
        int serverPoint = Player1Turn ? Player1CurrentPoint : Player2CurrentPoint;
        int receiverPoint = Player1Turn ? Player2CurrentPoint : Player1CurrentPoint;
        // a break point: the receiver at 40 with the server below, or at 50 against 40
        if ((receiverPoint == 40 && serverPoint < 40) || (receiverPoint == 50 && serverPoint == 40))
        {
            bool converted = player1Won != Player1Turn;
            if (Player1Turn)
            {
                p2breakpointcount++;
                if (converted) p2breakpointsuccesscount++;
            }
            else
            {
                p1breakpointcount++;
                if (converted) p1breakpointsuccesscount++;
            }
        }
        if (player1Won) p1pointwon++;
        else p2pointwon++;

        int won = player1Won ? Player1CurrentPoint : Player2CurrentPoint;
        int lost = player1Won ? Player2CurrentPoint : Player1CurrentPoint;
        pointsInGame++;
        if (won == 50 || (won == 40 && lost < 40))
        {
            won = lost = 0;
            pointsInGame = 0;
            Player1Turn = !Player1Turn;
            if (player1Won && ++Player1NumberCurrentWonGames == reachToWin) Player1CurrentWonSets++;
            if (!player1Won && ++Player2NumberCurrentWonGames == reachToWin) Player2CurrentWonSets++;
        }
        else if (lost == 50)
            lost = 40;
        else
            won = won == 30 ? 40 : won == 40 ? 50 : won + 15;
        Player1CurrentPoint = player1Won ? won : lost;
        Player2CurrentPoint = player1Won ? lost : won;
        STANDINRIGHT = pointsInGame % 2 == 0;
        WhoWinLastPoint = 3;
        NewPoint = true;
    }
}
