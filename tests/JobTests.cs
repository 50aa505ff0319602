/*
 * Plays the game only through Host, as a player would, by pressing buttons and clicking tiles,
 * bill lines and the video, and then checks the static counters on Tile and Data, the labels and
 * the printed screen. Most cases start from Game.Play, which deals a fixed board where only known
 * swaps make lines. The tests all share that static state and the one Engine, which is why the
 * assembly turns off parallel runs.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static Game;

// One test for each job in the jobs list, played through the start.
public class JobTests
{
    /// <summary>
    /// Throws when no active object has that name.
    /// </summary>
    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text; }

    [Fact]
    public void MenusLoadTheirScenesAndPlayResetsTheTerm() {
        Assert.StartsWith("== Start", Host.Begin());
        Assert.StartsWith("== Instructions", Host.Do("press Instructions"));
        Assert.StartsWith("== Start", Host.Do("press Back"));
        // Stale values are set first, so the test shows that starting a term puts back 25 moves,
        // all six counters at -1 and no black money taken.
        Tile.MovesLeft = 3;
        Tile.indices[4] = 2;
        Tile.dmTaken = 4;
        Assert.StartsWith("== Play", Host.Do("press Play"));
        Assert.Equal(25, Tile.MovesLeft);
        Assert.Equal(new[] { -1, -1, -1, -1, -1, -1 }, Tile.indices);
        Assert.Equal(0, Tile.dmTaken);
        Assert.StartsWith("== End", Host.Do("press End"));
        Assert.StartsWith("== Play", Host.Do("press RestartButton"));
        Host.Do("press End");
        Assert.StartsWith("== Start", Host.Do("press Menu"));
        Host.Do("press Instructions");
        Assert.StartsWith("== Play", Host.Do("press Play"));
    }

    [Fact]
    public void ANewBoardHasNoLineButAMoveAndTheBarIsReset() {
        Data.level = 0;
        // A fixed seed makes the dealt board the same on every run.
        UnityEngine.Random.InitState(1);
        Host.Begin();
        Host.Do("press Play");
        var board = GameObject.Find("Board").GetComponent<BoardGenerator>();
        // The tile array is 14 by 9, while the board in play is 8 by 8.
        Assert.Equal(new[] { 8, 8, 14, 9 }, new[] { board.boardWidth, board.boardHeight, board.boardActual.GetLength(0), board.boardActual.GetLength(1) });
        for (int x = 0; x < 8; x++) {
            for (int y = 0; y < 8; y++) {
                Assert.Equal(board.types[board.GetTileType(x, y)], board.boardActual[x, y].GetComponent<SpriteRenderer>().sprite);
                // The x < 6 and y < 6 guards keep each check of three inside the 8 by 8 board.
                Assert.False(x < 6 && board.GetTileType(x, y) == board.GetTileType(x + 1, y) && board.GetTileType(x, y) == board.GetTileType(x + 2, y));
                Assert.False(y < 6 && board.GetTileType(x, y) == board.GetTileType(x, y + 1) && board.GetTileType(x, y) == board.GetTileType(x, y + 2));
            }
        }
        Assert.False(board.CheckDeadBoard());
        // All six lobbies are dealt.
        Assert.Equal(6, Enumerable.Range(0, 64).Select(i => board.GetTileType(i % 8, i / 8)).Distinct().Count());
        Assert.Equal("<color=white>Bill\n" + Data.starters[0] + "</color>", Text("BillText"));
        Assert.Equal("25<color=green>\n0/0$\n0%</color>", Text("Moves"));
        Assert.Equal("-0%", Text("SM"));
        Assert.Equal("Goal: " + Data.goals[0], Text("Goal"));
    }

    [Fact]
    public void AMatchingSwapReadsTheBillAndTakesAMove() {
        Play();
        // Eco goes to 1,1, 2,1 and 3,2, and the pattern (x + 2y) % 4 leaves type 1 at 3,1, so
        // sliding 3,2 down lines up three Eco in row 1.
        Set(4, 1, 1, 2, 1, 3, 2);
        Click(3, 2);
        // The first click only selects the tile, which then shows as grey.
        Assert.Equal(new[] { "(3,2)" }, Grey());
        var moved = At(3, 2);
        var stayed = At(3, 1);
        Click(3, 1);
        // The tile objects trade places; their types stay with them.
        Assert.Same(moved, At(3, 1));
        Assert.Same(stayed, At(3, 2));
        Assert.True(Board.swap.isPlaying);
        Assert.Equal(1, moved.transform.position.y, 0.1);
        var matched = new[] { At(1, 1), At(2, 1), moved };
        // The matched tiles are dealt again, so at least one is no longer Eco, and each shows its
        // own type's sprite.
        Assert.Contains(matched, t => t.type != 4);
        Assert.All(matched, t => Assert.Equal(Board.types[t.type], t.GetComponent<SpriteRenderer>().sprite));
        // The link id pairs the type, 4, with Tile.indices[4], which the first Eco match raises
        // from -1 to 0.
        Assert.EndsWith("\n<link=4,0><color=#59FF2EFF>Eco: Renewable energy subsidised 20%.</color></link>", Text("BillText"));
        Assert.Contains("<color=#59FF2EFF>1</color>", Text("GoodLobby"));
        Assert.Equal(6f, GameObject.Find("ProgressBar").GetComponent<ProgressBar>().angle, 2);
        Assert.StartsWith("24<", Text("Moves"));
        Assert.Empty(Grey());
    }

    [Fact]
    public void ARefusedSwapChangesNothingAndAFarClickMovesTheSelection() {
        Play();
        var before = Enumerable.Range(0, 64).Select(i => (At(i % 8, i / 8), At(i % 8, i / 8).type)).ToArray();
        Click(1, 1);
        // Swapping 1,1 and 2,1, types 3 and 0 in the pattern, makes no line, so the tiles stay, no
        // move is spent and the selection is cleared.
        Click(2, 1);
        Assert.Equal(before, Enumerable.Range(0, 64).Select(i => (At(i % 8, i / 8), At(i % 8, i / 8).type)));
        Assert.Equal(25, Tile.MovesLeft);
        Assert.Empty(Grey());
        // With nothing selected, the click at 5,5 becomes the new selection.
        Click(5, 5);
        Assert.Equal(new[] { "(5,5)" }, Grey());
    }

    [Fact]
    public void BlackMoneyIsMadeByChanceExposedByAMatchAndRerolledByAClick() {
        Play();
        // The cells around the match hold pairs that a refill may line up with.
        Set(2, 1, 2, 1, 3, 2, 2, 2, 3);
        Set(3, 0, 1);
        // Type -1 is black money, which Set shows with its own sprite.
        Set(-1, 1, 0);
        // Reseeding here fixes the chance draws that the refill makes.
        UnityEngine.Random.InitState(0);
        Match(4);
        // The black money at 1,0, under the matched row, counts as exposed and is dealt a new
        // type.
        Assert.Equal(1, Tile.dmExposed);
        Assert.NotEqual(-1, At(1, 0).type);
        Assert.True(Tile.dmCreated > 0);
        var black = Engine.Objects.Select(o => o.GetComponent<Tile>()).Where(t => t != null && t.type == -1).ToArray();
        Assert.Equal(Tile.dmCreated, black.Length);
        Assert.All(black, t => Assert.Equal(Board.blackm, t.GetComponent<SpriteRenderer>().sprite));
        Assert.Contains("1/" + Tile.dmCreated + "$", Text("Moves"));
        // A click on black money deals it a new type and counts it as taken, which costs 1.12% in
        // penalty.
        Click(black[0].coord[0], black[0].coord[1]);
        Assert.NotEqual(-1, black[0].type);
        Assert.Equal(1, Tile.dmTaken);
        Assert.Equal("-1.12%", Text("SM"));
    }

    [Fact]
    public void AMatchOfFourMakesABurstTokenThatGrowsTheBoardAndPlainMatchesShrinkIt() {
        Play();
        // A fourth Eco at 4,1 makes the match four long, which leaves a burst token with special 2
        // at 3,1.
        Set(4, 4, 1);
        Match(4);
        var token = At(3, 1);
        Assert.Equal(Board.SpecialTypes[4], token.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(2, token.special);
        // Sliding 2,3 into 3,3 lines the token up with Eco at 3,2 and 3,3, and that match grows
        // the board to 9 by 9.
        Set(4, 3, 2, 2, 3);
        Click(2, 3);
        Click(3, 3);
        Assert.Equal(new[] { 9, 9 }, new[] { Board.boardWidth, Board.boardHeight });
        Match(5);
        // Two plain matches leave the width at 9; the third takes the board back to 8 by 8.
        Match(5);
        Assert.Equal(9, Board.boardWidth);
        Match(5);
        Assert.Equal(new[] { 8, 8 }, new[] { Board.boardWidth, Board.boardHeight });
    }

    [Fact]
    public void ASpentSpecialTokenRereadsTheClickedLine() {
        Play();
        Match(4);
        // With special 4 on 1,1, the next match spends a special token, and the bill then keeps
        // scrolling until a line with a link is clicked.
        At(1, 1).special = 4;
        Match(4);
        string bill = Text("BillText");
        Assert.True(Engine.Busy);
        // The starter has no link: the scrolling goes on.
        Host.Do("bill 1");
        Assert.True(Engine.Busy);
        Assert.Equal(bill, Text("BillText"));
        Host.Do("bill 3");
        Assert.False(Engine.Busy);
        Assert.EndsWith("\n<mark=#FFFF904F><link=4,1><color=#59FF2EFF>Eco: Only solar and wind power cars can be made.</color></link></mark>", Text("BillText"));
    }

    [Fact]
    public void MeetingTheGoalWinsTheTermAndNextStartsTheNext() {
        Play();
        // With Tile.indices[4] at 4, this Eco match reaches the first term's goal.
        Tile.indices[4] = 4;
        string end = Match(4);
        Assert.StartsWith("== End", end);
        // 3600 is the 24 moves left times 150.
        Assert.Contains("You won your seat!  Score: 3600", end);
        Assert.Equal("Next", GameObject.Find("EndButtonText").GetComponent<Text>().text);
        Assert.EndsWith(Tile.EcoBill[5] + "</color></link>", Data.finalBill);
        Assert.Equal(1, Data.level);
        Host.Do("press RestartButton");
        Assert.Contains(Data.starters[1], Text("BillText"));
        Assert.Equal("Goal: " + Data.goals[1], Text("Goal"));
    }

    [Fact]
    public void RunningOutOfMovesLosesAndRestartReplaysTheLevel() {
        Play();
        // With one move left, this match spends the last one without meeting the goal.
        Tile.MovesLeft = 1;
        string end = Match(4);
        Assert.StartsWith("== End", end);
        Assert.Contains("Try again next election!", end);
        Assert.Equal("Restart", GameObject.Find("EndButtonText").GetComponent<Text>().text);
        Host.Do("press RestartButton");
        // Losing keeps Data.level at 0, so the same goal comes back.
        Assert.Equal("Goal: " + Data.goals[0], Text("Goal"));
    }

    [Fact]
    public void WinningTheThirdTermRetires() {
        // Level 2 is the third term, and reaching its goal ends the career.
        Play(2);
        Tile.indices[4] = 4;
        string end = Match(4);
        Assert.Contains("You have served well for 3 terms!", end);
        Assert.Null(GameObject.Find("RestartButton"));
        // A new career starts from the first term, and losing it is no win.
        Host.Do("press Menu");
        Assert.Contains("Goal: " + Data.goals[0], Host.Do("press Play"));
        Board = GameObject.Find("Board").GetComponent<BoardGenerator>();
        Tile.MovesLeft = 1;
        Assert.Contains("Try again next election!", Match(1));
    }

    [Fact]
    public void AClickOnTheVideoPlaysItFromItsStart() {
        Host.Begin();
        Host.Do("press Instructions");
        // A hundred frames move game time on by 2 s at the 0.02 s step.
        for (int i = 0; i < 100; i++)
            Engine.Frame();
        var video = GameObject.Find("Video").GetComponent<VideoPlayer>();
        Assert.True(video.time > 1);
        Host.Do("video");
        Assert.True(video.isPlaying);
        // The click restarts the clip, so its time drops back near zero.
        Assert.True(video.time < 0.1);
    }
}
