/*
 * Checks the GameManager's tennis scoring. Bare-manager tests feed point winners one step at a
 * time and read scores, server, side and break-point counts. The last test drives a whole Device
 * and reads the printed scoreboard. Points are stored as 0, 15, 30 and 40, with 50 as advantage,
 * which the board prints as A.
 */
using UnityEngine;
using Xunit;

// The match score: the GameManager's rules, and the scoreboard the scene draws from them.
public class ScoreTests
{
    /// <summary>
    /// Resets the engine first, so each test starts from an empty scene holding one fresh
    /// GameManager.
    /// </summary>
    static GameManager Manager()
    {
        Engine.Reset();
        return new GameObject("GameManager").AddComponent<GameManager>();
    }

    /// <summary>
    /// Each digit names a point's winner. It is written to WhoWinLastPoint with NewPoint cleared,
    /// then one step runs. The manager shows it handled the point by setting WhoWinLastPoint to 3
    /// and NewPoint to true.
    /// </summary>
    static void Points(GameManager gm, string winners)
    {
        foreach (char w in winners)
        {
            // Subtracting '0' turns '1' into 1 and '2' into 2.
            gm.WhoWinLastPoint = w - '0';
            gm.NewPoint = false;
            Engine.Step();
            Assert.Equal(3, gm.WhoWinLastPoint);
            Assert.True(gm.NewPoint);
        }
    }

    [Fact]
    public void GameWonFromFortyLovePassesTheServe()
    {
        GameManager gm = Manager();
        Points(gm, "111");
        Assert.Equal((40, 0), (gm.Player1CurrentPoint, gm.Player2CurrentPoint));
        // The server stands right after an even number of points in the game and left after an odd
        // number. Three points in, STANDINRIGHT is false.
        Assert.False(gm.STANDINRIGHT);
        Points(gm, "1");
        Assert.Equal((0, 0, 1, 0), (gm.Player1CurrentPoint, gm.Player2CurrentPoint, gm.Player1NumberCurrentWonGames, gm.Player2NumberCurrentWonGames));
        Assert.Equal(4, gm.p1pointwon);
        Assert.False(gm.Player1Turn);
        Assert.True(gm.STANDINRIGHT);
    }

    [Fact]
    public void DeuceGoesToAdvantageAndBack()
    {
        GameManager gm = Manager();
        Points(gm, "111222");
        Assert.Equal((40, 40), (gm.Player1CurrentPoint, gm.Player2CurrentPoint));
        Points(gm, "2");
        Assert.Equal((40, 50), (gm.Player1CurrentPoint, gm.Player2CurrentPoint));
        Assert.False(gm.STANDINRIGHT);
        Points(gm, "1");
        Assert.Equal((40, 40), (gm.Player1CurrentPoint, gm.Player2CurrentPoint));
        Assert.True(gm.STANDINRIGHT);
        Points(gm, "22");
        Assert.Equal((0, 1), (gm.Player1NumberCurrentWonGames, gm.Player2NumberCurrentWonGames));
        // Every point played at break point counts: one saved at 40-50 and one converted.
        Assert.Equal((2, 1), (gm.p2breakpointcount, gm.p2breakpointsuccesscount));
    }

    [Fact]
    public void BreakPointsAreCountedForTheReceiverAndConvertedWhenItWins()
    {
        GameManager gm = Manager();
        Points(gm, "2221");
        // The point at 0-40 counts as a break point saved. The next one, at 15-40, is counted and
        // converted.
        Assert.Equal((1, 0), (gm.p2breakpointcount, gm.p2breakpointsuccesscount));
        Points(gm, "2");
        Assert.Equal((2, 1), (gm.p2breakpointcount, gm.p2breakpointsuccesscount));
        // Player 2 serves the next game; player 1 breaks back at love.
        Points(gm, "1111");
        // Only the point at 40-0 was a break point, and it was won. Player 2's count stays at 2
        // while it serves.
        Assert.Equal((1, 1), (gm.p1breakpointcount, gm.p1breakpointsuccesscount));
        Assert.Equal(2, gm.p2breakpointcount);
    }

    [Fact]
    public void ScoreboardShowsPointsAdvantageAndBannersAndTheSetStopsTheScene()
    {
        using var d = new Device(new MatchSettings { reachToWin = 1 });
        d.StartMatch();
        d.gm.WhoWinLastPoint = 2;
        d.Run(0.1f);
        Assert.Contains("player2point: 15", d.printed);
        // Together with the first point, this gives each player three. The breaking-point banner
        // appears on the way at 0-40, and the game reaches deuce.
        foreach (char w in "22111")
        {
            d.gm.WhoWinLastPoint = w - '0';
            d.Run(0.1f);
        }
        Assert.Contains("endgameormatchText: breaking point", d.printed);
        Assert.Contains("player1point: 40", d.printed);
        d.gm.WhoWinLastPoint = 1;
        d.Run(0.1f);
        Assert.Contains("player1point: A", d.printed);
        Assert.Contains("endgameormatchText: match point", d.printed);

        d.gm.WhoWinLastPoint = 1;
        d.Run(0.1f);
        // With reachToWin 1, this single game takes the set.
        Assert.Equal(1, d.gm.Player1CurrentWonSets);
        d.Run(0.5f);
        // NewPoint is still true half a second later, so no new point was started after the set.
        Assert.True(d.gm.NewPoint);
    }
}
